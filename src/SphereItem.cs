/*
 * Base for items drawn as a coloured unit sphere built from raw vertex buffers instead of a model.
 * It holds shared motion and render state (position, scale, velocity, acceleration, rotation,
 * colour, play flag) behind plain properties, and three builders fill the band and end-cap buffers
 * at different levels of detail. Vertices use x = sin(lon)·cos(lat), y = cos(lon)·cos(lat), z =
 * sin(lat), so the poles lie on the Z axis. The builders copy the current colour into every
 * vertex, so Color must be set before a builder is called, and changing it later does not alter
 * existing buffers.
 */
using System;

namespace MissileDefender
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class SphereItem
    {
        /// <summary>
        /// Graphics device on which the sphere vertex buffers are created.
        /// </summary>
        protected GraphicsDevice graphics;

        protected Effect effect;

        protected TimeSpan gameTime;

        protected Vector3 position;
        protected Vector3 scale;
        protected Vector3 velocity;
        protected Vector3 acceleration;
        protected Vector3 rotation;
        /// <summary>
        /// Colour written into every vertex when a sphere is built.
        /// </summary>
        protected Color col;

        protected VertexDeclaration declaration;

        protected bool inPlay;

        /// <summary>
        /// Band vertices between the end caps, as lower/upper pairs at each longitude.
        /// </summary>
        protected VertexBuffer sphereMid;
        /// <summary>
        /// Top cap: the +Z pole vertex followed by a ring at latitude 80.
        /// </summary>
        protected VertexBuffer sphereTop;
        /// <summary>
        /// Bottom cap at the −Z pole with a ring at latitude −80; only CreateSphere and
        /// CreateGoodSphere fill it.
        /// </summary>
        protected VertexBuffer sphereBot;

        public Vector3 Position
        {
            set
            {
                position = value;
            }
            get
            {
                return position;
            }
        }

        public Color Color
        {
            set
            {
                col = value;
            }
            get
            {
                return col;
            }
        }

        public Vector3 Velocity
        {
            set
            {
                velocity = value;
            }
            get
            {
                return velocity;
            }
        }

        public Vector3 Acceleration
        {
            set
            {
                acceleration = value;
            }
            get
            {
                return acceleration;
            }
        }

        public bool InPlay
        {
            set
            {
                inPlay = value;
            }
            get
            {
                return inPlay;
            }
        }

        public Vector3 Scale
        {
            set
            {
                scale = value;
            }
            get
            {
                return scale;
            }
        }

        /// <summary>
        /// Sets up a moving item with a given scale, position and velocity; acceleration starts at
        /// (0, -0.05, 0) and rotation at zero.
        /// </summary>
        public SphereItem(Game game, Vector3 s, Vector3 pos, Vector3 vel)
        {
            scale = s;

            // The local named graphics hides the field, so the device is stored through
            // this.graphics.
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            this.graphics = graphics.GraphicsDevice;

            rotation = new Vector3(0, 0, 0);

            position = pos;

            velocity = vel;

            acceleration = Vector3.Down / 20;

            inPlay = true;
        }

        /// <summary>
        /// Position and scale keep their zero defaults until set through the properties; velocity
        /// starts at zero.
        /// </summary>
        public SphereItem(Game game)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            this.graphics = graphics.GraphicsDevice;

            velocity = Vector3.Zero;

            acceleration = Vector3.Down / 20;

            rotation = new Vector3(0, 0, 0);

            inPlay = true;
        }

        /// <summary>
        /// Builds the upper part only: 4 lower latitudes (0, 20, 40, 60) × 7 longitudes (−180 to
        /// 180 in steps of 60) × 2 = 56 band vertices, plus an 8-vertex top cap; sphereBot is left
        /// as it was.
        /// </summary>
        public void CreateHalfSphere()
        {
            float step = MathHelper.Pi / 180;

            int i = 0;

            VertexPositionColor[] vertices = new VertexPositionColor[56];

            for (int lat = 0; lat <= 60; lat += 20)
                for (int lon = -180; lon <= 180; lon += 60)
                {
                    float radLon = (float)lon * step;
                    float radLat = (float)lat * step;
                    // Here the upper vertex lies 60 degrees above the lower one, so the band tops
                    // sit at 60, 80, 100 and 120 degrees; past 90 the cosine turns negative and
                    // the points lie on the far side of the pole.
                    float radLat2 = (float)(lat + 60) * step;

                    // Each longitude adds a lower then an upper vertex, so the buffer zig-zags
                    // between the two edges of a band; −180 and 180 give the same point, closing
                    // the ring.
                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Sin(radLat));
                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Sin(radLat2));
                }

            i = 0;

            // Colour is set in a second pass because the loop above writes positions only.
            for (; i < 56; i++)
                vertices[i].Color = col;

            // The buffer is sized as vertex size times vertex count, matching the array passed to
            // SetData.
            sphereMid = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 56, BufferUsage.WriteOnly);
            sphereMid.SetData(vertices);


            vertices = new VertexPositionColor[8];

            i = 0;


            vertices[i].Color = col;
            // The cap starts with the pole at (0, 0, 1); the loop variable named lat steps around
            // longitude while radLon holds the fixed 80-degree latitude, giving 1 + 7 = 8
            // vertices.
            vertices[i++].Position = new Vector3(0, 0, 1);

            for (int lat = -180; lat <= 180; lat += 60)
            {
                float radLat = (float)lat * step;
                float radLon = 80 * step;

                vertices[i].Color = col;
                vertices[i++].Position = new Vector3(
                    (float)Math.Sin(radLat) * (float)Math.Cos(radLon),
                    (float)Math.Cos(radLat) * (float)Math.Cos(radLon),
                    (float)(Math.Sin(radLon)));
            }

            sphereTop = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 8, BufferUsage.WriteOnly);
            sphereTop.SetData(vertices);

        }

        /// <summary>
        /// Full sphere: 8 lower latitudes × 7 longitudes × 2 = 112 band vertices, plus a top cap at
        /// +80 degrees and a bottom cap at −80 degrees of 8 vertices each.
        /// </summary>
        public void CreateSphere()
        {
            float step = MathHelper.Pi / 180;

            int i = 0;

            VertexPositionColor[] vertices = new VertexPositionColor[112];

            // Eight strips of 20 degrees each run from -80 to 80, where the end caps begin.
            for (int lat = -80; lat <= 60; lat += 20)
                for (int lon = -180; lon <= 180; lon += 60)
                {
                    float radLon = (float)lon * step;
                    float radLat = (float)lat * step;
                    // The upper edge is 20 degrees above the lower one, so lat = 60 gives the last
                    // band from 60 to 80, meeting the top cap's ring.
                    float radLat2 = (float)(lat + 20) * step;

                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Sin(radLat));
                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Sin(radLat2));
                }

            i = 0;

            for (; i < 112; i++)
                vertices[i].Color = col;

            sphereMid = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 112, BufferUsage.WriteOnly);
            sphereMid.SetData(vertices);


            vertices = new VertexPositionColor[8];

            i = 0;


            vertices[i].Color = col;
            vertices[i++].Position = new Vector3(0, 0, 1);

            for (int lat = -180; lat <= 180; lat += 60)
            {
                float radLat = (float)lat * step;
                float radLon = 80 * step;

                vertices[i].Color = col;
                vertices[i++].Position = new Vector3(
                    (float)Math.Sin(radLat) * (float)Math.Cos(radLon),
                    (float)Math.Cos(radLat) * (float)Math.Cos(radLon),
                    (float)(Math.Sin(radLon)));
            }

            sphereTop = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 8, BufferUsage.WriteOnly);
            sphereTop.SetData(vertices);


            vertices = new VertexPositionColor[8];

            i = 0;


            vertices[i].Color = col;
            // The bottom cap mirrors the top one: pole (0, 0, −1), then a ring at latitude −80.
            vertices[i++].Position = new Vector3(0, 0, -1);

            for (int lat = -180; lat <= 180; lat += 60)
            {
                float radLat = (float)lat * step;
                float radLon = -80 * step;

                vertices[i].Color = col;
                vertices[i++].Position = new Vector3(
                    (float)Math.Sin(radLat) * (float)Math.Cos(radLon),
                    (float)Math.Cos(radLat) * (float)Math.Cos(radLon),
                    (float)(Math.Sin(radLon)));
            }

            sphereBot = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 8, BufferUsage.WriteOnly);
            sphereBot.SetData(vertices);


        }

        /// <summary>
        /// Finer form of CreateSphere: longitude steps of 20 give 19 points per ring, so the bands
        /// hold 8 × 19 × 2 = 304 vertices and each cap 1 + 19 = 20.
        /// </summary>
        public void CreateGoodSphere()
        {
            float step = MathHelper.Pi / 180;

            int i = 0;

            VertexPositionColor[] vertices = new VertexPositionColor[304];

            for (int lat = -80; lat <= 60; lat += 20)
                for (int lon = -180; lon <= 180; lon += 20)
                {
                    float radLon = (float)lon * step;
                    float radLat = (float)lat * step;
                    float radLat2 = (float)(lat + 20) * step;

                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat),
                        (float)Math.Sin(radLat));
                    vertices[i++].Position = new Vector3(
                        (float)Math.Sin(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Cos(radLon) * (float)Math.Cos(radLat2),
                        (float)Math.Sin(radLat2));
                }

            i = 0;

            for (; i < 304; i++)
                vertices[i].Color = col;

            sphereMid = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 304, BufferUsage.WriteOnly);
            sphereMid.SetData(vertices);


            vertices = new VertexPositionColor[20];

            i = 0;


            vertices[i].Color = col;
            vertices[i++].Position = new Vector3(0, 0, 1);

            for (int lat = -180; lat <= 180; lat += 20)
            {
                float radLat = (float)lat * step;
                float radLon = 80 * step;

                vertices[i].Color = col;
                vertices[i++].Position = new Vector3(
                    (float)Math.Sin(radLat) * (float)Math.Cos(radLon),
                    (float)Math.Cos(radLat) * (float)Math.Cos(radLon),
                    (float)(Math.Sin(radLon)));
            }

            sphereTop = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 20, BufferUsage.WriteOnly);
            sphereTop.SetData(vertices);


            vertices = new VertexPositionColor[20];

            i = 0;


            vertices[i].Color = col;
            // Bottom cap: pole (0, 0, −1), then 19 ring points at latitude −80, one every 20
            // degrees of longitude.
            vertices[i++].Position = new Vector3(0, 0, -1);

            for (int lat = -180; lat <= 180; lat += 20)
            {
                float radLat = (float)lat * step;
                float radLon = -80 * step;

                vertices[i].Color = col;
                vertices[i++].Position = new Vector3(
                    (float)Math.Sin(radLat) * (float)Math.Cos(radLon),
                    (float)Math.Cos(radLat) * (float)Math.Cos(radLon),
                    (float)(Math.Sin(radLon)));
            }

            sphereBot = new VertexBuffer(graphics, VertexPositionColor.SizeInBytes * 20, BufferUsage.WriteOnly);
            sphereBot.SetData(vertices);


        }


    }
}
