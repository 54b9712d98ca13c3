/*
 * A MonoBehaviour that gathers client performance and network statistics and posts them
 * periodically as one JSON report. Init registers the dispatcher with GameDataHttpService. After
 * StartReport turns collection on, Update samples frames per second in 3-second windows. A
 * separate 10-second timer, started in Start, accumulates packet loss and average ping from
 * GameNetworkSession. Every 180 seconds after an initial 30, PropertyHttpService condenses those
 * samples and joins GameDataHttpService's disconnect-reason and delay data into separated strings.
 * It sends the result through HttpClientHelper, then empties its own strings and calls
 * ClearNetWorkData.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;
using ObdaVel.Network;
using ObdaVel.Utils;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Public;

using ObdaVel.Http;
using Gaple;

public class PropertyInfoHttpService : MonoBehaviour {
	/// <summary>
	/// Holds the first instance that runs Awake. Later instances leave it unchanged.
	/// </summary>
	public static PropertyInfoHttpService _instance = null;
	private IEventDispatcher m_dispatcher;

	/// <summary>
	/// Length in seconds of each FPS sample window. A window closes on the first frame after it is
	/// exceeded.
	/// </summary>
	private float fpsMeasuringDelta = 3.0f;
	private string deviceModel;
	private string operatingSystem;

	private float timePassed;
	private int mFrameCount;

	private float fpsTimer;
	/// <summary>
	/// Together with fpsNum, this is the running sum and count of window FPS values since the last
	/// report. ReportedFps turns them into the mean.
	/// </summary>
	private float fpsCount;
	private int fpsNum;
	/// <summary>
	/// fpsMax and fpsMin carry over across reports, because ReportedFps does not reset them.
	/// </summary>
	private float fpsMax;
	private float fpsMin;
	private float fpsAdvertage;
	private float fpsVariance;
	private string currentNet = "wifi";

	/// <summary>
	/// Counts GetNetStatus samples since the last report. packageRateCount sums their loss values.
	/// </summary>
	private int lossNum;
	private float packageRateCount;
	private float advPackageRate;
	private int averagePing;

	private List<float> fpsList = new List<float>();

	private string occupiedMemory = "0MB";
	private string usableMemory = "0MB";
	private string maxOccupiedMemory = "0MB";

	private JsonData dcenterNetWork;
	private JsonData tableNetWork;

	private JsonData tableNetWorkDelay;
	private JsonData dcenterNetWorkDelay;

	/// <summary>
	/// Gates FPS sampling in Update. Only StartReport sets it to true.
	/// </summary>
	public bool _isStatisticSwitch = false;
	/// <summary>
	/// 原因集合
	/// </summary>
	private string offReason = string.Empty;
    /// <summary>
    /// Each of these holds '|'-separated values for the reasons listed in offReason.
    /// GetDcenterNetWork appends to them and ClearNetWork empties them.
    /// </summary>
    private string offCount = string.Empty;
    private string maxPing = string.Empty;
    private string minPing = string.Empty;
    private string advPing = string.Empty;

    /// <summary>
    /// The same lists, built by GetTableNetWork from GameDataHttpService's T-suffixed collections.
    /// </summary>
    private string offReasonT = string.Empty;
    private string offCountT = string.Empty;
    private string maxPingT = string.Empty;
    private string minPingT = string.Empty;
    private string advPingT = string.Empty;

	/// <summary>
	/// Hold key|value pairs from the delay dictionaries, separated with '_'.
	/// </summary>
	private string tableDelayH = string.Empty;
	private string tableDelayR = string.Empty;

	private string dcenterDelayH = string.Empty;
	private string dcenterDelayR = string.Empty;


	/// <summary>
	/// Passes the same dispatcher to four GameDataHttpService registration calls.
	/// </summary>
	public void Init(IEventDispatcher dispatcher)
    {
		m_dispatcher = dispatcher;
		GameDataHttpService.GetInstance().RegisterNetDisconnecDispatcher(dispatcher);

		GameDataHttpService.GetInstance().RegisterTableNetDispatcher(dispatcher);
		GameDataHttpService.GetInstance().RegisterNetDelayDispatcher(dispatcher);
		GameDataHttpService.GetInstance().RegisterNoviceBehaviorDispacher(dispatcher);
    }

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Start()
	{
		GetSystemMessage ();
		GetNetType ();
		timePassed = 0.0f;
		// GetNetStatus first runs after 10 s and then every 10 s, whether or not reporting has
		// been started.
		InvokeRepeating ("GetNetStatus",10.0f,10.0f);
	}

	void Update()
	{
        if(_isStatisticSwitch)
		    GetFPS ();
	}

	/// <summary>
	/// 开启统计上报
	/// </summary>
	public void StartReport()
	{
        _isStatisticSwitch = true;
		// The first report comes 30 s after this call and then every 180 s. Each further call
		// schedules another repeating report.
		InvokeRepeating ("PropertyHttpService",30.0f,180.0f);
	}

	void GetSystemMessage()
	{
		deviceModel = SystemInfo.deviceModel;
		operatingSystem = SystemInfo.operatingSystem;
	}

	/// <summary>
	/// 获取fps
	/// </summary>
	void GetFPS()
	{
		mFrameCount++;
		timePassed += Time.deltaTime;
		fpsTimer += Time.deltaTime;
		if (timePassed > fpsMeasuringDelta)
		{
			// For example, 95 frames over 3.1 s gives about 30.6 fps.
			float fps = mFrameCount / timePassed;
			fpsList.Add(fps);
			fpsNum ++;
			fpsCount += fps;
			if (fps > fpsMax) 
				fpsMax = fps;
			// fpsMin starts at 0, so the first window always sets it.
			if (fps < fpsMin || fpsMin <= 0f) 
				fpsMin = fps;
			timePassed = 0f;
			mFrameCount = 0;
		}
	}
	/// <summary>
	/// 计算方差
	/// </summary>
	void ReportedFps()
	{
		if (fpsNum > 0) {
			// Computes the population variance over this report's windows. For example, samples 30
			// and 40 give a mean of 35 and a variance of (25 + 25) / 2 = 25.
			fpsAdvertage = fpsCount / fpsNum;
			if (fpsList != null) {
				fpsVariance = 0;
				for (int i = 0; i < fpsList.Count; i++) {
					fpsVariance = fpsVariance + (fpsList [i] - fpsAdvertage) * (fpsList [i] - fpsAdvertage);
				}
				fpsVariance = fpsVariance / fpsNum;
			}
		} else {
			fpsAdvertage = 0;
			fpsVariance = 0;
		}
		// Clearing these makes each report cover only the windows since the previous one.
		fpsCount = 0;
		fpsNum = 0;
		fpsList.Clear ();
	}

	void GetNetType()
	{
		// Called once from Start, so currentNet reflects the connection type at startup. An
		// unmatched value keeps the "wifi" default.
		switch (Application.internetReachability) {
		case NetworkReachability.NotReachable:
			currentNet = "none";
			break;
		
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			currentNet = "mobile";
			break;
		
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			currentNet = "wifi";
			break;
		}
	}

	void GetNetStatus()
	{
		lossNum ++;
		packageRateCount = packageRateCount + GameNetworkSession.GetNetworkLossPackage ();
		// Only the latest average ping is kept. Each sample overwrites the previous one.
		averagePing = GameNetworkSession.GetNetworkAveragePing ();
	}

	void ReportedRatePackage()
	{
		if (lossNum == 0) {
			advPackageRate = 0;
		} else {
			// Mean loss per sample since the last report. For example, values 2, 0 and 4 over
			// three samples give 2.
			advPackageRate = packageRateCount / lossNum;
		}
		packageRateCount = 0;
		lossNum = 0;
	}

	/// <summary>
	/// 获取应用内存
	/// </summary>
	void GetAllocatedMemory()
	{
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject memoryInfo = obj.Call<AndroidJavaObject>("GetAppMemoryInfo");
		string strMemory = memoryInfo.Call<string>("getMemoryInfo");
		string[] info = strMemory.Split('-');
		usableMemory = info [1];
		occupiedMemory = info [2];
		if (Convert.ToDouble (occupiedMemory.Replace("MB",string.Empty)) >= Convert.ToDouble (maxOccupiedMemory.Replace("MB",string.Empty))) {
			maxOccupiedMemory = occupiedMemory;
		}
	}

	/// <summary>
	/// 结算我们大厅和牌桌网络原因和次数
	/// </summary>
    void GetDcenterNetWork()
    {
        // Walks reasonList in order. For each reason, every list gets a value only if its
        // dictionary holds that reason, so the lists can be shorter than offReason.
        dcenterNetWork = new JsonData();

        for (int i= 0; i < GameDataHttpService.GetInstance().reasonList.Count; i++)
        {
            string reason = Convert.ToString(GameDataHttpService.GetInstance().reasonList[i]);
			// The first reason is stored alone, and later ones are appended after a '|'.
			if (string.IsNullOrEmpty (offReason))
				offReason = Convert.ToString (reason);
			else
				offReason = offReason + "|" + reason;

            if (GameDataHttpService.GetInstance().reasonCountDic.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonCountDic[reason]);
				if (string.IsNullOrEmpty (offCount)) {
					offCount = count;
				} else {
					offCount = StringBuilderHelper.GetPathString (offCount, "|", count);
				}

            }

            if (GameDataHttpService.GetInstance().reasonMaxPingDic.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonMaxPingDic[reason]);
				if (string.IsNullOrEmpty (maxPing)) {
					maxPing = count;
				} else {
					maxPing = StringBuilderHelper.GetPathString (maxPing, "|", count);
				}
            }

            if (GameDataHttpService.GetInstance().reasonMinPingDic.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonMinPingDic[reason]);

				if (string.IsNullOrEmpty (minPing)) {
					minPing = count;
				} else {
					minPing = StringBuilderHelper.GetPathString (minPing, "|", count);
				}

            }

            if (GameDataHttpService.GetInstance().reasonCountDic.ContainsKey(reason) && GameDataHttpService.GetInstance().reasonCountPingDic.ContainsKey(reason))
            {
                // The average is the reason's summed ping divided by its count. It is appended
                // only when both dictionaries hold the reason.
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonCountPingDic[reason] / GameDataHttpService.GetInstance().reasonCountDic[reason]);
				if (string.IsNullOrEmpty (advPing)) {
					advPing = count;
				} else {
					advPing = StringBuilderHelper.GetPathString (advPing, "|", count);
				}
            }
        }
		// The lists go under the keys o to s. GetTableNetWork uses the same keys.
		dcenterNetWork ["o"] = offReason;
		dcenterNetWork ["p"] = offCount;
		dcenterNetWork ["q"] = maxPing;
		dcenterNetWork ["r"] = minPing;
		dcenterNetWork ["s"] = advPing;
    }


    /// <summary>
    /// Follows the same steps as GetDcenterNetWork, over the T-suffixed collections and fields.
    /// </summary>
    void GetTableNetWork() 
    {
        tableNetWork = new JsonData();

        for (int i = 0; i < GameDataHttpService.GetInstance().reasonListT.Count; i++)
        {
            string reason = Convert.ToString(GameDataHttpService.GetInstance().reasonListT[i]);

			if (string.IsNullOrEmpty (offReasonT))
				offReasonT = Convert.ToString (reason);
			else
				offReasonT = offReasonT + "|" + reason;

            if (GameDataHttpService.GetInstance().reasonCountDicT.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonCountDicT[reason]);
				if (string.IsNullOrEmpty (offCountT)) {
					offCountT = count;
				} else {
					offCountT = StringBuilderHelper.GetPathString (offCountT, "|", count);
				}

            }

            if (GameDataHttpService.GetInstance().reasonMaxPingDicT.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonMaxPingDicT[reason]);
				if (string.IsNullOrEmpty (maxPingT)) {
					maxPingT = count;
				} else {
					maxPingT = StringBuilderHelper.GetPathString (maxPingT, "|", count);
				}
            }

            if (GameDataHttpService.GetInstance().reasonMinPingDicT.ContainsKey(reason))
            {
                string count = Convert.ToString(GameDataHttpService.GetInstance().reasonMinPingDicT[reason]);
				if (string.IsNullOrEmpty (minPingT)) {
					minPingT = count;
				} else {
					minPingT = StringBuilderHelper.GetPathString (minPingT, "|", count);
				}
            }

            if (GameDataHttpService.GetInstance().reasonCountDicT.ContainsKey(reason)
                && GameDataHttpService.GetInstance().reasonCountPingDicT.ContainsKey(reason))
            {


                string count = Convert.ToString(
                    GameDataHttpService.GetInstance().reasonCountPingDicT[reason] / GameDataHttpService.GetInstance().reasonCountDicT[reason]);

				if (string.IsNullOrEmpty (advPingT)) {
					advPingT = count;
				} else {
					advPingT = StringBuilderHelper.GetPathString (advPingT, "|", count);
				}

            }
        }

		tableNetWork ["o"] = offReasonT;
		tableNetWork ["p"] = offCountT;
		tableNetWork ["q"] = maxPingT;
		tableNetWork ["r"] = minPingT;
		tableNetWork ["s"] = advPingT;

    }

    void GetDcenterNetWorkDelay()
    {
		// Each dictionary entry is formatted as key|value, and entries after the first are added
		// with a '_' separator.
		foreach (KeyValuePair<int, int> kvp in GameDataHttpService.GetInstance().heartBeatDelayD)
		{
			if (string.IsNullOrEmpty (dcenterDelayH)) {
				dcenterDelayH = StringBuilderHelper.GetPathString (Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			} else {
				dcenterDelayH = StringBuilderHelper.GetPathString (dcenterDelayH, "_",  Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			}
		}

		foreach (KeyValuePair<int, int> kvp in GameDataHttpService.GetInstance().requestDelayD)
		{
			if (string.IsNullOrEmpty (dcenterDelayR)) {
				dcenterDelayR = StringBuilderHelper.GetPathString (Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			} else {
				dcenterDelayR = StringBuilderHelper.GetPathString (dcenterDelayR, "_",  Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			}
		}
		// A new JsonData is built for every report. The strings it holds are emptied only by
		// ClearNetWork.
		dcenterNetWorkDelay = new JsonData();
		dcenterNetWorkDelay["dh"] = dcenterDelayH;
		dcenterNetWorkDelay["dr"] = dcenterDelayR;
    }


    /// <summary>
    /// Follows the same steps as GetDcenterNetWorkDelay, using heartBeatDelayT and requestDelayT.
    /// </summary>
    void GetTableNetWorkDelay() {
		foreach (KeyValuePair<int, int> kvp in GameDataHttpService.GetInstance().heartBeatDelayT)
		{
			if (string.IsNullOrEmpty (tableDelayH)) {
				tableDelayH = StringBuilderHelper.GetPathString (Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			} else {
				tableDelayH = StringBuilderHelper.GetPathString (tableDelayH, "_",  Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			}
		}

		foreach (KeyValuePair<int, int> kvp in GameDataHttpService.GetInstance().requestDelayT)
		{
			if (string.IsNullOrEmpty (tableDelayR)) {
				tableDelayR = StringBuilderHelper.GetPathString (Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			} else {
				tableDelayR = StringBuilderHelper.GetPathString (tableDelayR, "_",  Convert.ToString (kvp.Key) + "|" + Convert.ToString (kvp.Value));
			}
		}
		tableNetWorkDelay = new JsonData();
		tableNetWorkDelay["dh"] = tableDelayH;
		tableNetWorkDelay["dr"] = tableDelayR;
    }

	/// <summary>
	/// 性能上报
	/// </summary>
	void PropertyHttpService()
	{
		// The summaries must run before param reads their fields, because they compute the mean,
		// variance and loss rate from the samples collected since the last report.
		ReportedFps ();
		ReportedRatePackage ();

        GetDcenterNetWork();
        GetTableNetWork();

        GetDcenterNetWorkDelay();
        GetTableNetWorkDelay();

		JsonData param = new JsonData();
		param ["a"] = DeviceInfo.DeviceUniqueID;
		param ["b"] = deviceModel;
		param ["c"] = operatingSystem;
		param ["d"] = fpsMax;
		param ["e"] = fpsMin;
		param ["f"] = fpsAdvertage;
		param ["g"] = fpsVariance;
		param ["h"] = currentNet;
        param["k"] = advPackageRate;
		param["i"] = averagePing;

        param["dc"] = dcenterNetWork;
        param["tb"] = tableNetWork;


        param["dcd"] = dcenterNetWorkDelay;
        param["tbd"] = tableNetWorkDelay;

		// The report is serialised here, so clearing the fields afterwards does not change the
		// text being sent.
		string requestParam = param.ToJson ();
		HttpClientHelper.Request("propertyMessage", "Statistics", "performance", onReposeCallBack,requestParam);

        //清理网络相关字段
        ClearNetWork();
	}
	
	/// <summary>
	/// 启动性能请求回调
	/// </summary>
	/// <param name="responseData"></param>
	private void onReposeCallBack (HttpResponseData responseData)
	{
        try
        {
            
        }
        catch (Exception exception)
        {
            TFDebugLog.Exception(exception);
        }
	}

    /// <summary>
    /// 清理网络相关字段
    /// </summary>
    private void ClearNetWork()
    {
		// Without these resets, the string builders above would keep appending each new report
		// onto the previous ones.
		if (!string.IsNullOrEmpty (offReason))
			offReason = string.Empty;

		if (!string.IsNullOrEmpty (offCount))
			offCount = string.Empty;

		if (!string.IsNullOrEmpty (maxPing))
			maxPing = string.Empty;

		if (!string.IsNullOrEmpty (minPing))
			minPing = string.Empty;

		if (!string.IsNullOrEmpty (advPing))
			advPing = string.Empty;

		if (!string.IsNullOrEmpty (offReasonT))
			offReasonT = string.Empty;

		if (!string.IsNullOrEmpty (offCountT))
			offCountT = string.Empty;

		if (!string.IsNullOrEmpty (maxPingT))
			maxPingT = string.Empty;

		if (!string.IsNullOrEmpty (minPingT))
			minPingT = string.Empty;

		if (!string.IsNullOrEmpty (advPingT))
			advPingT = string.Empty;

		if (!string.IsNullOrEmpty (tableDelayH))
			tableDelayH = string.Empty;

		if (!string.IsNullOrEmpty (dcenterDelayH))
			dcenterDelayH = string.Empty;

		if (!string.IsNullOrEmpty (tableDelayR))
			tableDelayR = string.Empty;

		if (!string.IsNullOrEmpty (dcenterDelayR))
			dcenterDelayR = string.Empty;

        GameDataHttpService.GetInstance().ClearNetWorkData();
    }

}
