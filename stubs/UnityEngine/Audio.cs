// Stand-in for the Unity engine: audio clips and sources, which keep time with the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;
        internal int samples, channels, frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        // The sample of one channel that sounds this many seconds after the clip's start, and zero past its end.
        internal float Sample(float seconds, int offset, int channel)
        {
            int index = (int)(seconds * frequency) + offset;
            return index < samples ? data[index * channels + channel] : 0;
        }

        internal bool EndedAfter(float seconds) => seconds * frequency >= samples;
    }

    public class AudioSource : Behaviour
    {
        float level = 1;
        float startedAt;
        readonly List<(AudioClip clip, float startedAt)> oneShots = new List<(AudioClip, float)>();

        public AudioClip clip { get; set; }
        public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            startedAt = Engine.time;
            isPlaying = clip != null;
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add((clip, Engine.time));

        // The samples now sounding: the clip at its play position times volume, plus the one-shots.
        public void GetOutputData(float[] samples, int channel)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                float sum = isPlaying && clip != null ? clip.Sample(Engine.time - startedAt, i, channel) : 0;
                foreach ((AudioClip shot, float shotStart) in oneShots) { sum += shot.Sample(Engine.time - shotStart, i, channel); }
                samples[i] = sum * volume;
            }
        }

        internal void Advance()
        {
            if (isPlaying && (clip == null || clip.EndedAfter(Engine.time - startedAt))) { isPlaying = false; }
            oneShots.RemoveAll(shot => shot.clip.EndedAfter(Engine.time - shot.startedAt));
        }
    }
}
