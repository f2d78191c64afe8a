using System;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// Allows for the generation of random ints and floats, as well as random vectors.
    /// </summary>
    public static class RandomMath
    {
        // The random number generator that will be used throughout the entire game
        private static Random random = new Random();

        /// <summary>
        /// Accessor to allow use of the random number generator elsewhere.
        /// </summary>
        public static Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// Returns a random float between the two specified numbers.
        /// </summary>
        public static float RandomBetween(float minimum, float maximum)
        {
            // NextDouble is in [0, 1), so the result is in [minimum, maximum). For example, 2 to 4
            // with 0.5 gives 3.
            return minimum + (float)random.NextDouble() * (maximum - minimum);
        }

        /// <summary>
        /// Returns a random int between the two specified numbers.
        /// </summary>
        public static int RandomIntBetween(int minimum, int maximum)
        {
            // Adding .99999 makes maximum reachable, and the int cast truncates. For 1 to 3, 0.5
            // gives 1 + (int)1.4999 = 2 and 0.9 gives 1 + (int)2.699 = 3.
            return minimum + (int)((float)random.NextDouble() * ((float)maximum - (float)minimum + .99999f));
        }

        /// <summary>
        /// Returns a random unit vector.
        /// </summary>
        public static Vector2 RandomDirection()
        {
            // Any angle gives length 1, because cos² + sin² = 1.
            float angle = RandomBetween(0f, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// Returns a random unit vector that falls between two angles (in the counter clockwise direction).
        /// </summary>
        public static Vector2 RandomDirection(float minimumAngle, float maximumAngle)
        {
            // We subtract a right angle to add the vector to the character on the top part of the screen, not the bottom
            float angle = RandomBetween(MathHelper.ToRadians(minimumAngle), MathHelper.ToRadians(maximumAngle)) - MathHelper.PiOver2;
            // Angles are in degrees. Screen y grows downward, so 0 degrees becomes (0, -1),
            // pointing up, and 90 degrees becomes (1, 0).
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
