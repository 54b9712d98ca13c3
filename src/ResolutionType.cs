/// <summary>
/// Screen aspect class; the known types index ResolutionProfile's name table ("16:9", "16:10",
/// "3:2", "4:3").
/// </summary>
public enum ResolutionType
{
    TypeUnknow = -1,
    Type16To9 = 0,
    Type16To10 = 1,
    Type3To2 = 2,
    Type4To3 = 3,
}
