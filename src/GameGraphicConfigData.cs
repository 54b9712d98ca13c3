/*
 * Holds inspector-editable graphics defaults: content-scale tier, Unity quality level, target
 * frame rate and low-frame-rate warning threshold. Its Start and Update do nothing.
 */
using UnityEngine;

public class GameGraphicConfigData : MonoBehaviour
{
    /// <summary>
    /// Range only limits the inspector slider. Values assigned from code are not clamped.
    /// </summary>
    [Header("分辨率标准")]
    [Range(0,2)]
    [Tooltip("0表示LQ 840*480，1表示NQ 960*540, 2表示HQ 1136*640")]
    [SerializeField]
    public int defaultQualityContentScale=2;
    
    [Header("图像质量")]
    [Range(0, 3)]
    [Tooltip("0表示最快，1表示table（相对设置阴影），2表示lobby（simple）, 3表示login(最好)")]
    [SerializeField]    
    public int defaultGraphicQuality=2;           

    [Header("目标帧率")]
    [Range(30, 60)]
    [Tooltip("30～60")]
    [SerializeField]   
    public int defaultTargetFPS=60;

    [Header("低帧率警告")]
    [Range(15, 20)]
    [Tooltip("15～20")]
    [SerializeField]    
    public int warningFPS=20;

    // Use this for initialization
    void Start()
    {
    }
    void Update()
    {

    }
}
