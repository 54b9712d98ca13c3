/*
 * Holds inspector-assigned references for a pay-gift banner: GameObjects for images, buttons, an
 * input field and status markers, along with four Text fields and a Slider. Nothing here reads or
 * sets them, so all behavior lives in the code that holds this view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using UnityEngine.UI;
using ObdaVel;
using UnityEngine.EventSystems;
using ObdaVel.Lobby;
public class PayGiftBannerView : EventView {

    public GameObject Image_Banner;
    public GameObject Image_Masih;
    public GameObject Image_Waktu;
    public Text Image_TimeBack1;

    public Text Image_TimeBack2;
    public Text Image_TimeBack3;

    public Text Sisa_Text;
    public Slider Sisa_slider;
    public GameObject Dibatasi;
    public GameObject Button_Pay;
    public GameObject select_Pay;

    public GameObject Button_IDR;
    public GameObject InputField;
    public GameObject Button_IDR2;
    public GameObject Habis;
    public GameObject TimeOver;
    public GameObject Limit;

}
