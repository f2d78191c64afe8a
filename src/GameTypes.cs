/*
 * Declares the enumerations the game uses for enemies, gamepad inputs, fading options and the
 * screen states matched in GameManager.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace MissileDefender
{
    public enum FadeCancelOptions { Source, Target, Current }

    public enum EnemyMotionType { UTurnLeft, UTurnRight, Flip }

    /// <summary>
    /// Enemy and NewBoss are aliases with the same values as Scout and GFighter2.
    /// </summary>
    public enum EnemyModelType { Cruiser, Fighter, Scout, GFighter1,GFighter2,Boss, Enemy = Scout, NewBoss = GFighter2 }

    public enum EnemyType { Original, New }

    public enum GamePadKeys
    {
        Start, Back, // centered buttons
        A, B, X, Y, // face buttons
        Up, Down, Left, Right, // DPAD
        LeftTrigger, RightTrigger, // Triggers
        ThumbstickLeftXMin, ThumbstickLeftXMax, // Thumbstick Buttons
        ThumbstickLeftYMin, ThumbstickLeftYMax,
        ThumbstickRightXMin, ThumbstickRightXMax,
        ThumbstickRightYMin, ThumbstickRightYMax,
    }
	
	public enum GameStateEnum
    {
        /// <summary>
        /// A return of None from a screen's Update means stay on that screen; Started only drives
        /// the first transition.
        /// </summary>
        None, Started, Intro, Selection, Title, HighScores, HighScores2, Gameplay, Hints, LevelComplete, GameOver, Victory,Credits
    }
}
