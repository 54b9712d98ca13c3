using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// Table player requests; each answer is dispatched on m_dispather.
/// </summary>
public interface IUserinfoHttpService
{
    IEventDispatcher m_dispather { get; }

    void RequestUserinfo(List<int> arrUserIds);

    void RequestAddFriend(int userid);

    void RequestUseProp(PropType propType);
}
