/*
 * Holds an inspector-assigned reference to a login panel mask object.
 */
using UnityEngine;
using ObdaVel.Login;
using strange.extensions.dispatcher.eventdispatcher.api;

public class LoginPanelMask : MonoBehaviour
{
    public GameObject LoginPanelMaskObj = null;
}
