/*
 * Keeps the single CDKeyData last given to SetCDKeyData. It starts out null, and Clear replaces it
 * with a new empty CDKeyData rather than null.
 */
using ObdaVel.Json;

public class CDKeyModel : ICDKeyModel
{
    public CDKeyModel()
    {
    }

    private ObdaVel.Main.CDKeyData m_CDKeyData
    {
        get;
        set;
    }

    public void SetCDKeyData(ObdaVel.Main.CDKeyData data)
    {
        m_CDKeyData = data;
    }

    public ObdaVel.Main.CDKeyData GetCDKeyData()
    {
        return m_CDKeyData;
    }

    public void Clear()
    {
        m_CDKeyData = new ObdaVel.Main.CDKeyData();
    }
}
