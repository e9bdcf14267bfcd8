using System;
using UnityEngine;
using LuaInterface;

/// <summary>
/// A chip slider: maps the NGUI slider on this object (or below it) onto [min, max], shows the
/// value in lbValue and as many of transChips as the slider's share of the range, and at the top
/// of the range shows goMax and plays its frame animation (frames named frameName) once per visit.
/// Each change is reported to the Lua function given to SetRange.
/// </summary>
public class UISliderRange : MonoBehaviour
{
    public UILabel lbValue;
    public GameObject goMax;
    public Transform[] transChips;
    public string frameName;
    // True while the max animation is shown; cleared when the value leaves the top.
    public bool bPlayingMaxAnima;

    private UISlider slider;
    private LuaFunction luaFun;
    private long minValue;
    private long maxValue;
    private long curValue;
    // The slider position that stands for curValue (see UISliderValue).
    private float curPosition = -1f;
    private bool changeHandled;

    private UISlider Slider
    {
        get
        {
            if (slider == null)
            {
                slider = GetComponentInChildren<UISlider>();
                if (slider != null)
                {
                    EventDelegate.Add(slider.onChange, OnValueChanged);
                }
            }
            return slider;
        }
    }

    private void Awake()
    {
        UISlider s = Slider;
    }

    /// <summary>
    /// value is clamped into [min, max]; fun replaces the previous function.
    /// </summary>
    public void SetRange(long min, long max, long value, LuaFunction fun)
    {
        if (luaFun != null && luaFun != fun)
        {
            luaFun.Dispose();
        }
        luaFun = fun;
        minValue = min;
        maxValue = Math.Max(min, max);
        curValue = Math.Min(Math.Max(value, minValue), maxValue);
        curPosition = maxValue > minValue ? (float)((double)(curValue - minValue) / (maxValue - minValue)) : 0f;

        // Moving the slider raises its onChange; when it already stands there nothing is raised,
        // so the change is handled here.
        changeHandled = false;
        Slider.value = curPosition;
        if (!changeHandled)
        {
            OnValueChanged();
        }
    }

    public long GetValue()
    {
        return curValue;
    }

    public void OnValueChanged()
    {
        changeHandled = true;
        float position = Slider.value;
        if (position != curPosition)
        {
            double p = Math.Min(Math.Max((double)position, 0.0), 1.0);
            curValue = minValue + (long)Math.Round((maxValue - minValue) * p);
            curPosition = position;
        }

        if (lbValue != null)
        {
            lbValue.text = curValue.ToString();
        }

        if (transChips != null)
        {
            // E.g. 5 chips at 30% of the range show the first 2; any value above min shows one.
            double share = maxValue > minValue ? (double)(curValue - minValue) / (maxValue - minValue) : 0.0;
            int shown = (int)Math.Ceiling(share * transChips.Length);
            for (int i = 0; i < transChips.Length; i++)
            {
                if (transChips[i] != null)
                {
                    transChips[i].gameObject.SetActive(i < shown);
                }
            }
        }

        UpdateMax(maxValue > minValue && curValue >= maxValue);

        if (luaFun != null)
        {
            luaFun.Call(curValue);
        }
    }

    private void UpdateMax(bool isMax)
    {
        if (goMax == null)
        {
            return;
        }

        goMax.SetActive(isMax);
        if (!isMax)
        {
            bPlayingMaxAnima = false;
            return;
        }
        if (bPlayingMaxAnima)
        {
            return;
        }

        bPlayingMaxAnima = true;
        UISpriteAnimation anima = goMax.GetComponentInChildren<UISpriteAnimation>();
        if (anima != null)
        {
            if (!string.IsNullOrEmpty(frameName))
            {
                anima.namePrefix = frameName;
            }
            anima.ResetToBeginning();
            anima.Play();
        }
    }
}
