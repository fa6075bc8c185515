// Stand-in for DOTween Pro (DG.Tweening): the DOTweenPath component, a path set up in the inspector and played by DOPlay.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    // What the inspector holds: the waypoints (world positions), the duration and the path type, and the
    // onComplete event. The path is not played on its own: DOPlay starts it from where this object stands;
    // DOPlay while it is paused resumes it; DOKill stops it.
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public PathType pathType = PathType.Linear;
        public List<Vector3> wps = new List<Vector3>();
        public UnityEvent onComplete = new UnityEvent();

        private bool created;

        public void DOPlay()
        {
            bool found = false;
            foreach (Tween t in DOTweenComponent.Owned(this))
            {
                t.Play();
                found = true;
            }
            if (found || created) return;
            created = true;
            Tweener tween = transform.DOPath(wps.ToArray(), duration, pathType);
            tween.owner = this;
            tween.OnComplete(() => onComplete.Invoke());
        }

        public void DOKill()
        {
            foreach (Tween t in DOTweenComponent.Owned(this))
            {
                t.KillTween(false);
            }
        }
    }
}
