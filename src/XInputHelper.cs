using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
       /// <summary>
       /// Holds one GamePads instance for the whole program, created when the type is first used.
       /// Update passes the game and this frame's keyboard state to it.
       /// </summary>
       public static class XInputHelper
       {
          private static GamePads gamePads = new GamePads();

          public static GamePads GamePads
          {
             get
             {
                return gamePads;
             }
          }

          public static void Update(Game game, KeyboardState keyState)
          {
             gamePads.Update(game, keyState);
          }
       }
}
