// Stand-in for DOTween's editor components (DOTweenAnimation, DOTweenPath; not available here): their tween runs on the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween set up in the editor. What it animates is editor data that does not exist here, so its tween
    /// changes no value: it runs its delay and duration like the real one, and can be played, restarted and completed.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public bool autoPlay = true;
        Tween tween;

        void Start()
        {
            if (tween == null) CreateTween();
        }

        public void CreateTween()
        {
            if (tween != null) tween.Kill(false);
            tween = new Tweener(this, duration, null, null).SetDelay(delay);
            tween.autoKill = false;
            if (!autoPlay) tween.playing = false;
        }

        public void DOPlayForward() { if (tween != null) tween.Play(); }

        public void DORestart(bool fromHere = false) { if (tween != null) tween.Restart(); }

        public void DOComplete() { if (tween != null) tween.Complete(); }
    }

    /// <summary>A path set up in the editor: its object moves through the waypoints when played.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public float delay;
        public PathType pathType;
        public PathMode pathMode = PathMode.Full3D;
        Tween tween;

        public void DOPlayForward()
        {
            if (tween == null)
            {
                tween = transform.DOPath(wps.ToArray(), duration, pathType, pathMode).SetDelay(delay);
                tween.autoKill = false;
            }
            tween.Play();
        }

        public void DOPause() { if (tween != null) tween.playing = false; }
    }
}
