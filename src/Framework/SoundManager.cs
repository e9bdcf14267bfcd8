using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 声音管理器
    /// Clips are engine content found through ResManager by name. There is no audio device here,
    /// so playing a clip is logged rather than heard.
    /// </summary>
    public class SoundManager : Manager
    {
        /// <summary>
        /// 播放音效
        /// </summary>
        public void PlayEffect(string name)
        {
            Play(name, 1f);
        }

        /// <summary>
        /// 播放声音 at a volume from 0 to 1
        /// </summary>
        internal void Play(string name, float volume)
        {
            Object clip = resMgr.LoadObject<Object>(name);
            if (clip == null)
            {
                Extension.XDebug.Log("Sound not found:" + name);
                return;
            }
            Extension.XDebug.Log(string.Format("Play sound:{0} volume:{1}", name, volume));
        }
    }
}
