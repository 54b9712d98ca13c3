/*
 * Selects a plist format: Auto is 0 and the default, then Binary 1 and Xml 2.
 */
namespace PlistCS
{
    public enum plistType
    {
        Auto = 0,
        Binary = 1,
        Xml = 2,
    }
}
