/*
 * Binds each GamePadKeys value to one keyboard key. Add replaces any earlier binding with a new
 * one-element list. Get returns that key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    class Keymap
    {
        Dictionary<int, List<Keys>> bindings;

        public Keymap()
        {
            bindings = new Dictionary<int, List<Keys>>();
        }

        public void Add(GamePadKeys gk, Keys k)
        {
            List<Keys> tempList = new List<Keys>();
            tempList.Add(k);

            if (bindings.ContainsKey((int)gk))
            {
                bindings.Remove((int)gk);
                bindings.Add((int)gk, tempList);
            }
            else
            {
                bindings.Add((int)gk, tempList);
            }
        }

        public Keys Get(GamePadKeys gk)
        {
            // Throws KeyNotFoundException for a button that was never added.
            return bindings[(int)gk][0];          
        }
        
    }


}
