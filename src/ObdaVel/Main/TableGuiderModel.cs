/*
 * Plain data holders: a guide record with a finished flag and a default 2-second tip time, and a
 * model whose two list properties start out null.
 */
using Gaple;
using System.Collections.Generic;
using ObdaVel.Utils;

namespace ObdaVel.Main
{
	public class stCSGuideItem
	{
		public bool isFinished;
		public float tipsTimespan = 2;
	}

    class TableGuideModel : ITableGuideModel
    {
		#region ITableGuideModel implementation

		public List<Callback> waitForGuideList {
			get;
			set;
		}
		public List<stCSGuideItem> stCSGuideItems {
			get;
			set;
		}
		#endregion
    }
}
