// Stand-in for the XNA Framework 3.1 content pipeline: blank art, and data read from
// <RootDirectory>/<asset>.xml in XNA's XML content form (<XnaContent><Asset Type="...">).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception inner) : base(message, inner) { }
    }

    public class ContentManager
    {
        IServiceProvider services;
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            services = serviceProvider;
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Reads &lt;RootDirectory&gt;/&lt;asset&gt;.xml, where XNA reads compiled .xnb files. As
        /// in XNA, a repeated name returns the cached object; here that happens after backslashes
        /// become slashes and doubled slashes collapse.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string asset = assetName.Replace('\\', '/');
            while (asset.Contains("//")) asset = asset.Replace("//", "/");
            object item;
            if (!loaded.TryGetValue(asset, out item))
                loaded[asset] = item = Read(typeof(T), asset);
            return (T)item;
        }

        /// <summary>
        /// Only forgets the cached items; XNA's Unload also disposes the assets it loaded.
        /// </summary>
        public void Unload()
        {
            loaded.Clear();
        }

        object Read(Type type, string asset)
        {
            GraphicsDevice device = ((IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            // Art and songs come back blank, and no file is read for them, whatever the asset
            // name.
            if (type == typeof(Texture2D)) return new Texture2D();
            if (type == typeof(Model)) return new Model(device);
            if (type == typeof(Effect)) return new Effect(device);
            if (type == typeof(SpriteFont)) return new SpriteFont();
            if (type == typeof(Song)) return new Song(asset);

            string file = Path.Combine(RootDirectory, asset + ".xml");
            XElement element;
            try
            {
                element = XDocument.Load(file).Root.Element("Asset");
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Error loading \"" + asset + "\". File not found.", e);
            }
            return type == typeof(Curve) ? ReadCurve(element) : ReadObject(type, element);
        }

        static Curve ReadCurve(XElement element)
        {
            Curve curve = new Curve();
            curve.PreLoop = Enum.Parse<CurveLoopType>(element.Element("PreLoop").Value);
            curve.PostLoop = Enum.Parse<CurveLoopType>(element.Element("PostLoop").Value);
            string[] v = element.Element("Keys").Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 4 < v.Length; i += 5)
                curve.Keys.Add(new CurveKey(Float(v[i]), Float(v[i + 1]), Float(v[i + 2]), Float(v[i + 3]), Enum.Parse<CurveContinuity>(v[i + 4])));
            return curve;
        }

        static object ReadObject(Type type, XElement element)
        {
            object item = Activator.CreateInstance(type);
            foreach (XElement child in element.Elements())
            {
                FieldInfo field = type.GetField(child.Name.LocalName);
                PropertyInfo property = type.GetProperty(child.Name.LocalName);
                Type valueType = field != null ? field.FieldType : property.PropertyType;
                object value = Parse(valueType, child.Value.Trim());
                if (field != null) field.SetValue(item, value);
                else property.SetValue(item, value);
            }
            return item;
        }

        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static object Parse(Type type, string text)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(TimeSpan)) return XmlConvert.ToTimeSpan(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            float[] v = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(Float).ToArray();
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
