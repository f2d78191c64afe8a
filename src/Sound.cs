using Microsoft.Xna.Framework.Audio;

namespace MissileDefender
{
    /// <summary>
    ///	This class interacts with the resulting XACT content to play and control sound cues.
    /// </summary>
    public static class Sound
    {
        private static AudioEngine engine;
        private static WaveBank wavebank;
        private static SoundBank soundbank;

        /// <summary>
        /// Gets the requested cue from the XACT content and plays it.
        /// </summary>
        public static Cue Play(string name)
        {
            // Returning the cue lets the caller stop it later or check Playing.
            Cue t = soundbank.GetCue(name);
            t.Play();
            return t;
        }
          

        /// <summary>
        /// Gets the requested cue from the XACT content without playing it.
        /// </summary>
        public static Cue Set(string name)
        {
            Cue t = soundbank.GetCue(name);
            return t;
        }

        /// <summary>
        /// Stop the request Cue
        /// </summary>
        public static void Stop(Cue cue)
        {
            // Immediate cuts the sound at once instead of letting it finish as authored.
            cue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Test if the request cue is playing
        /// </summary>
        public static bool Playing(Cue cue)
        {
            return cue.IsPlaying;
        }
        
        /// <summary>
        /// Loads content from the XACT project.
        /// </summary>
        public static void Initialize()
        {
            // Play, Set, Update and Shutdown all fail until this runs, because the fields stay
            // null. Both banks are built on the engine, so the engine comes first.
            engine = new AudioEngine("Content\\Sound Effects\\sounds.xgs");
            wavebank = new WaveBank(engine, "Content\\Sound Effects\\Wave Bank.xwb");
            soundbank = new SoundBank(engine, "Content\\Sound Effects\\Sound Bank.xsb");
            
        }

        /// <summary>
        /// Call this once per frame so XACT keeps processing cues.
        /// </summary>
        public static void Update()
        {
            engine.Update();
        }

        /// <summary>
        /// Clean up XACT from this app.
        /// </summary>
        public static void Shutdown()
        {
            // The banks are released before the engine they were created with.
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }
     }
}
