/*
 * Holds update-tip text: content lines, plus size and version kept as strings.
 */
using System.Collections.Generic;
using strange.extensions.mediation.api;

namespace ObdaVel.Main.Download
{
    public interface IUpdateTipsModel
    {
        List<string> TextContentList { get; set; }
        
        string TextSize {get;set;}
        
        string TextVersion {get;set;}
    }
}
