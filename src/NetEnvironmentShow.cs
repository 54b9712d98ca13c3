/*
 * Shows a network-quality icon driven by a repeating timer. Each tick reads the average ping and
 * the device's reachability, shows the Wi-Fi icon, the mobile icon or neither, and picks that
 * icon's sprite from the matching list by ping band. The timer is registered in Start and removed
 * in OnDestroy under the same name string, so the two must stay identical. reNetBg is hidden at
 * the start of every tick and shown again only while ping is 1000 or more.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using ObdaVel.Public;
public class NetEnvironmentShow : MonoBehaviour
{

    public Image netMobileBg;
    public Image netWifiBg;
    public Image reNetBg;

    private float advPing ;
    /// <summary>
    /// Sprites by quality band: index 0 for ping under 200, 1 for 200 to 399, 2 for 400 to 999.
    /// </summary>
    public List<Sprite> netMobileList = new List<Sprite>();
    public List<Sprite> netWifiList = new List<Sprite>();
    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    private void Refresh()
    {

        TimerManager.Instance.Register("NetEnvironmentShow",9999,1,ReFreshInEverySecond,End);
    }

    private void ReFreshInEverySecond(int i)
    {

        advPing = ObdaVel.Network.GameNetworkSession.GetNetworkAveragePing();
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    SetObjectActive(netWifiBg,false);
                    SetObjectActive(netMobileBg,false);
                    SetObjectActive(reNetBg,false);
                }
                break;

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    SetObjectActive(netWifiBg,false);                    
                    SetObjectActive(reNetBg,false);
                    // As in the Wi-Fi branch, the mobile icon is turned on
                    // here, so UpdateNetMobileState only changes its sprite.
                    SetObjectActive(netMobileBg,true);
                    UpdateNetMobileState(advPing);

                }
                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    SetObjectActive(netMobileBg,false);
                    SetObjectActive(reNetBg,false);
                    SetObjectActive(netWifiBg,true); 
                    UpdateNetWifiState(advPing);
                }
                break;
        }
    }

    void SetObjectActive(Image image,bool isactive)
    {
        if(null != image)
        {
            image.gameObject.SetActive(isactive);
        }        
    }

    /// <summary>
    /// Does nothing when the image or list is null or the index is past the end, e.g. index 2 with
    /// a two-sprite list, so the previous sprite stays.
    /// </summary>
    void SetImageSprite(Image image,List<Sprite> list,int index)
    {
        if(null == image || null == list)
        {
            return;
        }
        if(list.Count > index)
        {          
            image.sprite = list[index];
        }
    }


    /// <summary>
    /// For ping 350 the first two tests fail and the third picks sprite index 1; at 1000 or more
    /// the Wi-Fi icon is swapped for reNetBg.
    /// </summary>
    void UpdateNetWifiState(float ping)
    {
        // -1 hides the icon and leaves reNetBg hidden, as the caller set it.
        if (ping == -1f)
        {
            SetObjectActive(netWifiBg, false);
        }
        else if (ping < 200)
        {
            SetImageSprite(netWifiBg, netWifiList, 0);
        }
        else if (ping >= 200 && ping < 400)
        {
            SetImageSprite(netWifiBg, netWifiList, 1);
        }
        else if (ping >= 400 && ping < 1000)
        {
            SetImageSprite(netWifiBg, netWifiList, 2);
        }
        else if (ping >= 1000)
        {
            SetObjectActive(netWifiBg,false);
            SetObjectActive(reNetBg,true);
        }
  

    }


    /// <summary>
    /// Same bands and sprite indexes as UpdateNetWifiState, applied to the mobile icon and
    /// netMobileList.
    /// </summary>
    void UpdateNetMobileState(float ping)
    {
        if (ping == -1f)
        {
            SetObjectActive(netMobileBg, false);
        }
        else if (ping < 200)
        {
            SetImageSprite(netMobileBg,netMobileList,0);
        }
        else if (ping >= 200 && ping < 400)
        {
            SetImageSprite(netMobileBg,netMobileList,1);
        }
        else if (ping >= 400 && ping < 1000)
        {
            SetImageSprite(netMobileBg,netMobileList,2);
        }
        else if (ping >= 1000 )
        {
            SetObjectActive(netMobileBg,false);
            SetObjectActive(reNetBg,true);
        }
    }

    private void End()
    {

    }

    private void OnDestroy()
    {
        TimerManager.Instance.UnRegister("NetEnvironmentShow");
    }
}
