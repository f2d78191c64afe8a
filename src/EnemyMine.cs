/*
 * Falling, spinning mine whose per-frame flags drive both its motion and its look. Create puts the
 * mine in play with a position, velocity and scale, and Reset takes it out and clears its flags
 * and timer. Update moves it once per call and takes it out of play when it leaves a padded
 * gameplay box. Draw picks a colour from its flags and renders each mesh of the mine model with
 * the Mines effect. isMagnetized and DistortType must be set again before every frame to stay in
 * effect, because Draw clears both after use.
 */
using System;

namespace MissileDefender
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Input;

    class EnemyMine : ModelItem
    {
        /// <summary>
        /// Non-zero makes Update spin the mine four times faster; Draw sets it back to 0 every
        /// frame.
        /// </summary>
        int distortType = 0;

        /// <summary>
        /// Milliseconds summed from Update's elapsed time since Create or Reset; IsArmed reads it.
        /// </summary>
        int existTime = 0;

        public bool isMagnetized = false;

        /// <summary>
        /// Latched true by Draw the first time the mine is drawn magnetized; only Reset clears it.
        /// </summary>
        public bool wasMagnetized = false;

        public Vector3 Acceleration
        {
            set { acceleration = value; }
            get { return acceleration; }
        }

        public Color Color
        {
            set { color = value; }
            get { return color; }
        }

        public int DistortType
        {
            get
            {
                return distortType;
            }
            set
            {
                distortType = value;
            }
        }

        /// <summary>
        /// Elapsed time is truncated to whole milliseconds before it is summed, so a 16.7 ms frame
        /// adds 16 and the mine arms on the 32nd update (512 ms).
        /// </summary>
        public bool IsArmed
        {
            get
            {
                return this.existTime > 500;
            }
        }

        private Vector3 acceleration;

        private Color color;

        private Vector3 velocity;

        /// <summary>
        /// Projection and light stay fixed, so they are set once here; view-dependent effect
        /// parameters are set on every Draw.
        /// </summary>
        public EnemyMine(Game game)
            : base(game)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphics.GraphicsDevice;

            this.myModel = MineSlayer.ContentManager.Load<Model>(@"Content\Models\mine");
            this.transforms = new Matrix[this.myModel.Bones.Count];
            this.myModel.CopyAbsoluteBoneTransformsTo(this.transforms);
            this.effect = MineSlayer.ContentManager.Load<Effect>(@"Content\Effects\Mines");

            this.effect.Parameters["projection"].SetValue(MineSlayer.Camera.Projection);
            this.effect.Parameters["lightPosition"].SetValue(MineSlayer.Settings.lightPosition);
            this.effect.Parameters["lightColor"].SetValue(MineSlayer.Settings.lightColor);
        }

        /// <summary>
        /// s is quartered, so a scale of (4,4,4) gives the model's own size; acceleration starts at
        /// (0, -0.05, 0).
        /// </summary>
        public void Create(Vector3 s, Vector3 pos, Vector3 vel)
        {
            position = pos;

            velocity = vel;

            scale = s / 4;

            this.inPlay = true;

            this.acceleration = Vector3.Down / 20;

        }

        /// <summary>
        /// Clears only the play flag, both magnet flags, the distort type and the timer; position,
        /// velocity, scale and acceleration stay until the next Create.
        /// </summary>
        public void Reset()
        {
            this.inPlay = false;

            this.wasMagnetized = false;

            this.isMagnetized = false;

            this.DistortType = 0;

            this.existTime = 0;
        }

        /// <summary>
        /// Velocity, position and rotation change by fixed steps per call, not scaled by elapsed
        /// time, so their speed follows the update rate; elapsedTime only feeds the arming timer.
        /// </summary>
        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            gameTime = time;

            this.existTime += (int)elapsedTime.TotalMilliseconds;

            velocity += acceleration;

            // Whenever vertical speed is below 10 the acceleration becomes the configured mine
            // acceleration; at 10 or more the previous acceleration is kept.
            if (velocity.Y < 10)
                acceleration = new Vector3(0, MineSlayer.Settings.MineAccel, 0);

            position += velocity;

            float value;

            // Doubled below, this gives 0.16 radians per update about X and Z when distorted and
            // 0.04 otherwise; Y is never spun here.
            if (distortType != 0)
                value = 0.08f;
            else
                value = 0.02f;

            rotation.X += value * 2;
            rotation.Z += value * 2;

            // The box is padded by the energy field size on every side, plus 200 extra to the left
            // and right and 800 extra above the gameplay height.
            if (position.Y < -MineSlayer.Settings.GameplayHeight - MineSlayer.Settings.EnergyFieldSize
                || position.Y > (MineSlayer.Settings.GameplayHeight) + 800 + MineSlayer.Settings.EnergyFieldSize
                || position.X < -MineSlayer.Settings.GameplayWidth - 200 - MineSlayer.Settings.EnergyFieldSize
                || position.X > MineSlayer.Settings.GameplayWidth + 200 + MineSlayer.Settings.EnergyFieldSize)
                inPlay = false;
        }

        public void Draw()
        {
            // isMagnetized is one-shot: it colours this draw blue and is cleared below, so it must
            // be raised again before the next draw to stay blue.
            if (this.isMagnetized)
            {
                this.color = Color.Blue;

                this.wasMagnetized = true;
            }
            else if (this.IsArmed)
                this.color = Color.Red;
            else
                this.color = Color.Black;

            this.isMagnetized = false;

            this.effect.Parameters["view"].SetValue(MineSlayer.Camera.View);
            this.effect.Parameters["viewPosition"].SetValue(MineSlayer.Camera.ViewPosition);
            this.effect.Parameters["currentTime"].SetValue((float)gameTime.TotalSeconds);
            this.effect.Parameters["ambientColor"].SetValue(this.color.ToVector4());

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                // Only the first part of each mesh is drawn.
                ModelMeshPart part = mesh.MeshParts[0];

                this.device.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                this.device.VertexDeclaration = part.VertexDeclaration;
                this.device.Indices = mesh.IndexBuffer;

                // XNA multiplies row vectors, so the bone transform and scale apply first, then
                // rotations about X, Y and Z, then translation to position.
                Matrix w = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
                this.effect.Parameters["world"].SetValue(w);
                this.effect.Begin();
                for (int i = 0; i < this.effect.CurrentTechnique.Passes.Count; i++)
                {
                    this.effect.CurrentTechnique.Passes[i].Begin();
                    this.device.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
                    this.effect.CurrentTechnique.Passes[i].End();
                }

                this.effect.End();
            }

            // After this, DistortType and Color read between draws give 0 and Red; the next Draw
            // chooses its colour afresh.
            distortType = 0;

            color = Color.Red;

        }
    }
}
