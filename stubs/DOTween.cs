// Stand-in for DOTween (DG.Tweening): the rotation tween the pipes use, applied at once.
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public static class ShortcutExtensions
    {
        /// <summary>Fast sets the end angles; LocalAxisAdd adds them to the local angles.</summary>
        public static void DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
            {
                target.eulerAngles = endValue;
            }
            else
            {
                Vector3 angles = target.localEulerAngles;
                target.localEulerAngles = new Vector3(angles.x + endValue.x, angles.y + endValue.y, angles.z + endValue.z);
            }
        }
    }
}
