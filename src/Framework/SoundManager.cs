using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 声音管理器
    /// Clips are engine content found through ResManager by name, played by an AudioSource on the
    /// manager's object.
    /// </summary>
    public class SoundManager : Manager
    {
        private AudioSource _source;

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
            AudioClip clip = resMgr.LoadObject<AudioClip>(name);
            if (clip == null)
            {
                Extension.XDebug.Log("Sound not found:" + name);
                return;
            }
            if (_source == null)
            {
                _source = gameObject.AddComponent<AudioSource>();
            }
            _source.PlayOneShot(clip, volume);
        }
    }
}
