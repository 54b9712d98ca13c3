/*
 * Declares two payment delegates: one reads a value for a key from an order dictionary, the other
 * reports a result as code, message and info dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.api;
using UnityEngine.Events;
using UnityEngine.Networking;
using AttrDic = System.Collections.Generic.SortedDictionary<string, string>;

namespace ObdaVel.Payment
{
    public delegate string GetValFromDic(Dictionary<string, string> order, string key);
    public delegate void PaymentResultCallback(int code, string msg, Dictionary<string, string> info);
}
