using System;
using System.Linq;
using Microsoft.Xna.Framework;


namespace MissileDefender
{
    public static class AngleHelper
    {
        // Get angle from vector
        public static double GetAngle(Vector2 vector)
        {
            double angle = Math.Atan2(vector.Y, vector.X);
            return angle;
        }

        // Make angle between -180 and 180 deg
        public static double ClampAngle(double angle)
        {
            // 6.28318530717... (2 * Pi) = full circle
            angle = angle % (2 * Math.PI);   // -6.28 < angle < 6.28

            // Remember angle is in Radians    180 deg = 3.14159265358979 Radians = Pi Radians

            if (angle > Math.PI)      angle = -2*Math.PI + angle;     // 3.14... < angle < 6.28  becomes: -3.14... < amgle < 0
            if (angle < -Math.PI)     angle =  2*Math.PI + angle;     // -6.28 < angle < -3.14... becomes:  0 < angle < 3.14...

            return angle;

        }

        // Angular distance between 2 angles in Radians
        public static double AngularDistance(double angle1, double angle2)
        {
            double angle = angle1 - angle2;
            // Wrapping means the short way around is used. For example, 350 deg and 10 deg give 20
            // deg, not 340.
            angle = ClampAngle(angle);
            return Math.Abs(angle);
        }

        //Make unit angle vector
        public static Vector2 ToVector(double angle)
        {
            Vector2 v = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
            return v;
        }
    }
}
