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

        bool soundStarted = false;

        public FinalExplosion(Game game, Vector3 s, Vector3 pos)
            : base(game)
        {

            IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            h = graphics.GraphicsDevice;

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

        public void Draw()
        {
            this.effect.Parameters["view"].SetValue(MineSlayer.Camera.View);
            this.effect.Parameters["viewPosition"].SetValue(MineSlayer.Camera.ViewPosition);
            this.effect.Parameters["currentTime"].SetValue((float)gameTime.TotalSeconds);
            this.effect.Parameters["ambientColor"].SetValue(this.color.ToVector4());

            bool alphaBlendEnable = h.RenderState.AlphaBlendEnable;
            BlendFunction alphaBlendOperation = h.RenderState.AlphaBlendOperation;
            Blend sourceBlend = h.RenderState.SourceBlend;
            Blend destinationBlend = h.RenderState.DestinationBlend;
            bool separateAlphaBlendEnabled = h.RenderState.SeparateAlphaBlendEnabled;
            bool alphaTestEnable = h.RenderState.AlphaTestEnable;
            CompareFunction alphaFunction = h.RenderState.AlphaFunction;
            bool depthBufferWriteEnable = h.RenderState.DepthBufferWriteEnable;
            if (!h.RenderState.AlphaBlendEnable)
                h.RenderState.AlphaBlendEnable = true;
            if (h.RenderState.AlphaBlendOperation != BlendFunction.Add)
                h.RenderState.AlphaBlendOperation = BlendFunction.Add;
            if (h.RenderState.SourceBlend != Blend.SourceAlpha)
                h.RenderState.SourceBlend = Blend.SourceAlpha;
            if (h.RenderState.DestinationBlend != Blend.InverseSourceAlpha)
                h.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            if (h.RenderState.SeparateAlphaBlendEnabled)
                h.RenderState.SeparateAlphaBlendEnabled = false;
            if (!h.RenderState.AlphaTestEnable)
                h.RenderState.AlphaTestEnable = true;
            if (h.RenderState.AlphaFunction != CompareFunction.Greater)
                h.RenderState.AlphaFunction = CompareFunction.Greater;

            if (h.RenderState.DepthBufferWriteEnable)
                h.RenderState.DepthBufferWriteEnable = false;

            h.RenderState.CullMode = CullMode.CullClockwiseFace;

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                ModelMeshPart part = mesh.MeshParts[0];

                this.h.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                this.h.VertexDeclaration = part.VertexDeclaration;
                this.h.Indices = mesh.IndexBuffer;

                Matrix w = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
                this.effect.Parameters["world"].SetValue(w);
                this.effect.Begin();
                for (int i = 0; i < this.effect.CurrentTechnique.Passes.Count; i++)
                {
                    this.effect.CurrentTechnique.Passes[i].Begin();
                    this.h.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
                    this.effect.CurrentTechnique.Passes[i].End();
                }

                this.effect.End();
            }

            if (h.RenderState.AlphaBlendEnable != alphaBlendEnable)
                h.RenderState.AlphaBlendEnable = alphaBlendEnable;
            if (h.RenderState.AlphaBlendOperation != alphaBlendOperation)
                h.RenderState.AlphaBlendOperation = alphaBlendOperation;
            if (h.RenderState.SourceBlend != sourceBlend)
                h.RenderState.SourceBlend = sourceBlend;
            if (h.RenderState.DestinationBlend != destinationBlend)
                h.RenderState.DestinationBlend = destinationBlend;
            if (h.RenderState.SeparateAlphaBlendEnabled != separateAlphaBlendEnabled)
                h.RenderState.SeparateAlphaBlendEnabled = separateAlphaBlendEnabled;
            if (h.RenderState.AlphaTestEnable != alphaTestEnable)
                h.RenderState.AlphaTestEnable = alphaTestEnable;
            if (h.RenderState.AlphaFunction != alphaFunction)
                h.RenderState.AlphaFunction = alphaFunction;
            if (h.RenderState.DepthBufferWriteEnable != depthBufferWriteEnable)
                h.RenderState.DepthBufferWriteEnable = depthBufferWriteEnable;
        }

    }
}
