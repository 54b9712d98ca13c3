// Stand-in for Unity Logs Viewer's Reporter (not available here): collects the log and passes each entry on to its GameObject's receivers.
using UnityEngine;

/// <summary>
/// On Start it sends OnPreStart to its GameObject; then every logged message goes out as OnLog(Reporter.Log).
/// Nothing is drawn, so size and UserData are only kept.
/// </summary>
public class Reporter : MonoBehaviour
{
    public enum _LogType { Assert = LogType.Assert, Error = LogType.Error, Exception = LogType.Exception, Log = LogType.Log, Warning = LogType.Warning }

    public class Log
    {
        public _LogType logType;
        public string condition;
        public string stacktrace;
    }

    public Vector2 size = new Vector2(32, 32);
    public string UserData = "";

    void Awake() { Debug.MessageLogged += OnMessage; }

    void Start() { gameObject.SendMessage("OnPreStart", null, SendMessageOptions.DontRequireReceiver); }

    void OnDestroy() { Debug.MessageLogged -= OnMessage; }

    void OnMessage(string condition, string stacktrace, LogType type)
    {
        var log = new Log { logType = (_LogType)type, condition = condition, stacktrace = stacktrace };
        gameObject.SendMessage("OnLog", log, SendMessageOptions.DontRequireReceiver);
    }
}
