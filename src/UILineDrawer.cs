using UnityEngine;

/// <summary>
/// Draws a line through given points on the object's LineRenderer, growing from the first point
/// to the last over a given time. Only the renderer's points and colour are set up.
/// </summary>
public class UILineDrawer : MonoBehaviour
{
    private LineRenderer mLine;
    private Vector3[] mVertexs;
    private float mDuration;
    private float mTime;

    /// <summary>
    /// Draws the line through vertexs on go over duration seconds (at once for 0) in color.
    /// matType picks the line's material, 0 being the default one; no materials are drawn here,
    /// so it is not used.
    /// </summary>
    public static void Draw(GameObject go, Vector3[] vertexs, float duration, Color color, int matType)
    {
        UILineDrawer drawer = go.GetComponent<UILineDrawer>();
        if (drawer == null) drawer = go.AddComponent<UILineDrawer>();

        drawer.mLine = go.GetComponent<LineRenderer>();
        if (drawer.mLine == null) drawer.mLine = go.AddComponent<LineRenderer>();
        drawer.mLine.startColor = color;
        drawer.mLine.endColor = color;
        drawer.mVertexs = vertexs;
        drawer.mDuration = duration;
        drawer.mTime = 0f;
        drawer.SetProgress(duration > 0f ? 0f : 1f);
    }

    void Update()
    {
        if (mVertexs == null || mTime >= mDuration) return;

        mTime += Time.deltaTime;
        SetProgress(mTime >= mDuration ? 1f : mTime / mDuration);
    }

    /// <summary>
    /// Sets the renderer's points to the part of the line that the fraction t of its length
    /// covers, ending at a point between two vertexes.
    /// </summary>
    private void SetProgress(float t)
    {
        int count = mVertexs.Length;
        if (count < 2 || t >= 1f)
        {
            mLine.positionCount = count;
            for (int i = 0; i < count; i++) mLine.SetPosition(i, mVertexs[i]);
            return;
        }

        float total = 0f;
        for (int i = 1; i < count; i++) total += (mVertexs[i] - mVertexs[i - 1]).magnitude;

        float left = total * t;
        int drawn = 1;
        Vector3 end = mVertexs[0];
        for (int i = 1; i < count; i++)
        {
            float length = (mVertexs[i] - mVertexs[i - 1]).magnitude;
            drawn = i + 1;
            if (left <= length)
            {
                end = length > 0f ? mVertexs[i - 1] + (mVertexs[i] - mVertexs[i - 1]) * (left / length) : mVertexs[i];
                break;
            }
            left -= length;
            end = mVertexs[i];
        }

        mLine.positionCount = drawn;
        for (int i = 0; i < drawn - 1; i++) mLine.SetPosition(i, mVertexs[i]);
        mLine.SetPosition(drawn - 1, end);
    }
}
