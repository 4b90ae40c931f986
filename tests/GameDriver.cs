using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SFTDOTT.Tests
{
    // Drives a real Game1 frame by frame, as Program does, with keys put into MonoGame's own key list.
    public class GameDriver
    {
        // A disposed game shuts SDL down and leaves its GL context for the next Run loop to free,
        // which then crashes; so every game is kept, undisposed, until the test process ends.
        static readonly List<Game1> games = new List<Game1>();
        public readonly Game1 Game;
        readonly List<Keys> keys;

        public GameDriver()
        {
            // The icons are kept in statics across games; each game loads its own.
            typeof(Game1).Assembly.GetType("SFTDOTT.ItemManager").GetField("isLoaded").SetValue(null, false);
            Game = new Game1();
            games.Add(Game);
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Game.RunOneFrame();
            // Initialize asked for a fixed 60 updates a second; without it each frame is one
            // Update and one Draw, so steps can be counted and the tests don't wait on the clock.
            Game.IsFixedTimeStep = false;
            RunUntil(() => Map.doneGenerating && Game.player.placed);
        }

        public Map Map { get { return Get<Map>(Game, "levelMap"); } }
        public Inventory Inventory { get { return Get<Inventory>(Game, "inventory"); } }

        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++) Game.RunOneFrame();
        }

        public void RunUntil(Func<bool> done, int max = 1000)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < max, "the game did not get there in " + max + " frames");
                Game.RunOneFrame();
            }
        }

        public void Hold(Keys k) { keys.Add(k); }
        public void Release(Keys k) { keys.Remove(k); }

        // Holds the key for one frame, then lets go of it for another.
        public void Press(Keys k)
        {
            Hold(k);
            Frames(1);
            Release(k);
            Frames(1);
        }

        // Waits for the opening fade and the tutorial box, then presses SPACE until the box is gone.
        public void SkipTutorial()
        {
            RunUntil(() => Game.c_tb != null);
            CloseTextbox();
        }

        public void CloseTextbox()
        {
            RunUntil(() => { if (Game.c_tb != null) Press(Keys.Space); return Game.c_tb == null && Game.ir == 0; });
        }

        // Opens the inventory and waits until it has read the keys once fully open, as it does
        // before a person's next key press.
        public void OpenInventory()
        {
            Press(Keys.I);
            RunUntil(() => Get<int>(Inventory, "aoffset") == 256);
            Frames(1);
        }
    }
}
