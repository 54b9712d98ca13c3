/*
 * Builds friend message list items from the message model. It picks a prefab with an action button
 * for some messages and one without for the rest. It requests the next message page when the last
 * loaded message is built.
 */
using ObdaVel.FriendsSystem;
using Obdavel.Lobby;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.EventSystems;

public class FriendsMsgItemFiller : ContentFillerOne
{
  #pragma warning disable 649
  [SerializeField]
  private GameObject BtnItem;
  #pragma warning restore 649
  #pragma warning disable 649
  [SerializeField]
  private GameObject NoBtnItem;
  #pragma warning restore 649

  [Inject]
  public IFriendMsgModel m_model { get; set; }

  public override GameObject GetListItem(int index, int itemType, GameObject obj)
  {
    if (null != obj)
    {
      Object.Destroy(obj);
    }

    FriendsMessageData friendsMessageData = this.m_model.GetFriendsMsgData(index);
    if (friendsMessageData == null)
      return null;

    // The button prefab is used only for a nonzero friend_id whose is_friend is 0.
    if (friendsMessageData.friend_id > 0U && friendsMessageData.is_friend == 0)
      obj = Object.Instantiate<GameObject>(this.BtnItem);
    else
      obj = Object.Instantiate<GameObject>(this.NoBtnItem);
    obj.GetComponent<FriendMsgItem>().Refresh(this.m_model.GetDeleteState(), friendsMessageData);
    obj.name += index.ToString();
    int friendMessagesCount = this.m_model.GetFriendMessagesCount();
    bool messageTotalState = this.m_model.GetTotalFriendsMessageState();
    // With 10 messages loaded, building index 9 requests message type 3 starting at 10, unless the
    // model reports that all messages have arrived.
    if (index >= friendMessagesCount - 1 && !messageTotalState)
      Singleton<FriendsSystemHttpService>.Instance.RequestMessageDatas(3, index + 1);
    return obj;
  }

  public override int GetItemCount()
  {
    // Returns 0 when the model has not been injected yet.
    if (this.m_model == null)
      return 0;
    return this.m_model.GetAllFriendsMsgDatas().Count;
  }
}
