#region Using Statements
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.IO;
#endregion

namespace MissileDefender
{
    /// <summary>
    /// this class encapsulates the enemy types
    /// </summary>
	public class enemySettings
	{
        /// <summary>
        /// Enemy type settings are read from XML; a field missing from the file keeps the default
        /// given here.
        /// </summary>
        public string Name = "default"; //usually same as filename
        public float size = .006f;
        /// <summary>
        /// This names a mine layer factory entry, so it must match a name the factory knows.
        /// </summary>
        public string mineLayerType = "SlowOneDown";//minelayerfactory name
        public int shieldStrength = 20;
        public Vector4 engineColor = Vector4.One;
        public Vector4 mineColor = Vector4.One;
        public Vector4 shieldColor = Vector4.One;
        public Vector3 modelColor = Vector3.One;
        public int scorePoints = 1;

        public EnemyType EnemyType;
        public EnemyMotionType MotionType;
        public int initialTarget = 0;

        public EnemyModelType Model;

        //constructor
        public enemySettings()
        {
        }
        //loading
        public static enemySettings Load(string filename)
        {
            // A file that is missing or badly formed throws; the stream is closed either way.
            using (Stream s = File.OpenRead(filename))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(enemySettings));
                return (enemySettings)serializer.Deserialize(s);
            }
        }
    }
}
