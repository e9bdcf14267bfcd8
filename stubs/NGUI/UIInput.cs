// Stand-in for NGUI's UIInput (NGUI, not available here): an input field's value, filtered by
// its validation and cut at characterLimit; onChange runs when the value changes, onSubmit when the
// field is submitted (NGUIHost.Submit). The label among its children shows the value, masked for
// passwords, or the default text when empty.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // NGUI's values: scripts pass these as ints.
    public enum InputType { Password = 2 }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }

    public int characterLimit;
    public InputType inputType;
    public Validation validation;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = Validate(value ?? "");
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) return;
            mValue = v;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The Enter key on the field: runs onSubmit.</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }

    public void UpdateLabel()
    {
        UILabel label = GetComponentInChildren<UILabel>();
        if (label == null) return;
        if (mValue.Length == 0) label.text = mDefaultText;
        else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
    }

    string Validate(string text)
    {
        if (validation == Validation.None) return text;
        var sb = new StringBuilder();
        bool wordStart = true;
        foreach (char c in text)
        {
            switch (validation)
            {
                case Validation.Integer:
                    if (char.IsDigit(c) || (c == '-' && sb.Length == 0)) sb.Append(c);
                    break;
                case Validation.Float:
                    if (char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0)) sb.Append(c);
                    break;
                case Validation.Alphanumeric:
                    if (char.IsLetterOrDigit(c)) sb.Append(c);
                    break;
                case Validation.Username:
                    if (char.IsLetterOrDigit(c)) sb.Append(char.ToLowerInvariant(c));
                    break;
                case Validation.Name:
                    // Letters, spaces and apostrophes; each word starts with a capital.
                    if (char.IsLetter(c)) { sb.Append(wordStart ? char.ToUpperInvariant(c) : char.ToLowerInvariant(c)); wordStart = false; }
                    else if (c == ' ' || c == '\'') { sb.Append(c); wordStart = c == ' '; }
                    break;
                case Validation.Filename:
                    if (System.Array.IndexOf(Path.GetInvalidFileNameChars(), c) < 0) sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
}
