/*
 * Expanding translucent blue sphere shown as a closing blast. The constructor fixes position and
 * starting scale and loads a high-detail sphere model with the Mines effect. Update starts the
 * explosion sound on its first call, grows the sphere on each call and returns true once it is
 * large enough for the caller to finish with it. Draw renders the sphere alpha-blended, saving the
 * device's blend, alpha-test and depth-write states first and writing them back afterwards.
 */
using System;

namespace MissileDefender
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Input;

    using MissileDefender.ParticleSystem;

    class FinalExplosion : ModelItem
    {
        Cue sound = null;

        Color color = Color.Blue;

        /// <summary>
        /// Latch so the sound starts once per instance, on the first Update rather than in the
        /// constructor.
        /// </summary>
        bool soundStarted = false;

        /// <summary>
        /// s is used as the starting scale as given; projection and light are set once here, the
        /// view-dependent effect parameters on every Draw.
        /// </summary>
        public FinalExplosion(Game game, Vector3 s, Vector3 pos)
            : base(game)
        {

            IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphics.GraphicsDevice;

            position = pos;
            scale = s;

            this.myModel = MineSlayer.ContentManager.Load<Model>(@"Content\Models\SphereHighPoly");
            this.transforms = new Matrix[this.myModel.Bones.Count];
            this.myModel.CopyAbsoluteBoneTransformsTo(this.transforms);
            this.effect = MineSlayer.ContentManager.Load<Effect>(@"Content\Effects\Mines");

            this.sound = null;

            this.effect.Parameters["projection"].SetValue(MineSlayer.Camera.Projection);
            this.effect.Parameters["lightPosition"].SetValue(MineSlayer.Settings.lightPosition);
            this.effect.Parameters["lightColor"].SetValue(MineSlayer.Settings.lightColor);
        }

        /// <summary>
        /// Growth is per call, not per elapsed time: each call adds 5 to every axis. From zero
        /// scale the length is 5n·√3, which reaches 6500 at n = 751, so from then on true is
        /// returned; at 60 calls a second that is about 12.5 s.
        /// </summary>
        public bool Update(TimeSpan time, TimeSpan elapsedTime)
        {
            gameTime = time;

            if (!soundStarted)
            {
                sound = Sound.Play("finalExplosion");

                soundStarted = true;
            }

            this.scale += new Vector3(5, 5, 5);

            if (this.scale.Length() < 6500)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Renders the sphere blended over the scene, feeding the effect the camera view, eye
        /// position, time in seconds and the blue ambient colour.
        /// </summary>
        public void Draw()
        {
            this.effect.Parameters["view"].SetValue(MineSlayer.Camera.View);
            this.effect.Parameters["viewPosition"].SetValue(MineSlayer.Camera.ViewPosition);
            this.effect.Parameters["currentTime"].SetValue((float)gameTime.TotalSeconds);
            this.effect.Parameters["ambientColor"].SetValue(this.color.ToVector4());

            // Eight render states are captured before they are changed so the end of Draw can put
            // them back for whatever renders next.
            bool alphaBlendEnable = device.RenderState.AlphaBlendEnable;
            BlendFunction alphaBlendOperation = device.RenderState.AlphaBlendOperation;
            Blend sourceBlend = device.RenderState.SourceBlend;
            Blend destinationBlend = device.RenderState.DestinationBlend;
            bool separateAlphaBlendEnabled = device.RenderState.SeparateAlphaBlendEnabled;
            bool alphaTestEnable = device.RenderState.AlphaTestEnable;
            CompareFunction alphaFunction = device.RenderState.AlphaFunction;
            bool depthBufferWriteEnable = device.RenderState.DepthBufferWriteEnable;
            // Standard alpha blending: result = source·sourceAlpha + destination·(1 −
            // sourceAlpha), with one blend for colour and alpha since separate alpha blending is
            // turned off.
            if (!device.RenderState.AlphaBlendEnable)
                device.RenderState.AlphaBlendEnable = true;
            if (device.RenderState.AlphaBlendOperation != BlendFunction.Add)
                device.RenderState.AlphaBlendOperation = BlendFunction.Add;
            if (device.RenderState.SourceBlend != Blend.SourceAlpha)
                device.RenderState.SourceBlend = Blend.SourceAlpha;
            if (device.RenderState.DestinationBlend != Blend.InverseSourceAlpha)
                device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            if (device.RenderState.SeparateAlphaBlendEnabled)
                device.RenderState.SeparateAlphaBlendEnabled = false;
            // With the Greater test, pixels whose alpha does not exceed the device's reference
            // alpha are discarded; the reference alpha itself is not set here.
            if (!device.RenderState.AlphaTestEnable)
                device.RenderState.AlphaTestEnable = true;
            if (device.RenderState.AlphaFunction != CompareFunction.Greater)
                device.RenderState.AlphaFunction = CompareFunction.Greater;

            // With depth writes off the shell leaves the depth buffer unchanged, so objects drawn
            // after it are not rejected as lying behind it.
            if (device.RenderState.DepthBufferWriteEnable)
                device.RenderState.DepthBufferWriteEnable = false;

            // Cull mode is set without being saved or restored, so later draws that set no cull
            // mode of their own keep CullClockwiseFace.
            device.RenderState.CullMode = CullMode.CullClockwiseFace;

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                // Only the first part of each mesh is drawn, with the same world transform order
                // as the mine: bone, scale, rotations, translation.
                ModelMeshPart part = mesh.MeshParts[0];

                this.device.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                this.device.VertexDeclaration = part.VertexDeclaration;
                this.device.Indices = mesh.IndexBuffer;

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

            // Each saved state is written back only when it differs, matching the guarded writes
            // above so unchanged device states are not set again.
            if (device.RenderState.AlphaBlendEnable != alphaBlendEnable)
                device.RenderState.AlphaBlendEnable = alphaBlendEnable;
            if (device.RenderState.AlphaBlendOperation != alphaBlendOperation)
                device.RenderState.AlphaBlendOperation = alphaBlendOperation;
            if (device.RenderState.SourceBlend != sourceBlend)
                device.RenderState.SourceBlend = sourceBlend;
            if (device.RenderState.DestinationBlend != destinationBlend)
                device.RenderState.DestinationBlend = destinationBlend;
            if (device.RenderState.SeparateAlphaBlendEnabled != separateAlphaBlendEnabled)
                device.RenderState.SeparateAlphaBlendEnabled = separateAlphaBlendEnabled;
            if (device.RenderState.AlphaTestEnable != alphaTestEnable)
                device.RenderState.AlphaTestEnable = alphaTestEnable;
            if (device.RenderState.AlphaFunction != alphaFunction)
                device.RenderState.AlphaFunction = alphaFunction;
            if (device.RenderState.DepthBufferWriteEnable != depthBufferWriteEnable)
                device.RenderState.DepthBufferWriteEnable = depthBufferWriteEnable;
        }

    }
}
