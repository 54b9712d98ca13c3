/*
 * Holds the inputs of an unzip step: a zip directory, lists of zip names and paths, a target path
 * and an integer type that nothing here constrains.
 */
using System.Collections.Generic;
using strange.extensions.mediation.api;

namespace ObdaVel.Main.Download
{
    public interface IUnZipModel
    {
        string ZipDir { get; set; }
        
        List<string> ZipNameList { get; set; }
        
        List<string> ZipPathList { get; set; }
        
        int UnZipType { get; set; }
        
        string UnZipPath { get; set; }
    }
}
