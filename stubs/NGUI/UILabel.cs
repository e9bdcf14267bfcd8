// Stand-in for NGUI's UILabel and NGUIText (NGUI, not available here): a label keeps its text and
// style with nothing drawn. Its printed size is a plain estimate: every character is fontSize
// wide and every line fontSize high; BBCode tags ([url=..], [b], [ff0000], [-] ...) print nothing.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    // NGUI's values: scripts pass an alignment as its int value.
    public enum Alignment { Center = 2, Right = 3 }
}

public class UILabel : UIWidget
{
    // The order is NGUI's: scripts pass an overflow method as its int value.
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    static readonly Regex Tags = new Regex(@"\[(url=[^\]]*|/url|/?[bius]|/?sub|/?sup|/?c|-|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})\]");

    string mText = "";
    int mFontSize = 16;
    Overflow mOverflow = Overflow.ShrinkContent;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; Fit(); }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Math.Max(1, value); Fit(); }
    }

    /// <summary>ResizeFreely sizes the label to its text, ResizeHeight only its height.</summary>
    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; Fit(); }
    }

    public FontStyle fontStyle { get; set; }
    public NGUIText.Alignment alignment { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Color gradientTop { get; set; } = Color.white;
    public Color gradientBottom { get; set; } = Color.white;

    /// <summary>
    /// Size of the printed text: lines wrap at the label's width (except ResizeFreely),
    /// ShrinkContent lowers the font size until the lines fit the height, ClampContent drops the
    /// lines below it.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            string printed = Strip(mText, null);
            if (printed.Length == 0) return Vector2.zero;
            int fs = mFontSize;
            List<int[]> lines = Layout(printed, PerLine(fs));
            if (mOverflow == Overflow.ShrinkContent)
            {
                while (fs > 1 && lines.Count * fs > height)
                {
                    fs--;
                    lines = Layout(printed, PerLine(fs));
                }
            }
            if (mOverflow == Overflow.ClampContent && lines.Count * fs > height)
                lines = lines.GetRange(0, Math.Max(0, height / fs));
            int longest = 0;
            foreach (int[] line in lines) longest = Math.Max(longest, line[1]);
            return new Vector2(longest * fs, lines.Count * fs);
        }
    }

    /// <summary>
    /// Breaks text into lines of the label's width and keeps the lines that fit in height; false
    /// if some text did not fit. final holds the kept lines joined by line breaks.
    /// </summary>
    public bool Wrap(string text, out string final, int height)
    {
        text = text ?? "";
        List<int[]> lines = Layout(text, Math.Max(1, width / mFontSize));
        int fit = Math.Min(lines.Count, Math.Max(0, height / mFontSize));
        var sb = new StringBuilder();
        for (int i = 0; i < fit; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(text, lines[i][0], lines[i][1]);
        }
        final = sb.ToString();
        return fit == lines.Count;
    }

    /// <summary>
    /// The url of the [url=...] link printed under a world position, or null. The text starts at
    /// the top of the label, placed across by its alignment.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        var links = new List<KeyValuePair<int[], string>>();
        string printed = Strip(mText, links);
        if (links.Count == 0) return null;

        Vector3 local = transform.InverseTransformPoint(worldPos);
        int fs = mFontSize;
        List<int[]> lines = Layout(printed, PerLine(fs));
        int row = (int)Math.Floor((height * 0.5f - local.y) / fs);
        if (row < 0 || row >= lines.Count) return null;

        int[] line = lines[row];
        float x0 = -width * 0.5f;
        if (alignment == NGUIText.Alignment.Center) x0 += (width - line[1] * fs) * 0.5f;
        else if (alignment == NGUIText.Alignment.Right) x0 += width - line[1] * fs;
        int col = (int)Math.Floor((local.x - x0) / fs);
        if (col < 0 || col >= line[1]) return null;

        int index = line[0] + col;
        foreach (var link in links)
            if (index >= link.Key[0] && index < link.Key[1]) return link.Value;
        return null;
    }

    public override void MakePixelPerfect()
    {
        Fit();
    }

    void Fit()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        Vector2 size = printedSize;
        if (mOverflow == Overflow.ResizeFreely) width = Math.Max(1, (int)size.x);
        height = Math.Max(1, (int)size.y);
    }

    int PerLine(int fs)
    {
        return mOverflow == Overflow.ResizeFreely ? 0 : Math.Max(1, width / fs);
    }

    // The text without its tags; links gets each [url=...] range in the printed text.
    static string Strip(string text, List<KeyValuePair<int[], string>> links)
    {
        var sb = new StringBuilder();
        int last = 0, linkStart = -1;
        string url = null;
        foreach (Match m in Tags.Matches(text))
        {
            sb.Append(text, last, m.Index - last);
            last = m.Index + m.Length;
            string tag = m.Groups[1].Value;
            if (tag.StartsWith("url=")) { url = tag.Substring(4); linkStart = sb.Length; }
            else if (tag == "/url" && url != null)
            {
                if (links != null) links.Add(new KeyValuePair<int[], string>(new[] { linkStart, sb.Length }, url));
                url = null;
            }
        }
        sb.Append(text, last, text.Length - last);
        return sb.ToString();
    }

    // Lines as {start, length} in s: a line ends at '\n' or after perLine characters (0: never).
    static List<int[]> Layout(string s, int perLine)
    {
        var lines = new List<int[]>();
        int start = 0;
        while (true)
        {
            int nl = s.IndexOf('\n', start);
            int len = (nl < 0 ? s.Length : nl) - start;
            while (perLine > 0 && len > perLine)
            {
                lines.Add(new[] { start, perLine });
                start += perLine;
                len -= perLine;
            }
            lines.Add(new[] { start, len });
            if (nl < 0) return lines;
            start = nl + 1;
        }
    }
}
