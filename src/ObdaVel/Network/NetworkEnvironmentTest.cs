/*
 * On each timer tick, writes the average ping and packet loss into a text field and tints its own
 * background by ping. It expects an Image and a Button on the same GameObject and a Log text
 * assigned in the inspector. Clicking the button asks the session for its detailed network state.
 * The timer name passed to Register must match the one in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Network;
using ObdaVel.Utils;
using ObdaVel.Public;
namespace ObdaVel.Network
{
    public class NetworkEnvironmentTest : MonoBehaviour
    {

        private Image Bg;
        public Text Log;
        private int AveragePing;
        private float lossPackageRate;

        // Use this for initialization
        void Start()
        {
            Bg = GetComponent<Image>();
            gameObject.GetComponent<Button>().onClick.AddListener(NetwordStateDetailLog);
            ReFresh();
        }

        private void OnDestroy()
        {
            TimerManager.Instance.UnRegister("NetworkEnvironmentTest");
        }

        public void NetwordStateDetailLog()
        {

            GameNetworkSession.NetworkStateDetail();
        }

        private void ReFresh()
        {
            TimerManager.Instance.Register("NetworkEnvironmentTest", 9999, 1, ReFreshInEverySecond, End);
        }

        private void ReFreshInEverySecond(int i)
        {

            lossPackageRate = GameNetworkSession.GetNetworkLossPackage();
            AveragePing = GameNetworkSession.GetNetworkAveragePing();
            Log.text = StringBuilderHelper.GetPathString("Ping: ", AveragePing.ToString(), "\n", "PacketLoss: ", lossPackageRate.ToString());

            // Colour bands, all at half alpha: -1 is gray, under 70 green, 70 to 99 yellow, 100 or
            // more red; for example, a ping of 85 is yellow.
            if (AveragePing == -1)
            {
                Bg.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
            else if (AveragePing < 70)
            {
                Bg.color = new Color(0, 1, 0, 0.5f);
            }
            else if (AveragePing < 100)
            {
                Bg.color = new Color(1, 0.93f, 0.016f, 0.5f);
            }
            else
            {
                Bg.color = new Color(1, 0, 0, 0.5f);
            }
        }

        private void End()
        {

        }

    }
}
