/*
 * Fills one reward box: the gift image, scaled to fit inside the gold background, the amount text,
 * an optional 7-day marker and one of two effect objects. The image comes either from the given
 * sprite or, when a url is given, from ImageHelper. In that case the same fit is applied inside
 * its callback. ShowBox toggles the whole box.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Public;
using ObdaVel;
using Gaple;

public class ReAwardBoxInfo : MonoBehaviour {
    public GameObject goPanel;
    public Image imgGift;
    public GameObject Gold_BG;
    public Text textNum;
    public GameObject goDay;           //Is there 7-day mark
    public GameObject goEf_RewardBox;
    public GameObject goEf_RewardBox_FinishSignIn;

    public void ShowAwardContent(Sprite spr, string num,string url = null,bool isFinishSignIn = false)
    {
        // Any missing reference here makes the whole call do nothing, so the text and effects are
        // not updated either.
        if (null == imgGift || null == textNum || null == goDay || null == goEf_RewardBox || null == goEf_RewardBox_FinishSignIn)
            return;

        // A non-empty url takes priority and spr is ignored; the image size is then set only
        // inside the callback.
        if(url != null && url != string.Empty)
        {
            ImageHelper.Instance.updateSpriteImage(imgGift, 0, url, null, url, null, (Image image,bool ret) =>
             {
                 if (null == image.GetComponent<RectTransform>())
                 {
                     TFDebugLog.Error("Error : imagGift gameobject is null !");
                     return;
                 }

                 // Fits the sprite inside the gold background minus 47 units per axis, keeping its
                 // aspect by using the smaller ratio. For example, a 200×200 background leaves
                 // 153×153; a 300×150 sprite gives ratios 0.51 and 1.02, so the size becomes
                 // 153×76.5.
                 Vector2 goldBgSize = Gold_BG.GetComponent<RectTransform>().sizeDelta - new Vector2(47, 47);
                 float widthRatio = goldBgSize.x / image.sprite.rect.width;
                 float heightRatio = goldBgSize.y / image.sprite.rect.height;

                 if (widthRatio > heightRatio)
                 {
                     image.GetComponent<RectTransform>().sizeDelta = new Vector2(image.sprite.rect.width * heightRatio,
                         goldBgSize.y);
                 }
                 else
                 {
                     image.GetComponent<RectTransform>().sizeDelta = new Vector2(goldBgSize.x,
                         image.sprite.rect.height * widthRatio);
                 }
             });
        }
        else
        {
            if (null == imgGift.GetComponent<RectTransform>())
            {
                TFDebugLog.Error("Error : imagGift gameobject is null !");
                return;
            }
            Vector2 goldBgSize = Gold_BG.GetComponent<RectTransform>().sizeDelta - new Vector2(47, 47);
            float widthRatio = goldBgSize.x / spr.rect.width;
            float heightRatio = goldBgSize.y / spr.rect.height;

            if (widthRatio > heightRatio)
            {
                imgGift.GetComponent<RectTransform>().sizeDelta = new Vector2(spr.rect.width * heightRatio,
                    goldBgSize.y);
            }
            else
            {
                imgGift.GetComponent<RectTransform>().sizeDelta = new Vector2(goldBgSize.x,
                    spr.rect.height * widthRatio);
            }
            imgGift.sprite = spr;
        }

        textNum.text = num;
        ShowSpecialAwardText(isFinishSignIn);

        // Exactly one effect is active: the sign-in effect when isFinishSignIn is set, the plain
        // one otherwise.
        goEf_RewardBox_FinishSignIn.SetActive(isFinishSignIn);
        goEf_RewardBox.SetActive(!isFinishSignIn);
    }


    //set the extraordinary award(has reward 7 - day mark)
    public void ShowSpecialAwardText(bool bShow)
    {
        if (null == goDay)
            return;

        goDay.SetActive(bShow);
        if (bShow == true)
        {
            Text textDay = goDay.GetComponentInChildren<Text>();
            if (null != textDay)
            {
                // Shows 7, a space, the localized day unit and a literal 's'.
                textDay.text = string.Format("{0} {1}s", 7, Language.Instance.getStringWithKey("CommonText.TimeUnit_Day"));
            }
        }
    }

    public void ShowBox(bool isShow)
    {
        if (null == goPanel)
            return;
        goPanel.SetActive(isShow);
    }
}
