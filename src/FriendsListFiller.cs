/*
 * Builds one friends list item at a time from the friends model. Friends flagged by is_fb_friend
 * get a separate prefab. When the last loaded entry is built, the next page is requested from the
 * HTTP service.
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

public class FriendsListFiller : SimpleContentFiller
{
  [Inject]
  public IFriendsListDataModel m_friend_model { get; set; }

  [Inject(ContextKeys.CONTEXT_DISPATCHER)]
  public IEventDispatcher g_dispatcher { get; set; }

  public override GameObject GetListItem(int index, int itemType, GameObject obj)
  {
    if (null != obj)
    {
      // The recycled object is destroyed, so every call instantiates a fresh item.
      Object.Destroy(obj);
    }
    FriendsBaseInfo curFriendData = this.m_friend_model.GetCurFriendData(index);
    if (curFriendData == null)
      return null;
    if (curFriendData.is_fb_friend != 0U)
    {
      obj = Object.Instantiate<GameObject>(this.listItemFbPrefable);
    }
    else
    {
      obj = Object.Instantiate<GameObject>(this.listItemPrefab);
    }
    obj.GetComponent<FriendInfoScript>().ShowFriendInfoScript(this.m_friend_model.GetDeleteState(), curFriendData);
    obj.name += index.ToString();
    int friendsCount = this.m_friend_model.GetFriendsCount();
    bool totalFriendsState = this.m_friend_model.GetTotalFriendsState();
    // With 20 friends loaded, building index 19 requests a page starting at 20, unless the model
    // reports that the full list has arrived.
    if (index >= friendsCount - 1 && !totalFriendsState)
      Singleton<FriendsSystemHttpService>.Instance.RequestFriendList(index + 1);
    return obj;
  }

  public override int GetItemCount()
  {
    return this.m_friend_model.GetFriendsCount();
  }

  public override int GetItemType(int index)
  {
    return 0;
  }
}
