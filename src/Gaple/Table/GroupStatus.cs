/*
 * Enumerates group validity outcomes; values run 0 to 4 in order, so ALL_GROUP_VALID is the
 * default.
 */
using UnityEngine;

namespace Gaple.Table
{
	public enum GroupStatus
	{
		ALL_GROUP_VALID,

		ZERO_GROUP_VALID,

		ONE_GROUP_VALID,

		TWO_GROUP_VALID,

		INVALID
	}
}
