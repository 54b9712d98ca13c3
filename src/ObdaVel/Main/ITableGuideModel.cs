using System.Collections.Generic;
using ObdaVel.Utils;

namespace ObdaVel.Main
{
	public interface ITableGuideModel
	{
		/// <summary>
		/// 等待执行的指导表现
		/// </summary>
		/// <value>The wait for guide list.</value>
		List<Callback> waitForGuideList{get;set;}

		/// <summary>
		/// Guide items read from the CS guide data.
		/// </summary>
		List<stCSGuideItem> stCSGuideItems { get; set; }
    }
}
