/*
 * Loads one language's strings from an XML file in the streaming assets folder and serves them by
 * key to the rest of the game. SetLanguageType picks the file, a coroutine fetches it with WWW,
 * and _parseXml flattens every row/key pair into a shared static dictionary. Lookups find text
 * only after that coroutine has finished; before then, or for unknown keys, they log an error and
 * return an empty string or list. The dictionary is never cleared, so after a language switch any
 * key the new file lacks still returns the earlier language's text.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml ;
using System.IO;
// 语言管理类
public class Language : MonoBehaviour {
	

	/// <summary>
	/// Maps "rowName.keyValue" to the texts of that key's child nodes; being static, it is shared
	/// by every Language component.
	/// </summary>
	private static Dictionary<string, LanguageData> m_languageDataDic = new Dictionary<string, LanguageData>();

	static private Language m_instance = null;


    /// <summary>
    /// On first access creates a GameObject named Language that survives scene loads and holds the
    /// component; later calls return that same instance.
    /// </summary>
    static public Language Instance
    {
		get {
			if (m_instance == null) {
                GameObject _language = new GameObject ("Language");
                GameObject.DontDestroyOnLoad (_language);
				m_instance = _language.AddComponent<Language> ();
			}
			return m_instance;
		}
	}

    LANGUAGE_TYPE m_currentLanguage;

    Dictionary<string,XmlDocument> m_languageXmlDocs = new Dictionary<string,XmlDocument>();


    /// <summary>
    /// The type must be set before LoadTheLanguageXML runs, because it reads the type to choose the
    /// file and, later, to key the parsed document.
    /// </summary>
    public void SetLanguageType(LANGUAGE_TYPE languangeType)
    {
        
        m_currentLanguage = languangeType;
        LoadTheLanguageXML();
    
    }

	public void LoadTheLanguageXML() {
        
        string IDXmlPath = string.Empty;
        switch (m_currentLanguage)
        {
            case LANGUAGE_TYPE.EN:
                IDXmlPath = Application.streamingAssetsPath + "/Language_EN.xml";
                break;
            case LANGUAGE_TYPE.ID:		
				IDXmlPath = Application.streamingAssetsPath + "/Language_ID.xml";		
				break;
            case LANGUAGE_TYPE.ZH:
				IDXmlPath = Application.streamingAssetsPath + "/Language_ZH.xml";		                	            
                break;
			case LANGUAGE_TYPE.TL:		
				IDXmlPath = Application.streamingAssetsPath + "/Language_TL.xml";		
				break;
			case LANGUAGE_TYPE.HIN:		
				IDXmlPath = Application.streamingAssetsPath + "/Language_HIN.xml";		
				break;
        }

		StartCoroutine (loadXML (IDXmlPath));

    }

	/// <summary>
	/// 加载xml文件
	/// </summary>
	/// <param name="IDXmlPath"></param>
	/// <returns></returns>
	public IEnumerator loadXML(string IDXmlPath){
	
		string xmlPath = string.Empty;
		xmlPath = IDXmlPath;
		WWW wwwObj = new WWW (xmlPath);
		yield return wwwObj;
		if (string.IsNullOrEmpty(wwwObj.error)) {
			// The current language is read when the download completes, so a second
			// SetLanguageType call made before then files this document under the newer language.
			m_languageXmlDocs [m_currentLanguage.ToString ()] = new XmlDocument { XmlResolver = null };
			m_languageXmlDocs [m_currentLanguage.ToString ()].Load (new MemoryStream (wwwObj.bytes));
			_parseXml ();
			TestLanguage ();
		} else {
			Gaple.TFDebugLog.Error(wwwObj.error);
		}
	
	}

    // parse xml file 
    public void _parseXml()
    {
        try
        {
			XmlNode root = m_languageXmlDocs [m_currentLanguage.ToString ()].SelectSingleNode("root");
			XmlElement xe = m_languageXmlDocs [m_currentLanguage.ToString ()].DocumentElement;
			
			// Collects every descendant element named row at any depth, not only direct children
			// of the root.
			XmlNodeList rows = xe.GetElementsByTagName("row");
			StringBuilder sb = new StringBuilder();
			foreach (XmlNode rowNode in rows)
			{
				XmlElement row = (XmlElement)rowNode;
				if (row.HasAttribute("name"))
				{
					XmlNodeList keys = row.GetElementsByTagName("key");
	
					if (keys != null)
					{
						foreach(XmlElement key in keys)
						{
							XmlNodeList nodeList = key.ChildNodes;
							
							// Each child node of a key adds one entry in document order; the
							// string getters use only the first, and getStringListWithKey returns
							// all.
							LanguageData languageData = new LanguageData();
							languageData.Value =  new List<string>();
							for (int i = 0; i < nodeList.Count; i++)
							{
								languageData.Value.Add(nodeList[i].InnerText);
							}
	
							// Builds the lookup key: row name CommonPopView with key value
							// ConnectionTimeOut gives "CommonPopView.ConnectionTimeOut", and a key
							// without a value attribute gives "CommonPopView.".
							sb.Length = 0;
							sb.Append(row.Attributes["name"].Value);
							sb.Append(".");
							if (key.HasAttribute("value"))
							{
								sb.Append(key.Attributes["value"].InnerText);
							}           
							// Indexer assignment, so a duplicate key later in the file overwrites
							// the earlier one instead of throwing.
							m_languageDataDic[sb.ToString()] = languageData;
						}
					}
				}
			}

        }
        catch (System.Exception e)
        {
            // Any exception stops parsing, but entries added before it stay in the dictionary.
            Gaple.TFDebugLog.Exception(e);
        }
    }

    // getstringwithkey
    public string getStringWithKey(string key)
    {
        if (m_languageDataDic.ContainsKey(key))
        {
            LanguageData languageData = m_languageDataDic[key];
            if (languageData.Value.Count>0)
            {
                // A key whose entry has no texts is handled like a missing key.
                return languageData.Value[0];
            }
        }
		Gaple.TFDebugLog.Error("language getStringWithKey err key = ",key);
        return string.Empty;
    }
    // get langage with key and int param
    public string getStringWithParam(string key, int param_int)
    {
        if (m_languageDataDic.ContainsKey(key))
        {
            LanguageData languageData = m_languageDataDic[key];
            if (languageData.Value.Count > 0)
            {
                return string.Format(languageData.Value[0], param_int); ;
            }
        }
		Gaple.TFDebugLog.Error("language getStringWithParam err key = ",key);
        return string.Empty;
    }
    // get language with ket and string param
    public string getStringWithParam(string key, string param_int)
    {
        if (m_languageDataDic.ContainsKey(key))
        {
            LanguageData languageData = m_languageDataDic[key];
            if (languageData.Value.Count > 0)
            {
                return string.Format(languageData.Value[0], param_int); ;
            }
        }
		Gaple.TFDebugLog.Error("language getStringWithParam err key = ",key);
        return string.Empty;
    }

    // get language with string param 
    public string getStringWithVct(string key, params string[] paramArr)
    {
        if (m_languageDataDic.ContainsKey(key))
        {
            LanguageData languageData = m_languageDataDic[key];
            if (languageData.Value.Count > 0)
            {
                // The string array becomes the whole format argument list, so element 0 fills {0},
                // element 1 fills {1}, and so on.
                return string.Format(languageData.Value[0], paramArr); ;
            }
        }
		Gaple.TFDebugLog.Error("language getStringWithVct err key = ",key);
        return string.Empty;
        
    }
    public List<string> getStringListWithKey(string key)
    {
        List<string> list = new List<string>();
        if (m_languageDataDic.ContainsKey(key))
        {
            // Returns the stored list itself, not a copy, so changes made by the caller alter the
            // cached entry.
            list = m_languageDataDic[key].Value;
            return list;
        }
		Gaple.TFDebugLog.Error("language getStringListWithKey err key = ",key);
        return list;
    }
    
    void TestLanguage()
    {
 
    }


}
