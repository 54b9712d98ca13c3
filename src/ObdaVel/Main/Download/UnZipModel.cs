/*
 * Describes an unzip job: a source directory, lists of zip names and paths, a type code and the
 * target path.
 */
using System.Collections.Generic;

namespace ObdaVel.Main.Download
{
	public class UnZipModel : IUnZipModel
	{
		public UnZipModel ()
		{
		}
		public string ZipDir { get; set;}
		public List<string> ZipNameList { get; set;} = null;
		public List<string> ZipPathList { get; set;} = null;
		public int UnZipType { get; set;} = 0;
		public string UnZipPath { get; set;}
	}
}
