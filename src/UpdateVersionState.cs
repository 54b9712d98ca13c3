/*
 * A lazily created singleton that holds update-status fields and saves them as JSON to
 * UpdateState.json under Unity's persistent data path. SaveUpdateDataJson stamps the current time,
 * packs five status fields into one '|'-separated string and overwrites the file.
 * ReadUpdateDataJson parses the file and returns it re-serialised, or null when the file is
 * absent. DeleteFile removes the same file and IsUpdateDateJson tests whether it exists.
 */
using UnityEngine;
using LitJson;
using System.IO;
using System.Text;
using ObdaVel.Public;
using System;
public class UpdateVersionState  {
	private static UpdateVersionState _instance = null;
	/// <summary>
	/// Read once, when the singleton is constructed.
	/// </summary>
	public string pid = DeviceInfo.DeviceUniqueID;
	public string api ="41";
	public string version= String.Empty;
	public int updateState = 1;      //更新状态   1：开始升级  2：升级成功   3：升级失败  4:暂不更新     5:安装失败 6：升级重启   7：增量解压资源成功 8:增量解压失败  8：解压错误
	//0:安装失败   1：关闭安装未开始    2：关闭安装开始    3：安装开始   4：安装成功  5：下载异常  6:资源加载异常  7:dll加载异常      8:版本错误  9：取消下载
	//10:下载成功    11：下载失败    12：安装失败 13：下载计数结束未成功 14：确认下载 15：选择ID
	public int updateNet =1;     //网络状态  
	public int updateCancle = 0; //点击暂不更新的次数  6 之前
	public int jumpUpdateLogin = 0;  // 取消更新次数  6之后
	public int updateClose = 0;    //点击关闭的次数

	private string filePath;

	public uint time;
	private JsonData value = new JsonData();
		
	public static UpdateVersionState GetInstance()
	{
		if (_instance == null)
		{
			_instance = new UpdateVersionState();
		}

		return _instance;
	}

	/// <summary>
	/// Every public method calls this first, so they all use the same file path.
	/// </summary>
	private void GetFilePath()
	{
		filePath = Application.persistentDataPath+"/UpdateState.json";
	}
	private void SetDictionaryValue()
	{
		// Seconds since the epoch, measured against local time. For example, a local clock one day
		// past the epoch gives 86400.
		DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970,1,1));
		time = (uint)(DateTime.Now - startTime).TotalSeconds;
		value ["pid"] = pid;
		value ["api"] = api;
		value ["version"] = version;
		// For example, state 2, net 1 and counters 0, 3 and 1 give "2|1|0|3|1".
		value ["status"] = updateState+"|"+updateNet+"|"+updateCancle+"|"+jumpUpdateLogin+"|"+updateClose;
		value ["time"] = (long)time;
	}
	public void SaveUpdateDataJson()
	{
		GetFilePath ();
		SetDictionaryValue ();
		string strJson = JsonMapper.ToJson(value);
		FileStream fs;
		if (!File.Exists(filePath)) {
			fs = File.Create(filePath);
			Debug.Log("创建成功");
		}else {
			// FileMode.Create truncates an existing file, so each save replaces the previous
			// content.
			fs = new FileStream(filePath, FileMode.Create);
		}
		byte[] data = System.Text.Encoding.UTF8.GetBytes(strJson);
		fs.Write(data, 0, data.Length);
		if(fs!= null){
			fs.Close ();
		}

	}
	public string ReadUpdateDataJson()
	{
		GetFilePath ();
		if(!File.Exists(filePath)){
			return null;
		}
		FileStream fs = new FileStream (filePath, FileMode.OpenOrCreate);	
		StreamReader sr = new StreamReader(fs);
		string strUpdateState = sr.ReadToEnd ();

		// Parsing and then re-serialising returns the JSON text in LitJson's own formatting.
		JsonData value = JsonMapper.ToObject(strUpdateState);
		if (fs != null) {
			fs.Close ();
		}
		return value.ToJson ();
	}

	public void DeleteFile()
	{
		GetFilePath ();
		if (File.Exists (filePath)) {
			File.Delete (filePath);
		}
	}

	/// <summary>
	/// 得到本地更新状态
	/// </summary>
	/// <returns></returns>
	 public bool IsUpdateDateJson()
	{
		GetFilePath ();
		if (File.Exists (filePath)) {
			return true;
		}
		return false;
	}
}
