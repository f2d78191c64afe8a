using System;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// Perspective camera looking at a fixed point. Its positions for play lie on one path:
    /// position 1000 is the gameplay view, higher values sway above it and lower ones fall towards
    /// the water.
    /// </summary>
    public class Camera
    {
        const int GameplayString = 1000;
        static readonly Vector3 gameplayView = new Vector3(0, -1400, 1400);
        static readonly Vector3 waterView = new Vector3(0, -600, 200);
        static readonly TimeSpan stageMoveTime = TimeSpan.FromSeconds(2);

        Vector3 viewPosition;
        Vector3 lookAt = Vector3.Zero;
        float fieldOfView, aspectRatio, nearPlane, farPlane;

        bool moving = false;
        Vector3 moveStart;
        TimeSpan moveTime;

        public Camera(float fieldOfView, float aspectRatio, float nearPlane, float farPlane)
        {
            this.fieldOfView = fieldOfView;
            this.aspectRatio = aspectRatio;
            this.nearPlane = nearPlane;
            this.farPlane = farPlane;
        }

        public Vector3 ViewPosition
        {
            get { return viewPosition; }
            set { viewPosition = value; }
        }

        public Matrix View
        {
            get { return Matrix.CreateLookAt(viewPosition, lookAt, Vector3.Up); }
        }

        public Matrix Projection
        {
            get { return Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlane, farPlane); }
        }

        public void SetLookAt(Vector3 target)
        {
            lookAt = target;
        }

        /// <summary>
        /// Moves the camera from where it is to the gameplay view over two seconds; returns true
        /// while it is still on its way. The next call after arriving starts a new move.
        /// </summary>
        public bool NewStageMovement(TimeSpan elapsed)
        {
            if (!moving)
            {
                moving = true;
                moveStart = viewPosition;
                moveTime = TimeSpan.Zero;
            }
            moveTime += elapsed;
            float amount = Math.Min(1f, (float)(moveTime.TotalSeconds / stageMoveTime.TotalSeconds));
            viewPosition = Vector3.Lerp(moveStart, gameplayView, amount * amount * (3 - 2 * amount));
            moving = amount < 1f;
            return moving;
        }

        public void MoveAlongString(int position)
        {
            if (position >= GameplayString)
                viewPosition = gameplayView + new Vector3(0, 0, position - GameplayString);
            else
                viewPosition = Vector3.Lerp(waterView, gameplayView, (float)position / GameplayString);
        }
    }
}
