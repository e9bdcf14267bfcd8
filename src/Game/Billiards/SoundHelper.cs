using Framework;

namespace Game.Billiards
{
    /// <summary>
    /// 游戏音效
    /// Plays the table's sounds through the SoundManager; nothing plays before the app started.
    /// </summary>
    public static class SoundHelper
    {
        /// <summary>
        /// 播放音效 at a volume from 0 to 1
        /// </summary>
        public static void PlaySound(string name, float volume)
        {
            SoundManager mgr = global::Extension.XUtils.GetSoundManager();
            if (mgr != null)
            {
                mgr.Play(name, volume);
            }
        }

        /// <summary>
        /// 报球号: announces a pocketed ball's number
        /// </summary>
        public static void PlayNumber(int number)
        {
            PlaySound(string.Format("ball_{0}_snd", number), 1f);
        }
    }
}
