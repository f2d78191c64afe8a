/*
 * Keeps one GamePadHelper for each of the four XNA player slots and refreshes all of them together
 * in Update. Callers read a slot through the indexer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace MissileDefender
{
    public class GamePads
    {
        GamePadHelper[] gamePads = new GamePadHelper[] { new GamePadHelper(PlayerIndex.One),
                                                         new GamePadHelper(PlayerIndex.Two),
                                                         new GamePadHelper(PlayerIndex.Three),
                                                         new GamePadHelper(PlayerIndex.Four),};

        public GamePadHelper this[PlayerIndex player]
        {
            // The cast works because PlayerIndex.One through Four are 0 through 3, which matches
            // the array order.
            get { return gamePads[(int)player]; }
        }

        public void Update(Game game, KeyboardState keyState)
        {
            foreach (GamePadHelper gph in gamePads)
            {
                gph.Update(game, keyState);
            }
        }
    }
}
