// Stand-in for the XNA Framework 3.1 audio: XACT engine, banks and cues, and the media player. No
// sound is made and no file is read; a cue plays until it is stopped, and a song that starts is
// written to the screen log as "music <asset>".
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { }
        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine engine, string waveBankFile) { }
        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine engine, string soundBankFile) { }
        public Cue GetCue(string name) { return new Cue(); }
        public void Dispose() { }
    }

    public class Cue
    {
        internal Cue() { }
        public bool IsPlaying { get; private set; }
        public void Play() { IsPlaying = true; }
        public void Stop(AudioStopOptions options) { IsPlaying = false; }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        internal Song(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public static class MediaPlayer
    {
        public static float Volume { get; set; }
        public static bool IsRepeating { get; set; }
        public static void Play(Song song)
        {
            ScriptHost.Log("music " + song.Name);
        }

        public static void Stop() { }
    }
}
