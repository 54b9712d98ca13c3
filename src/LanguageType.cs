/// <summary>
/// Market language; the value is MainConfig's language_v (0 = Indonesian, the default).
/// </summary>
public enum LANGUAGE_TYPE
{
    ID = 0,
    EN = 1,
    ZH = 2,
    TL = 3,
    HIN = 4,
}

/// <summary>
/// Language of the XML texts a LanguageControl shows.
/// </summary>
public enum m_Language
{
    ID,
    ZH,
}
