/*
 * Applies start-up display settings from inspector fields when the component wakes. Awake sets
 * Application.targetFrameRate, then maps defaultQualityContentScale to one of three width/height
 * field pairs handed to setDesignContentScaleAtom, then selects a Unity quality level. These run
 * in Awake, so they take effect before Start callbacks. The public set* methods can also be called
 * later to change the frame rate, quality level or scale tier one at a time.
 */
using UnityEngine;

public class GameGraphicSetting : MonoBehaviour
{
    [Header("分辨率标准")]
    [Range(0,2)]
    [Tooltip("0表示LQ 840*480，1表示NQ 960*540, 2表示HQ 1136*640")]
    [SerializeField]
    public int defaultQualityContentScale=2;
    
    [Header("图像质量")]
    [Range(0, 3)]
    [Tooltip("0表示最快，1表示table（相对设置阴影），2表示lobby（simple）, 3表示login(最好)")]
    [SerializeField]    
    public int defaultGraphicQuality=0;
           

    [Header("目标帧率")]
    [Range(30, 60)]
    [Tooltip("30～60")]
    [SerializeField]   
    public int defaultTargetFPS=60;

    [Header("无响应自动降帧帧率，操作后立即恢复目标帧率")]
    [Range(5, 15)]    
    [SerializeField]
    public int defaultAutoDropFPS = 15;

    /// <summary>
    /// Has no initializer, so it is 0 unless set in the inspector.
    /// </summary>
    [Header("无响应自动降帧检测时间，单位秒")]
    [SerializeField]
    public float defaultAutoDropCheckInterval;
    
    [Header("低帧率警告")]
    [Range(15, 20)]
    [Tooltip("15～20")]
    [SerializeField]    
    public int warningFPS=20;

    public bool showFPS=true;

    public float fpsMeasuringDelta=2f;

    private float autoDropTimePassed = 0;

    [Header("锁定硬件最低分辨率")]    
    public int designWidth = 1280; //要求硬件最低尺寸1280*720
    public int designHeight = 720;
    public int NormalQualityWidth = 960; // 960 * 540
    public int NormalQualityHeight = 540;
    public int lowQualityWidth = 840; //840*480 最低硬件承受不了的情况5s模式
    public int lowQualityHeight = 480;


    float timePassed;
    int m_FrameCount = 0;
    float m_FPS = 0;
    float m_lowestFPS;
    private int scaleWidth;
    private int scaleHeight;


    public void Start()
    {

    }

    public void setTargetFPS(int fps)
    {
        // Unity can ignore this request on platforms that honour vSyncCount when the active
        // quality level enables vSync. setQualityLevel runs after this in Awake, so the level it
        // selects decides that.
        Application.targetFrameRate = fps;
    }

    public void setQualityLevel()
    {
        // Uses defaultGraphicQuality only when it is a valid index into QualitySettings.names. Any
        // other value, such as 5 with four configured levels or a negative number, falls back to
        // level 0. Passing true applies expensive changes such as anti-aliasing at once.
        string[] tems = UnityEngine.QualitySettings.names;
        int temp = 0;
        for (int i = 0; i < tems.Length; i++)
        {
            if (defaultGraphicQuality == i)
            {
                temp = defaultGraphicQuality;
                break;
            }
        }        

        QualitySettings.SetQualityLevel(temp, true);
    }

    public void setNQContentScale()
    {
        setDesignContentScaleAtom(NormalQualityWidth, NormalQualityHeight);        
    }

    public void setLQContentScale()
    {
        setDesignContentScaleAtom(lowQualityWidth, lowQualityHeight);
    }


    public void setHQContentScale()
    {
        setDesignContentScaleAtom(designWidth, designHeight);
    }

    public void setDesignContentScaleAtom(int targetWidth, int targetHeight)
    {
        // 如果采用参考分辨率方式，而不是设置分辨率，
        // 当一些3D复杂游戏纹理文件偏大，高分辨率环境导致2s5s的游戏
        // 经常卡死闪退的情况。
    }

    void Awake()
    {
    	/**
         * 部分手机过低，无法运行较新的版本，比如
         * ==Model== 三星i9100 ==精确分辨率== 320×508(iPhone)
		 * ==OS==    Android4.3
		 * ==电量==  95% [正常]
		 * ==总内存== 0.92 GB | 可用 115.43 MB（managed 35.54M, native 53.39M） [1.2G启动需要]
		 * 过低，不能运行
		 *
		 * 在loigin界面播放视频，由于所有设备可能不完全统一分辨率，而在播放的过程中
		 * 动态改变的分辨率，会造成黑边以及拉伸的现象，故统一将个设备的参数设定，可以保证
		 * 运行的一致性。 
         **/
    	setTargetFPS( defaultTargetFPS);            
        setScreenScale();      
    	setQualityLevel();
        
        timePassed = 0;
    }
    /// <summary>
    /// 0 picks lowQualityWidth/Height and 1 picks NormalQualityWidth/Height. 2, or any out-of-range
    /// value, picks designWidth/Height.
    /// </summary>
    private void setScreenScale()
    {
        switch (defaultQualityContentScale)
        {
            case 0:
                setLQContentScale();
                break;
            case 1:
                setNQContentScale();
                break;
            case 2:
                setHQContentScale();
                break;
            default:
                setHQContentScale();
                break;
        }
    }

    void OnGUI()
    {

    }

    void Update()
    {
    }

    void OnApplicationPause(bool paused)
    {
    }    
}
