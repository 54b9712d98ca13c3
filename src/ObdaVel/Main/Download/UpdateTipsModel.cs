/*
 * Holds update prompt text: feature lines, the total size as a string, and the new version.
 */
using System.Collections.Generic;

namespace ObdaVel.Main.Download
{
	public class UpdateTipsModel : IUpdateTipsModel
	{
		public UpdateTipsModel ()
		{
		}
		public List<string> TextContentList { get; set;} = null;
		public string TextSize { get; set;}
		public string TextVersion { get; set;}
	}
}
