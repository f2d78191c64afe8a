/*
 * Keeps a ten-entry table of scores and names, highest first, and stores it as XML in a storage
 * container named MissileDefender. Load and Save touch files only when MineSlayer.Storage exists
 * and reports a connected device; otherwise Load returns the built-in defaults and Save does
 * nothing. PlaceHighScore inserts a score at its rank, and IsHighScore tells beforehand whether it
 * would be inserted.
 */
#region Using Statements
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
#endregion


namespace MissileDefender
{
    public class HighScoreList
    {
        /// <summary>
        /// The defaults, highest first, also seed any missing or empty file; Names must be at least
        /// as long as HighScores because both are shifted by the same index.
        /// </summary>
        public int[] HighScores = new int[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 };

        public string[] Names = new string[] { "Skelet0r", "Cornflake", "Psycho", "Ninjaz0r ", "Megatron",
                                        "Genocide", "Elusive", "Vortexx", "Bastion77", "Rand"};
        /// <summary>
        /// Loads the high score list from the storage device.
        /// </summary>
        public static HighScoreList Load(string filename)
        {
            HighScoreList highScores = new HighScoreList();

            bool connected = false;
            StorageContainer container = null;
            // If the device is absent or disconnected, connected stays false and the default list
            // is returned without any file access.
            if (MineSlayer.Storage != null)
            {
                connected = MineSlayer.Storage.IsConnected;
                if (connected)
                {
                    container = MineSlayer.Storage.OpenContainer("MissileDefender");
                    filename = Path.Combine(container.Path, filename);
                }
            }
            try
            {
                if (connected)
                {
                    // If the file doesn't exist, make a fake one...
                    if (!File.Exists(filename))
                    {
                        // Create the file.
                        FileStream fileStream = File.Create(filename);
                        // A missing file is first created holding the default table, so the read
                        // below finds valid XML.
                        HighScoreList temphighscorelist = new HighScoreList();
                        XmlSerializer fileSerializer = new XmlSerializer(typeof(HighScoreList));
                        fileSerializer.Serialize(fileStream, temphighscorelist);
                        fileStream.Close();
                    }

                    FileStream stream = File.OpenRead(filename);
                    // An empty file is rewritten the same way; FileMode.Create truncates it before
                    // the defaults are serialized.
                    if (stream.Length == 0)
                    {  //if high score container exists but files contain no data (i.e. the
                        // user started a new game without saving (and thus overwritting) the high score file)
                        stream.Close();
                        FileStream fileStream = File.Open(filename, FileMode.Create);
                        HighScoreList temphighscorelist = new HighScoreList();
                        XmlSerializer fileSerializer = new XmlSerializer(typeof(HighScoreList));
                        fileSerializer.Serialize(fileStream, temphighscorelist);
                        fileStream.Close();
                        stream = File.Open(filename, FileMode.Open);
                    }
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreList));
                    try
                    {
                        highScores = (HighScoreList)serializer.Deserialize(stream);
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
            }
            catch
            {
                // Any failure, including malformed XML, falls back to a fresh default list instead
                // of propagating.
                highScores = new HighScoreList();
            }
            finally
            {
                // The container is disposed on every path once it was opened, failures included.
                if (container != null)
                    container.Dispose();
            }

            return highScores;
        }


        /// <summary>
        /// Saves the high score list.
        /// </summary>
        public void Save(string filename)
        {
            bool connected = false;
            StorageContainer container = null;
            // Exceptions anywhere in the save are discarded, so the caller gets no signal when
            // nothing was written.
            try
            {
                if (MineSlayer.Storage != null)
                {
                    connected = MineSlayer.Storage.IsConnected;
                    if (connected)
                    {
                        container = MineSlayer.Storage.OpenContainer("MissileDefender");
                        filename = Path.Combine(container.Path, filename);
                    }
                }
                if (connected)
                {
                    // FileMode.Create replaces any existing file, so the whole table is rewritten
                    // on each save.
                    using (FileStream stream = File.Open(filename, FileMode.Create))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreList));

                        serializer.Serialize(stream, this);
                    }

                }

            }
            catch
            {
            }
            finally
            {
                if (container != null)
                    container.Dispose();
            }

        }

        public void PlaceHighScore(int score, string name)
        {
            bool slotFound = false;
            int scoreslot = 0;
            if (name == "" || name == null) name = "nameless";

            //Find out if score is 'in' high scores and what slot it would occupy
            for (int i = 0; i < HighScores.Length; i++)
            {
                // The slot is the first entry the score meets or beats, so a tie ranks above the
                // existing equal score. Example: with the defaults, 75 first beats 70 at index 3.
                if (score >= HighScores[i] && slotFound == false)
                {
                    scoreslot = i;
                    slotFound = true;
                }
            }
            //Put the score into the slot that was determined and move down the others (so as to fall off the end)
            if (slotFound == true)
            {
                // Moving from the end downwards copies each entry one place lower before it is
                // overwritten; the old last entry drops off. A score below every entry leaves the
                // table unchanged.
                for (int i = HighScores.Length - 1; i > scoreslot; i--)
                {
                    HighScores[i] = HighScores[i - 1];
                    Names[i] = Names[i - 1];
                }
                HighScores[scoreslot] = score;
                Names[scoreslot] = name;
            }
        }
        public bool IsHighScore(int score)
        {
            for (int i = 0; i < HighScores.Length; i++)
            {
                // Uses the same >= test as PlaceHighScore, so it returns true exactly when that
                // method would insert the score.
                if (score >= HighScores[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
