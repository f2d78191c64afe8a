/*
 * Loads songs through the shared content manager under short names and plays one at a time on the
 * media player, whose volume and repeat flag are global.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace MissileDefender
{
    /// <summary>
    /// Plays the game's music tracks by name through the media player.
    /// </summary>
    class AudioManager
    {
        Dictionary<string, Song> songs = new Dictionary<string, Song>();

        public AudioManager(Game game)
        {
        }

        public float MusicVolume
        {
            get { return MediaPlayer.Volume; }
            set { MediaPlayer.Volume = value; }
        }

        public void LoadSong(string name, string asset)
        {
            // Assigning by index replaces a song already stored under that name.
            songs[name] = MineSlayer.ContentManager.Load<Song>(asset);
        }

        public void PlaySong(string name, bool repeat)
        {
            MediaPlayer.IsRepeating = repeat;
            // A name that was never loaded makes the dictionary lookup throw.
            MediaPlayer.Play(songs[name]);
        }

        public void StopSong()
        {
            MediaPlayer.Stop();
        }
    }
}
