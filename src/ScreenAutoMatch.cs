//使用方法  将此脚本挂在canvas下
using UnityEngine;
using UnityEngine.UI;

//屏幕自适应匹配脚本
public class ScreenAutoMatch : MonoBehaviour
{
    private float deviceWidth;         //场景设计宽度
    private float deviceHeight;        //场景设计高度
    private float originalRate1;       //填写为开发场景的宽高比，比如iPhone6纵向屏幕宽高比：16/9
    private float afterChangeRate;     //给MatchWHRatio填上代码①的呼出值

    private float standardWidth = 1136;//标准设计宽高H，可以自行设置
    private float standardWeight = 640;//标准设计宽高W，可以自行设置

    void Awake()
    {
        float matchRatio = 0;
        //获取设计时屏幕的长宽
        deviceWidth = Screen.width;
        deviceHeight = Screen.height;

        //判断当前屏幕的宽高比与设计准备的宽高比比较
        float normalRatio = standardWidth / standardWeight;
        float curRatio = deviceWidth / deviceHeight;
        // The design ratio is 1136/640 = 1.775. At 2340x1080 (2.17) the scalers match height (1);
        // at 1024x768 (1.33) they match width (0).
        matchRatio = curRatio <= normalRatio ? 0 : 1;

        // Only active CanvasScalers under this object are found by the default call.
        CanvasScaler[] list = GetComponentsInChildren<CanvasScaler>();
        for (int i = 0; i < list.Length; ++i)
            list[i].matchWidthOrHeight = matchRatio;
    }

    public void Start()
    {
        //代妈①：将当前屏幕的宽高比和设计代码宽高比做比较
        originalRate1 = standardWeight / standardWidth;
        afterChangeRate = (float)Screen.height / (float)Screen.width;

        //代码②: 将输出值赋给对于摄像机参数: fieldOfView
        GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
        for (int i = 0; i < cams.Length; i++)
        {
            // The design ratio is 640/1136 ≈ 0.563. A 1024x768 screen gives 0.75, so the field of
            // view becomes 60 × 1.187 ≈ 71.2; at 1920x1080 it stays about 60. Each tagged object
            // must have a Camera, or this throws.
            cams[i].GetComponent<Camera>().fieldOfView = 60 * (1.0f + (afterChangeRate - originalRate1));
        }
        GameObject[] ui = GameObject.FindGameObjectsWithTag("UICamera");
        for (int i = 0; i < ui.Length; i++)
        {
            ui[i].GetComponent<Camera>().fieldOfView = 60 * (1.0f + (afterChangeRate - originalRate1));
        }
    }
}
