/*
 * Keeps a static cache of at most 20 record strings, replaced only when the incoming list's first
 * item differs from the cached first item; isUpdate reports whether the last save replaced it.
 */
using System.Collections.Generic;

public class CoinsRecords
{
    public static List<string> _CoinsRecords = new List<string>();
    public static bool isUpdate = false;
    public static void SaveTheData(List<object> m_Data)
    {
        // A matching first entry is treated as the same list, so the cache is kept and isUpdate is
        // cleared.
        if (_CoinsRecords.Count > 0 && m_Data.Count > 0 && m_Data[0].ToString() == _CoinsRecords[0])
        {
            isUpdate = false;
            return;
        }
        isUpdate = true;
        _CoinsRecords.Clear();
        for (int i = 0; i < (m_Data.Count > 20 ? 20 : m_Data.Count); i++)
        {
            _CoinsRecords.Add(m_Data[i].ToString());
        }
    }
    
    public static bool IsPembarayanRecordEmpty()
    {
       return _CoinsRecords.Count == 0 ;
    }
}
