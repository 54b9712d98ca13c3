/*
 * Holds animation clips assigned in the Inspector and exposes them through read-only properties
 * and a static instance. There are falling-card clips for the down, left and right seats at four
 * levels each, plus jump clips for four directions. The first instance to wake becomes the shared
 * one; later instances leave it unchanged.
 */
using UnityEngine;

public class AnimationClipControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; null before any instance wakes.
    /// </summary>
    public static AnimationClipControl instance = null;

    /// <summary>
    /// Each serialized private field is paired with a get-only property, so other code can read the
    /// clip but not reassign it.
    /// </summary>
    [SerializeField]
    AnimationClip AcFallPoker_Down_Lv1;
    public AnimationClip acFallPoker_Down_Lv1 { get { return AcFallPoker_Down_Lv1; } }

    [SerializeField]
    AnimationClip AcFallPoker_Down_Lv2;
    public AnimationClip acFallPoker_Down_Lv2 { get { return AcFallPoker_Down_Lv2; } }

    [SerializeField]
    AnimationClip AcFallPoker_Down_Lv3;
    public AnimationClip acFallPoker_Down_Lv3 { get { return AcFallPoker_Down_Lv3; } }

    [SerializeField]
    AnimationClip AcFallPoker_Down_Lv4;
    public AnimationClip acFallPoker_Down_Lv4 { get { return AcFallPoker_Down_Lv4; } }


    [SerializeField]
    AnimationClip AcFallPoker_Left_Lv1;
    public AnimationClip acFallPoker_Left_Lv1 { get { return AcFallPoker_Left_Lv1; } }

    [SerializeField]
    AnimationClip AcFallPoker_Left_Lv2;
    public AnimationClip acFallPoker_Left_Lv2 { get { return AcFallPoker_Left_Lv2; } }

    [SerializeField]
    AnimationClip AcFallPoker_Left_Lv3;
    public AnimationClip acFallPoker_Left_Lv3 { get { return AcFallPoker_Left_Lv3; } }

    [SerializeField]
    AnimationClip AcFallPoker_Left_Lv4;
    public AnimationClip acFallPoker_Left_Lv4 { get { return AcFallPoker_Left_Lv4; } }


    [SerializeField]
    AnimationClip AcFallPoker_Right_Lv1;
    public AnimationClip acFallPoker_Right_Lv1 { get { return AcFallPoker_Right_Lv1; } }

    [SerializeField]
    AnimationClip AcFallPoker_Right_Lv2;
    public AnimationClip acFallPoker_Right_Lv2 { get { return AcFallPoker_Right_Lv2; } }

    [SerializeField]
    AnimationClip AcFallPoker_Right_Lv3;
    public AnimationClip acFallPoker_Right_Lv3 { get { return AcFallPoker_Right_Lv3; } }

    [SerializeField]
    AnimationClip AcFallPoker_Right_Lv4;
    public AnimationClip acFallPoker_Right_Lv4 { get { return AcFallPoker_Right_Lv4; } }


    /// <summary>
    /// The jump clips include an Up direction, while the falling-card clips have no Up set.
    /// </summary>
    [SerializeField]
    AnimationClip AcJump_Down;
    public AnimationClip acJump_Down { get { return AcJump_Down; } }
    [SerializeField]
    AnimationClip AcJump_Left;
    public AnimationClip acJump_Left { get { return AcJump_Left; } }

    [SerializeField]
    AnimationClip AcJump_Right;
    public AnimationClip acJump_Right { get { return AcJump_Right; } }
    [SerializeField]
    AnimationClip AcJump_Up;
    public AnimationClip acJump_Up { get { return AcJump_Up; } }

    void Awake()
    {
        // An instance that wakes while another is registered does not replace it.
        if (instance != null)  //如果这个单例已经有数值了  
        {
            return;
        }
        instance = this;
    }


    void OnDestroy()
    {
        // Clears the static reference when this component is destroyed, so instance is null until
        // another one wakes.
        instance = null;
    }
}
