using System;
using UnityEngine;
using LuaInterface;

/// <summary>
/// Maps the NGUI slider on this object (or below it) onto a whole-number range, e.g. an amount of
/// chips. Every change, by drag or by SetValue, updates the value label, shows goMax at the top of
/// the range (goValue otherwise) and reports the value to the Lua function.
/// </summary>
public class UISliderValue : MonoBehaviour
{
    public UILabel lbValue;
    public GameObject goValue;
    public GameObject goMax;

    private UISlider slider;
    private LuaFunction luaFun;
    private long minValue;
    private long maxValue;
    private long curValue;
    // With reverse the slider's start stands for the top of the range.
    private bool isReverse;
    // The slider position that stands for curValue. While the slider stays there curValue is kept
    // as it is, since a float position can't hold every 64-bit value.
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

    public void SetLuaFunCall(LuaFunction f)
    {
        if (luaFun != null && luaFun != f)
        {
            luaFun.Dispose();
        }
        luaFun = f;
    }

    public void ClearLuaFun()
    {
        if (luaFun != null)
        {
            luaFun.Dispose();
            luaFun = null;
        }
    }

    /// <summary>
    /// A non-zero reverse turns the slider round. value is clamped into [min, max].
    /// </summary>
    public void SetRange(long min, long max, long value, int reverse)
    {
        minValue = min;
        maxValue = Math.Max(min, max);
        isReverse = reverse != 0;
        SetValue(value);
    }

    public void SetValue(long value)
    {
        curValue = Math.Min(Math.Max(value, minValue), maxValue);
        curPosition = ToPosition(curValue);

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
            curValue = ToValue(position);
            curPosition = position;
        }

        bool isMax = curValue >= maxValue;
        if (lbValue != null)
        {
            lbValue.text = curValue.ToString();
        }
        if (goValue != null)
        {
            goValue.SetActive(!isMax);
        }
        if (goMax != null)
        {
            goMax.SetActive(isMax);
        }

        if (luaFun != null)
        {
            luaFun.Call(curValue);
        }
    }

    private float ToPosition(long value)
    {
        float position = maxValue > minValue ? (float)((double)(value - minValue) / (maxValue - minValue)) : 0f;
        return isReverse ? 1f - position : position;
    }

    private long ToValue(float position)
    {
        double p = Math.Min(Math.Max(isReverse ? 1.0 - position : position, 0.0), 1.0);
        return minValue + (long)Math.Round((maxValue - minValue) * p);
    }
}
