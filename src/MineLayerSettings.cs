/*
 * Holds the settings of one mine layer as public fields with defaults, which Load fills from an
 * XML file through XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// How a mine layer drops its mines; read from XML, where a missing field keeps the default.
    /// </summary>
    public class MineLayerSettings
    {
        public string Name = "SlowOneDown";
        public int interval = 3000;
        public int subInterval = 250;
        public int minesPerSub = 1;
        public float ySpeed = 3f;
        public float minXSpeed = 0f;
        public float maxXSpeed = 0f;
        public float subMinXSpeed = 0f;
        public float subMaxXSpeed = 0f;
        public float xOffset = 0f;
        public float subXOffset = 0f;
        public Vector3 scale = Vector3.One;

        public static MineLayerSettings Load(string filename)
        {
            // Errors from opening or parsing the file are not caught here and reach the caller;
            // the using block closes the stream either way.
            using (Stream s = File.OpenRead(filename))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MineLayerSettings));
                return (MineLayerSettings)serializer.Deserialize(s);
            }
        }
    }
}
