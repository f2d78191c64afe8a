// Stand-in for the XNA Framework 3.1 input devices: the keyboard and pads give what the input script
// holds down in the current frame.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        /// <summary>
        /// Members here number from zero, unlike XNA, where each key carries its virtual-key code.
        /// </summary>
        None, Back, Tab, Enter, Escape, Space, Left, Up, Right, Down,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9, LeftShift, RightShift, LeftControl, RightControl
    }

    public enum Buttons { A, B, X, Y, Start, Back, DPadUp, DPadDown, DPadLeft, DPadRight, LeftShoulder, RightShoulder }

    public struct KeyboardState
    {
        Keys[] keys;
        internal KeyboardState(Keys[] keys) { this.keys = keys; }
        public bool IsKeyDown(Keys key) { return keys != null && keys.Contains(key); }
        public Keys[] GetPressedKeys() { return keys ?? new Keys[0]; }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return new KeyboardState(ScriptHost.HeldKeys.ToArray()); }
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 left) { Left = left; }
        public Vector2 Left { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float left, float right) { Left = left; Right = right; }
        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public class GamePadState
    {
        internal HashSet<Buttons> buttons = new HashSet<Buttons>();
        public GamePadThumbSticks ThumbSticks { get; internal set; }
        public GamePadTriggers Triggers { get; internal set; }
        public bool IsButtonDown(Buttons button) { return buttons.Contains(button); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return ScriptHost.Pads[(int)playerIndex]; }
        /// <summary>
        /// Ignores all its arguments and always returns true, whereas XNA returns false when the
        /// pad is not connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { return true; }
    }
}
