// Stand-in for UnityEngine's AudioClip and AudioSource (Unity engine, not available here): there is no audio
// device. A clip is engine content the host registers; a source prints what it is asked to play.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("AudioSource " + name + ".PlayOneShot(" + clip.name + ", " + volumeScale + ")");
        }
    }
}
