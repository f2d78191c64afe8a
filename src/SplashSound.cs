/*
 * Static wrapper around an XACT audio engine, wave bank and sound bank. Initialize must run before
 * Play, Update or Shutdown. Update pumps the engine each frame. Play returns the cue so that Stop
 * can end it at once. Shutdown disposes in the reverse order of creation.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace MissileDefender 
{
    public static class SplashSound
    {
        static AudioEngine engine;
        static WaveBank wavebank; 
        static SoundBank soundbank;
        
       public static Cue Play(string name)
       {
          Cue sound = soundbank.GetCue(name);
          sound.Play();
          return sound;
       }

       public static void Stop(Cue cue)
       {
          cue.Stop(AudioStopOptions.Immediate);
       }

       public static void Initialize()
       {
          engine = new AudioEngine(@"Content\Audio\Audio.xgs");
          wavebank = new WaveBank(engine, @"Content\Audio\Wave Bank.xwb");
          soundbank = new SoundBank(engine, @"Content\Audio\Sound Bank.xsb");
       }

       public static void Update()
       {
          engine.Update();
       }

       public static void Shutdown()
       {
          soundbank.Dispose();
          wavebank.Dispose();
          engine.Dispose();
       }
    }
}
