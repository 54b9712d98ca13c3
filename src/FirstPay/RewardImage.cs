/*
 * A Unity component that holds one inspector-assigned sprite per reward category and maps a
 * CommonRewardType to the matching icon. Any type without its own case falls back to default_icon,
 * so an unlisted reward type shows that sprite instead of failing.
 */
using LitJson;
using ObdaVel.Json;
using UnityEngine;
using UnityEngine.UI;

namespace FirstPay
{
    public class RewardImage : MonoBehaviour
    {
        public Sprite default_icon;
        public Sprite chip_icon;
        public Sprite prop_icon;
        public Sprite gift_icon;
        public Sprite card_icon;
        public Sprite kind_icon;

        public Sprite GetImageByType(CommonRewardType type)
        {
            switch (type)
            {
                case CommonRewardType.Chip:   return chip_icon;
                case CommonRewardType.Prop:   return prop_icon;
                case CommonRewardType.Gift:   return gift_icon;
                case CommonRewardType.Card:   return card_icon;
                case CommonRewardType.Kind:   return kind_icon;
                default:   return default_icon;
            }
        }
    }
}
