namespace Framework
{
    /// <summary>
    /// 界面文本
    /// The code passes its (Chinese) source text as the key. There is one language here, so the
    /// text is its own translation.
    /// </summary>
    public static class UITextUtils
    {
        public static string Get(string key)
        {
            return key;
        }
    }
}
