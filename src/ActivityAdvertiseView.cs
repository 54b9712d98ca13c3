/*
 * Unity component with empty Awake and Refresh hooks for one activity's data.
 */
using UnityEngine;
using DG.Tweening;
using ObdaVel;

public class ActivityAdvertiseView : MonoBehaviour
{
    public void Awake()
    {
    }

    public void Refresh(ActivityCenterData data)
    {
    }
}
