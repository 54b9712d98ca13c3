/*
 * Holds the anchor transforms for guide tips and maps each guide step to its anchor. Steps without
 * a mapped anchor, such as SeatPos, TableState and OtherPlayerInfo, get null.
 */
using strange.extensions.mediation.impl;
using ObdaVel.Main;
using UnityEngine;


public class TableGuideMgrView : EventView
{
    public Transform GetCard;

    public Transform OutCard;

    public Transform Declare;

    public Transform BuildCard;

    public Transform GetAward;

    public Transform GetRoot(GuideEventType guideEventType)
    {
        switch (guideEventType)
        {
            case GuideEventType.BuildCard:
                return BuildCard;
            case GuideEventType.Declare:
                return Declare;
            case GuideEventType.GetAward:
                return GetAward;
            case GuideEventType.GetCard:
                return GetCard;
            case GuideEventType.OutCard:
                return OutCard;
        }
        return null;
    }
}
