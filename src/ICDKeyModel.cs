/// <summary>
/// The last redeemed CD key (implemented by CDKeyModel).
/// </summary>
public interface ICDKeyModel
{
    void SetCDKeyData(ObdaVel.Main.CDKeyData data);
}
