using System.Collections.Generic;

/// <summary>
/// The message center's list of messages and its delete mode (implemented by MessageCenterModel).
/// </summary>
public interface IMessageCenterModel
{
    List<MessageCenterData> GetAllMsgDatas();
    void SetAllMsgDatas(List<MessageCenterData> datas);
    void DeleteMessageById(string cMsgId);
    MessageCenterData GetMsgData(int nIndex);
    void AddMsgData(MessageCenterData data);
    void SetDelType(bool bIsDel);
    bool IsDelType();
    void Clear();
    float listAnchoredPositionX { get; set; }
}
