/*
 * Shows a pause title and three options. When any player with a pad presses A, the highlighted
 * option becomes the next game state; otherwise the screen returns whatever the base menu update
 * returns.
 */
using System;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// The pause menu: resume play, read the hints, or quit to the title.
    /// </summary>
    class PauseScreen : MenuScreen
    {
        public PauseScreen(Game game)
            : base(game)
        {
            nonMenuItems.Add(new MenuItem(game, "Paused", new Vector2(640, 250), 1f));

            menuItems.Add(new MenuItem(game, "Resume", new Vector2(640, 400), 0.6f, menuItems.Count));
            menuItems.Add(new MenuItem(game, "Hints", new Vector2(640, 442), 0.6f, menuItems.Count));
            menuItems.Add(new MenuItem(game, "Quit", new Vector2(640, 484), 0.6f, menuItems.Count));
        }

        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            foreach (Player p in MineSlayer.Players)
            {
                // Players without a pad index are skipped; the first player found pressing A
                // decides, so two presses in one frame act once.
                if (!p.playerIndex.HasValue || !XInputHelper.GamePads[p.playerIndex.Value].APressed)
                    continue;

                Sound.Play("select");
                // Indices follow the order the items were added: 0 is Resume, 1 is Hints and
                // anything else is Quit.
                if (selectedIndex == 0)
                    return GameStateEnum.Gameplay;
                if (selectedIndex == 1)
                    return GameStateEnum.Hints;
                return GameStateEnum.Title;
            }

            return base.Update(time, localTime);
        }
    }
}
