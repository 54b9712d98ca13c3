/*
 * Wraps a list of strings in a Value property; it stays null until set.
 */
using System.Collections.Generic;

public class LanguageData
{
    private List<string> m_value;
    public LanguageData()
    {

    }

    public List<string> Value
    {
        get { return m_value; }
        set { m_value = value; }
    }

    
}
