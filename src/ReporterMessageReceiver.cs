/*
 * Writes Unity log messages received from a Reporter component to a UTF-8 text file under the
 * app's persistent data path. Start deletes any earlier file and writes a header line. OnLog
 * forwards entries only when bPrint2File is set. HandleLog tags each entry with its type and local
 * time, queues it, then appends and dequeues every queued line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ObdaVel.Basement;

public class ReporterMessageReceiver : MonoBehaviour {
	public int bLogLevel = ReleaseConfig.G_LogLevel;
	public bool bPrint2File = false;
	public bool bPrintFullTrace = false;
	private string outpath;
	Reporter reporter = null;
	/// <summary>
	/// Static, so every instance of this component shares this queue.
	/// </summary>
	static List<string> mWriteTxt = new List<string>();

	// Use this for initialization
	void Start () {
		reporter = gameObject.GetComponent<Reporter>();

		outpath = Application.persistentDataPath + "/outLog.txt";
		Debug.Log("Log outpath:"+outpath);
		if (File.Exists(outpath)) {
			File.Delete(outpath);
		}
		using (StreamWriter outputFile = new StreamWriter(outpath, true, System.Text.Encoding.UTF8))
		{
			outputFile.WriteLine("Start Trace");
		}
		Debug.Log("ReporterMessageReceiver start!");
	}

	void Destroy()
	{
	}

	void HandleLog(string logString, string stackTrace, Reporter._LogType type)
	{
		switch(type)
		{
		case Reporter._LogType.Error:
			logString = string.Format("[Error][{0}]{1}", System.DateTime.Now.ToString(), logString);
			break;
		case Reporter._LogType.Assert:
			logString = string.Format("[Assert][{0}]{1}", System.DateTime.Now.ToString(), logString);
			break;
		case Reporter._LogType.Exception:
			logString = string.Format("[Exception][{0}]{1}", System.DateTime.Now.ToString(), logString);
			break;
		case Reporter._LogType.Log:
			logString = string.Format("[Log][{0}]{1}", System.DateTime.Now.ToString(), logString);
			break;
		case Reporter._LogType.Warning:
			logString = string.Format("[Warning][{0}]{1}", System.DateTime.Now.ToString(), logString);
			break;
		default:
			break;
		}

		mWriteTxt.Add(logString);

		// Error, Assert and Exception entries always carry their stack trace, and other types
		// carry it only when bPrintFullTrace is set.
		if (bPrintFullTrace || type == Reporter._LogType.Error 
			|| type == Reporter._LogType.Assert || type == Reporter._LogType.Exception)
		{
			mWriteTxt.Add(stackTrace);
		}

		if (bPrint2File && mWriteTxt.Count > 0) {
			// Loops over a copy because lines are removed inside the loop. Remove drops the first
			// equal string, which is the line just written, since the copy keeps list order.
			string[] aryTxt = mWriteTxt.ToArray();
			foreach (string text in aryTxt) {
				using (StreamWriter outputFile = new StreamWriter(outpath, true,
					System.Text.Encoding.UTF8)) {
					outputFile.WriteLine(text);
				}
				mWriteTxt.Remove(text);
			}
		}
	}

	void OnPreStart()
	{
		if (reporter == null) {
			reporter = gameObject.GetComponent<Reporter>();
		}
		// For example, a 720-pixel-wide screen gets 32x32 and a 1920-wide screen gets 48x48.
		if (Screen.width < 1000)
		{ // if screen width is too low
			reporter.size = new Vector2(32, 32);
		}
		else
		{
			reporter.size = new Vector2(48, 48);
		}
		reporter.UserData = "Put user date here like his account to know which user is playing on this device";
	}

	void OnHideReporter()
	{
	}

	void OnShowReporter()
	{
	}

	void OnLog(Reporter.Log log)
	{
		if (bPrint2File) {
			HandleLog (log.condition, log.stacktrace, log.logType);
		}
	}
}
