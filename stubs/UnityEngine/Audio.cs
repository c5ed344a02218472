// Stand-in for the Unity engine (UnityEngine): AudioSource, which "plays" by printing the clip and the volume it plays at.
using System;
using System.Globalization;

namespace UnityEngine
{
    // Prints "[Audio] play <clip> volume <v>" and "[Audio] stop <clip>". A volume change while playing prints
    // "[Audio] <clip> volume <v>" once the volume has held for a frame, so a fade prints only the volume it ends at.
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float shown, last;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            shown = last = volume;
            Console.WriteLine("[Audio] play " + clip.name + " volume " + V(volume));
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[Audio] stop " + clip.name);
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Console.WriteLine("[Audio] play " + clip.name + " volume " + V(volume * volumeScale));

        internal override void DoUpdate()
        {
            if (isPlaying && volume == last && volume != shown) Console.WriteLine("[Audio] " + clip.name + " volume " + V(shown = volume));
            last = volume;
        }

        static string V(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
