using System;
using UnityEngine;

/// <summary>
/// A flowing light across a widget: the light (the first child) sweeps from the widget's left
/// edge to its right edge, then flowLightCallback is called.
/// </summary>
public class EffectFlowLight : MonoBehaviour
{
    /// <summary>
    /// Seconds a sweep takes.
    /// </summary>
    private const float DURATION = 1f;

    /// <summary>
    /// Called at the end of each sweep.
    /// </summary>
    public Action flowLightCallback;

    private float mTime;
    private bool mIsPlaying;

    /// <summary>
    /// Starts a sweep from the left edge; a sweep already going starts again.
    /// </summary>
    public void Play()
    {
        mTime = 0f;
        mIsPlaying = true;
        SetLight(0f);
    }

    void Update()
    {
        if (!mIsPlaying) return;

        mTime += Time.deltaTime;
        if (mTime < DURATION)
        {
            SetLight(mTime / DURATION);
            return;
        }

        SetLight(1f);
        mIsPlaying = false;
        if (flowLightCallback != null) flowLightCallback();
    }

    /// <summary>
    /// Puts the light at the fraction t of the way across the widget.
    /// </summary>
    private void SetLight(float t)
    {
        if (transform.childCount == 0) return;

        UIWidget widget = GetComponent<UIWidget>();
        float width = widget != null ? widget.width : 0f;
        Transform light = transform.GetChild(0);
        Vector3 pos = light.localPosition;
        pos.x = -width * 0.5f + width * t;
        light.localPosition = pos;
    }
}
