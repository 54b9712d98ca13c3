using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Main;

/// <summary>
/// Supplies the rows of a ListScrollRect on the same object: how many rows there are, the prefab
/// type of each row, and each row filled (a row built before may be passed in to be reused).
/// Fillers are views, so the context injects their models.
/// </summary>
public class ContentFillerOne : View, IContentFiller
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher globalDispatcher { get; set; }

    public virtual GameObject GetListItem(int index, int itemType, GameObject obj)
    {
        return obj;
    }

    public virtual int GetItemCount()
    {
        return 0;
    }

    public virtual int GetItemType(int index)
    {
        return 0;
    }
}
