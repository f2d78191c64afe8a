using Microsoft.Xna.Framework.Audio;


namespace MissileDefender
{
    /// <summary>
    /// Helper for playing sound effects and background music.
    /// </summary>
    public static class Sound2
    {
        #region Fields

        // Audio data.
        static AudioEngine engine;
        static WaveBank wavebank;
        static SoundBank soundbank;

        #endregion

        #region Public Methods

        /// <summary>
        /// Play the specified sound out of the sound bank.
        /// </summary>
        public static Cue Play(string name)
        {

            // A new cue is created per call and returned so the caller can stop it later.
            Cue cue = soundbank.GetCue(name);
            cue.Play();
            return cue;
        }
        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }
        /// <summary>
        /// Initialize the sound system.
        /// </summary>
        public static void Initialize()
        {
            // The wave and sound banks depend on the engine, so it is created first and disposed
            // last.
            engine = new AudioEngine(@"Content\Sounds\SoundBank.xgs");
            wavebank = new WaveBank(engine, @"Content\Sounds\Wave Bank.xwb");
            soundbank = new SoundBank(engine, @"Content\Sounds\Sound Bank.xsb");
        }

        /// <summary>
        /// Update the game audio. This should be called once per frame.
        /// </summary>
        public static void Update()
        {
            engine.Update();
        }

        /// <summary>
        /// Release the sound engine resources.
        /// </summary>
        public static void Shutdown()
        {
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }

        #endregion

    }
}
