/*
 * Classifies the screen's aspect ratio once, when the class is first used, and exposes it as a
 * ResolutionType. GetResolutionTypeString maps that type to a ratio label.
 */
using UnityEngine;

public class ResolutionProfile
{
    /// <summary>
    /// Indexed by the enum's integer value, so this order must line up with Type16To9 through
    /// Type4To3.
    /// </summary>
    private static string[] s_strDevieRelolutionTypeString = new string[]{
         "16:9", "16:10", "3:2", "4:3"
    };

    private static ResolutionType s_enDeviceResolutionType = ResolutionType.TypeUnknow;

    /// <summary>
    /// The static constructor runs once, on first access. Later changes to the screen size are not
    /// picked up.
    /// </summary>
    static ResolutionProfile()
    {
	    init();
    }

    public static ResolutionType ScreenResolutionType
    {
        get { return s_enDeviceResolutionType; }
    }

    public static string GetResolutionTypeString()
    {
        ResolutionType enResolutionType = ScreenResolutionType;
        // An unknown or out-of-range type falls back to the 16:9 label.
        enResolutionType = (enResolutionType >= ResolutionType.Type16To9 && enResolutionType <= ResolutionType.Type4To3) ? enResolutionType : ResolutionType.Type16To9;
        return s_strDevieRelolutionTypeString[(int)enResolutionType];
    }

    private static ResolutionType init() {
		if (s_enDeviceResolutionType == ResolutionType.TypeUnknow) {
			// 1920x1080 gives 1.778, which is 16:9. 1280x800 gives 1.6, which is 16:10. 1024x768
			// gives 1.333, and a portrait screen gives under 1; both end as 4:3.
			double similarRate = (Screen.width)*1.0 / (Screen.height)*1.0;
			if(similarRate >= 1.7) {
				s_enDeviceResolutionType = ResolutionType.Type16To9;
			}
			else if(similarRate >= 1.55 && similarRate < 1.7) {
				s_enDeviceResolutionType = ResolutionType.Type16To10;
			}
			else if(similarRate >= 1.49 && similarRate < 1.55) {
				s_enDeviceResolutionType = ResolutionType.Type3To2;
			}
			else {
				s_enDeviceResolutionType = ResolutionType.Type4To3;
			}
		}
		return s_enDeviceResolutionType;
	}

}
