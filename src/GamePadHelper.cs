/*
 * Turns one controller's state into stick and trigger values for each frame and button presses
 * that fire once; for player one it also reads keyboard keys mapped onto pad controls. The
 * constructor builds the keymap only for PlayerIndex.One. Update must be called once per frame
 * with the current keyboard state, because each call compares the buttons against those saved by
 * the previous call. A held key replaces the analog reading instead of adding to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    /// <summary>
    /// Reads one pad each frame. Player one's pad also reads the keyboard through a keymap, where
    /// a held key gives a full stick or trigger. The Pressed values are true only in the frame the
    /// button goes down.
    /// </summary>
    public class GamePadHelper
    {
        PlayerIndex playerIndex;
        /// <summary>
        /// Stays null for players two to four, which turns off every keyboard check for them.
        /// </summary>
        Keymap keymap = null;

        /// <summary>
        /// Button states saved by the previous Update, used to find the frame a button goes down.
        /// </summary>
        bool a, b, x, start, up, down, left, right;

        public bool APressed { get; private set; }
        public bool BPressed { get; private set; }
        public bool XPressed { get; private set; }
        public bool StartPressed { get; private set; }
        public bool UpPressed { get; private set; }
        public bool DownPressed { get; private set; }
        public bool LeftPressed { get; private set; }
        public bool RightPressed { get; private set; }

        /// <summary>
        /// Comes from the pad in the range -1 to 1; for player one a held arrow key replaces it
        /// with exactly -1 or 1.
        /// </summary>
        public float ThumbStickLeftX { get; private set; }
        public float ThumbStickLeftY { get; private set; }
        public float LeftTrigger { get; private set; }
        public float RightTrigger { get; private set; }

        public GamePadHelper(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;

            if (playerIndex == PlayerIndex.One)
            {
                keymap = new Keymap();
                keymap.Add(GamePadKeys.Start, Keys.Enter);
                keymap.Add(GamePadKeys.A, Keys.Space);
                keymap.Add(GamePadKeys.B, Keys.Back);
                keymap.Add(GamePadKeys.X, Keys.X);
                keymap.Add(GamePadKeys.Up, Keys.Up);
                keymap.Add(GamePadKeys.Down, Keys.Down);
                keymap.Add(GamePadKeys.Left, Keys.Left);
                keymap.Add(GamePadKeys.Right, Keys.Right);
                // The arrow keys drive both the D-pad buttons and the left stick, so one key press
                // sets a D-pad button and a full stick axis together.
                keymap.Add(GamePadKeys.ThumbstickLeftXMin, Keys.Left);
                keymap.Add(GamePadKeys.ThumbstickLeftXMax, Keys.Right);
                keymap.Add(GamePadKeys.ThumbstickLeftYMin, Keys.Down);
                keymap.Add(GamePadKeys.ThumbstickLeftYMax, Keys.Up);
                keymap.Add(GamePadKeys.LeftTrigger, Keys.Z);
                keymap.Add(GamePadKeys.RightTrigger, Keys.C);
            }
        }

        public void Update(Game game, KeyboardState keyState)
        {
            GamePadState pad = GamePad.GetState(playerIndex);

            ThumbStickLeftX = pad.ThumbSticks.Left.X;
            ThumbStickLeftY = pad.ThumbSticks.Left.Y;
            LeftTrigger = pad.Triggers.Left;
            RightTrigger = pad.Triggers.Right;

            // A button counts as down if the pad or its mapped key holds it.
            bool aDown = pad.IsButtonDown(Buttons.A) || KeyDown(keyState, GamePadKeys.A);
            bool bDown = pad.IsButtonDown(Buttons.B) || KeyDown(keyState, GamePadKeys.B);
            bool xDown = pad.IsButtonDown(Buttons.X) || KeyDown(keyState, GamePadKeys.X);
            bool startDown = pad.IsButtonDown(Buttons.Start) || KeyDown(keyState, GamePadKeys.Start);
            bool upDown = pad.IsButtonDown(Buttons.DPadUp) || KeyDown(keyState, GamePadKeys.Up);
            bool downDown = pad.IsButtonDown(Buttons.DPadDown) || KeyDown(keyState, GamePadKeys.Down);
            bool leftDown = pad.IsButtonDown(Buttons.DPadLeft) || KeyDown(keyState, GamePadKeys.Left);
            bool rightDown = pad.IsButtonDown(Buttons.DPadRight) || KeyDown(keyState, GamePadKeys.Right);

            if (keymap != null)
            {
                // These run after the pad is read, so a held key wins; with opposite keys held the
                // later check wins, e.g. Left and Right together give X = 1.
                if (KeyDown(keyState, GamePadKeys.ThumbstickLeftXMin)) ThumbStickLeftX = -1;
                if (KeyDown(keyState, GamePadKeys.ThumbstickLeftXMax)) ThumbStickLeftX = 1;
                if (KeyDown(keyState, GamePadKeys.ThumbstickLeftYMin)) ThumbStickLeftY = -1;
                if (KeyDown(keyState, GamePadKeys.ThumbstickLeftYMax)) ThumbStickLeftY = 1;
                if (KeyDown(keyState, GamePadKeys.LeftTrigger)) LeftTrigger = 1;
                if (KeyDown(keyState, GamePadKeys.RightTrigger)) RightTrigger = 1;
            }

            // A button held on frame N and frame N+1 gives true then false, because the saved
            // state is updated below.
            APressed = aDown && !a;
            BPressed = bDown && !b;
            XPressed = xDown && !x;
            StartPressed = startDown && !start;
            UpPressed = upDown && !up;
            DownPressed = downDown && !down;
            LeftPressed = leftDown && !left;
            RightPressed = rightDown && !right;

            // This must come after the Pressed values are worked out, or every press would be
            // compared against itself and read false.
            a = aDown; b = bDown; x = xDown; start = startDown;
            up = upDown; down = downDown; left = leftDown; right = rightDown;
        }

        bool KeyDown(KeyboardState keyState, GamePadKeys button)
        {
            // Returns false at once when there is no keymap, so those pads never read the
            // keyboard.
            return keymap != null && keyState.IsKeyDown(keymap.Get(button));
        }
    }
}
