/*
 * Holds tween settings: duration, delay, target position, and a DOTween Ease stored as an int.
 */
using DG.Tweening;
using UnityEngine;

public class MotionArgs
{
    #region 属性变量 --------------------------------
    public float duration = 0;
    public float delay = 0;
    public Vector3 target = Vector3.zero;
    public int ease = (int)Ease.Linear;
    #endregion
}
