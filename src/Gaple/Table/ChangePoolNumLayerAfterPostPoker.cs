/*
 * Takes a Transform from the event data and passes it to the pool model's number-layer change
 * after a card is posted. Null or non-Transform data ends the command with no effect.
 */
using UnityEngine;
using ObdaVel.UI;
using ObdaVel.Table.Rummy;
using GG_GameMsg;
using GG_GameCmd;
using ObdaVel.Poker_Card.Rummy;

namespace Gaple.Table
{
    public class ChangePoolNumLayerAfterPostPoker : strange.extensions.command.impl.EventCommand
    {
        [Inject]
        public IPokerPoolModel pokermodel { get; set; }

        public override void Execute()
        {
            Transform trans = evt.data as Transform;
            if (null == trans)
            {
                return;
            }

            //把数字层添加到牌池层下，确保后续抓牌牌池显示正常
            pokermodel.ChangePokerNumLayerAfterPostPoker(trans);
        }
    }
}
