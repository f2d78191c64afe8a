/*
 * Draws one half-sphere engine glow that rides on a parent ship. Create records the base scale and
 * the local offset. Update copies the parent's center, the offset and the parent's rotation each
 * frame, and writes elapsed milliseconds into the effect this object loaded. Draw then builds the
 * local transform, puts it into the parent's frame and issues the indexed draw through whichever
 * effect the caller passes in. resetScale sets scale back to the value captured by Create.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace MissileDefender
{
    /// <summary>
    /// models for drawing enemy engines
    /// </summary>
    class Engine : ModelItem
    {
        /// <summary>
        /// World-space center of the owning ship, set by Update; Draw translates by it after the
        /// engine's own offset transform.
        /// </summary>
        public Vector3 parentPosition;
        Vector3 initialScale;
        Vector3 parentRotation;
        Color color;
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        public Vector3 InitialScale
        {
            get { return initialScale; }
        }
        public Engine(Game game) : base(game)
        {
            effect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\Engines");
            myModel = MineSlayer.ContentManager.Load<Model>("Content\\Models\\halfSphere");
        }
        public void Create(Vector3 s, Vector3 pos)
        {
            initialScale = s;
            scale = s;
            position = pos;
            inPlay = true;
        }
        public void Update(TimeSpan time, Vector3 centerPos, Vector3 offsetPos, Vector3 rot)
        {
            gameTime = time;
            parentPosition = centerPos;
            position = offsetPos;
            parentRotation = rot;

            effect.Parameters["time"].SetValue((float)time.TotalMilliseconds);
        }
        public void resetScale()
        {
            scale = initialScale;
        }
        public void Draw(Effect inEffect)
        {
            // Position holds the offset relative to the parent (see Update), not a world position,
            // so this Y window of -1500..3500 is tested in ship space.
            if (!inPlay || position.Y < -1500f || position.Y > 3500f)
                return;

            //draw the model
            Matrix worldTransforms = Matrix.CreateScale(scale) *
                Matrix.CreateRotationX(MathHelper.Pi) * 
                Matrix.CreateRotationX(rotation.X) * 
                Matrix.CreateRotationY(rotation.Y) * 
                Matrix.CreateRotationZ(rotation.Z) * 
                Matrix.CreateTranslation(position);

            // The parent rotation goes in as yaw = Y, pitch = X, roll = Z, then the parent
            // translation, which carries the engine from ship space into world space.
            Quaternion parentQuat = Quaternion.CreateFromYawPitchRoll(parentRotation.Y,
                parentRotation.X, parentRotation.Z);
            Matrix parentPositionTransform =
                Matrix.CreateFromQuaternion(parentQuat) *
                Matrix.CreateTranslation(parentPosition);

            // XNA multiplies row vectors, so the left matrix applies first: scale, the fixed Pi
            // flip about X, local rotation and offset all happen before the parent's rotation and
            // position.
            Matrix matrix = worldTransforms * parentPositionTransform;
            Matrix worldViewProj = matrix * MineSlayer.Camera.View * MineSlayer.Camera.Projection;
            inEffect.Parameters["colorParam"].SetValue(color.ToVector4());
            inEffect.Parameters["WorldViewProj"].SetValue(worldViewProj);
            // Only the first mesh and its first part are drawn, so the model is expected to be a
            // single-part mesh.
            ModelMesh mesh = myModel.Meshes[0];

            ModelMeshPart part = mesh.MeshParts[0];
            device.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
            device.VertexDeclaration = part.VertexDeclaration;

            device.Indices = mesh.IndexBuffer;
            // Each pass of the current technique draws the same triangle list; under XNA's effect
            // API the caller must have called Begin on the effect before this loop.
            for (int i = 0; i < inEffect.CurrentTechnique.Passes.Count; i++)
            {
                inEffect.CurrentTechnique.Passes[i].Begin();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                    part.BaseVertex, 0, part.NumVertices,
                    part.StartIndex, part.PrimitiveCount);
                inEffect.CurrentTechnique.Passes[i].End();
            }
        }
    }
}
