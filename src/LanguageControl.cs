using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.UI;
public class LanguageControl : MonoBehaviour {
    /// <summary>
    /// Static list shared by all instances.
    /// </summary>
    private static List<GameObject> rootObjects = new List<GameObject>();
    
    public m_Language targetLanguage;

    /// <summary>
    /// Text cache
    /// </summary>
    public List<Text> TextsToTranslate = new List<Text>();
 
    public Dictionary<string, XmlDocument> xmlDocs = new Dictionary<string, XmlDocument>();
 
    private int baseID;
 
    private int contentID;
 
    private string ZHXmlPath;
 
    private string IDXmlPath;
 
    private char identifierWord = '$';
 
    /// <summary>
    /// init on app start, load the language xml files
    /// </summary>
    void Awake()
    {
        // Files are read relative to the working directory and are optional; a missing file leaves
        // no entry and Localize then throws KeyNotFoundException.
        LoadTheLanguageXML();
        targetLanguage = m_Language.ID;
 
    }
    private void LoadTheLanguageXML() {
       
        ZHXmlPath = "ZH.xml";
        if (File.Exists(ZHXmlPath))
        {
            // Dictionary.Add throws if this runs twice on the same instance.
            xmlDocs.Add(m_Language.ZH.ToString(), new XmlDocument { XmlResolver = null });
            xmlDocs[m_Language.ZH.ToString()].Load(ZHXmlPath);
 
        }
        IDXmlPath = "ID.xml";
        if (File.Exists(IDXmlPath))
        {
            xmlDocs.Add(m_Language.ID.ToString(), new XmlDocument { XmlResolver = null });
            xmlDocs[m_Language.ID.ToString()].Load(IDXmlPath);
 
        }



    }

    #region localise
    /// <summary>
    /// localise the respective text of assigned object
    /// </summary>
    /// <param name="Bid">the baseID set in the xml</param>
    /// <param name="contentid">the contentID set in the xml</param>
    /// <param name="values">the array values to be assigned to the target, corresponding with the identifierword</param>
    /// <returns>the text in the targetlanguage based on the identifierword</returns>
    public string Localize(int Bid, int contentid, params string[] values)
    {
        string source = string.Empty;
        string result = string.Empty;
        baseID = Bid;
        contentID = contentid;
        XmlNodeList bases = xmlDocs[targetLanguage.ToString()].SelectSingleNode("Root").ChildNodes;

        foreach (XmlElement _base in bases)
        {
            if (_base.GetAttribute("BaseID") == Bid.ToString())
            {
                foreach (XmlElement _content in _base.ChildNodes)
                {
                    if (contentID.ToString() == _content.GetAttribute("ID"))
                    {
                        // The last matching content wins if IDs repeat; no match leaves source
                        // empty.
                        source = new string(_content.InnerText.ToCharArray());
                    }
                }
            }
        }
        // Counts '$' characters, e.g. "Win $n$ coins" gives 2, meaning one placeholder.
        int identifiercount = source.Length - source.Replace(identifierWord.ToString(), string.Empty).Length;
        if (identifiercount > 0 && identifiercount % 2 != 0)
        {
            // An odd count means an unclosed placeholder; null is returned, not an empty string.
            return null;            
        }
        // The number of values must equal the number of placeholders exactly.
        if (identifiercount / 2 != values.Length)
        {
            return null;            
        }        
        result = source;
        // Splitting "a$x$b$y$c" gives a, x, b, y, c: odd indexes are placeholder names, filled in
        // order from values.
        string[] sourceArray = source.Split(identifierWord);
        int i = 0;
        for (int j = 0; j < sourceArray.Length; j++)
        {
            if (j % 2 == 0)
            {//偶数位置是非identifierWord包围的字符串
                continue; 
            }
            //将传入的值替换到占位符所在位置
            result = result.Replace(identifierWord + sourceArray[j] + identifierWord, values[i]);
            i++;
        }
        return result;
    }
 #endregion
}
