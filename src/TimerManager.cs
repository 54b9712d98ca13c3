/*
 * Keeps a static map from string keys to CountdownTimer components added to this GameObject.
 * Register creates a timer for a new key or reuses the stored one, then starts it through Execute
 * with _endClearTimer as the end hook. UnRegister stops the timer, destroys its component and
 * drops the key. Instance is taken by the first manager to start, and because the map is static it
 * outlives any one manager, so OnDestroy prunes entries tied to the destroyed object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerManager : MonoBehaviour {


    public static TimerManager Instance;
    private static Dictionary<string, ObdaVel.Public.CountdownTimer> dictList = new Dictionary<string, ObdaVel.Public.CountdownTimer>();

    void Start()
    {
        if(Instance == null){
           Instance = this;
        }
    }

    void OnDestroy()
    {
        // Drop keys whose timers belonged to this object or are already gone.
        List<string> staleKeys = new List<string>();
        foreach (KeyValuePair<string, ObdaVel.Public.CountdownTimer> pair in dictList)
        {
            // Unity's overloaded == treats destroyed components as null, so timers already
            // destroyed are pruned too.
            if (pair.Value == null || pair.Value.gameObject == gameObject)
            {
                staleKeys.Add(pair.Key);
            }
        }
        foreach (string key in staleKeys)
        {
            dictList.Remove(key);
        }
    }
    /// <summary>
    /// 注册一个计时器
    /// </summary>
    /// <param name="timerKey">计时器键值</param>
    /// <param name="totalNum">次数</param>
    /// <param name="interval">以秒为单位的间隔</param>
    /// <param name="callback">计时回调</param>
    /// <param name="endCallback">计时结束后的回调</param>
    public void Register(string timerKey, int totalNum, float interval, ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate callback, ObdaVel.Public.CountdownTimer.EndCallbackDelegate endCallback = null)
    {
        // An empty key or an interval of zero or less is ignored silently; totalNum is passed on
        // unchecked.
        if (string.IsNullOrEmpty(timerKey) || interval <= 0)
        {
            return;
        }
        ObdaVel.Public.CountdownTimer timer = null;
        // Registering a key that already exists reuses its component and calls Execute again with
        // the new count, interval and callbacks.
        if (!dictList.ContainsKey(timerKey))
        {
            timer = gameObject.AddComponent<ObdaVel.Public.CountdownTimer>();
            timer.TimerName = timerKey;
            dictList.Add(timerKey, timer);
        }
        else
        {
            timer = dictList[timerKey];
        }
        if (timer != null)
        {
            // _endClearTimer is passed as the end hook; when called with a key it goes through
            // UnRegister.
            timer.Execute(totalNum, interval, callback, endCallback, _endClearTimer);
        }
    }

	//是否这个定时器已经注册
	public bool _isAlreadyRegister(string key){
		if (dictList == null) {
			return false;
		}
		if (dictList.ContainsKey (key)) {
			return true;
		}
		return false;
	}

    void _endClearTimer(string key)
    {
        // Delegates to UnRegister, so an unknown key is a no-op.
        UnRegister(key);
    }
    /// <summary>
    /// 解除一个计时器行为
    /// </summary>
    /// <param name="timerKey">Timer key.</param>
    public void UnRegister(string timerKey)
    {
        if (!dictList.ContainsKey(timerKey))
        {
            return;
        }
        ObdaVel.Public.CountdownTimer timer = dictList[timerKey];
        if (null != timer)
        {
            timer.Stop();
            Destroy(timer);
            dictList.Remove(timerKey);
        }
    }
}
