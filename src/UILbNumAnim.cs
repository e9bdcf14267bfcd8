using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Counts the label's number from nowNumber to targetNumber over duration seconds. Writing
/// targetNumber (or nowNumber) starts a count; nowNumber follows the count and the label shows it,
/// in whole numbers when the target is whole.
/// </summary>
public class UILbNumAnim : MonoBehaviour
{
    public double nowNumber;
    public double targetNumber;
    public float duration;

    private UILabel mLabel;
    private double mFrom;
    private double mTo;
    /// <summary>
    /// The nowNumber last written here, to tell a value written from outside.
    /// </summary>
    private double mShown;
    private float mTime;

    void Awake()
    {
        mLabel = GetComponent<UILabel>();
        mTo = targetNumber;
        mShown = nowNumber;
    }

    /// <summary>
    /// Stops any count and shows 0, ready to count from there.
    /// </summary>
    public void Reset()
    {
        nowNumber = 0;
        targetNumber = 0;
        mFrom = 0;
        mTo = 0;
        mShown = 0;
        Show(0);
    }

    void Update()
    {
        // A new target, or a new start written from outside, begins a count from nowNumber.
        if (targetNumber != mTo || nowNumber != mShown)
        {
            mFrom = nowNumber;
            mTo = targetNumber;
            mTime = 0f;
        }
        if (nowNumber == mTo && mShown == mTo) return;

        mTime += Time.deltaTime;
        double value = mTime >= duration ? mTo : mFrom + (mTo - mFrom) * (mTime / duration);
        nowNumber = value;
        mShown = value;
        Show(value);
    }

    private void Show(double value)
    {
        if (mLabel == null) return;

        if (Math.Floor(mTo) == mTo)
        {
            mLabel.text = Math.Round(value).ToString("0", CultureInfo.InvariantCulture);
        }
        else
        {
            mLabel.text = value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
