/*
 * Each test builds its own GameDriver, which has already stepped the game until the level is
 * generated and the player placed, then presses keys and checks start-up, the tutorial box,
 * walking, the stats panel, the exit stairs, R and Escape. Levels are read as 80 by 60 tiles of 32
 * pixels, where index i is column i % 80 and row i / 80, so index 85 is at pixel 160, 32.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SFTDOTT.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartsInA640x480WindowWithThePlayerAtTheEntry()
        {
            var d = new GameDriver();
            Assert.Equal(640, d.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(480, d.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.NotNull(d.Game.fntSegoeBold);
            Assert.NotNull(d.Game.spr_inventory);
            Assert.Equal(d.Map.entry_x, d.Game.player.x);
            Assert.Equal(d.Map.entry_y, d.Game.player.y);
            // The entry tile has collision code 0, the code the walking test treats as floor.
            Assert.Equal(0, d.Map.GetThisCode(d.Game.player.x, d.Game.player.y));
        }

        [Fact]
        public void TutorialOpensAfterTheFadeAndSpaceWalksThroughItsMessages()
        {
            var d = new GameDriver();
            d.RunUntil(() => d.Game.c_tb != null);
            Assert.Equal(0, d.Game.fade);
            Textbox tb = d.Game.c_tb;
            Assert.StartsWith("Welcome to", tb.message);
            // messagebin holds the six messages still queued behind the one shown.
            Assert.Equal(6, tb.messagebin.Count);
            // Waits for the box to reach its full height of 80.
            d.RunUntil(() => tb.height == 80);
            Assert.Equal(8, d.Game.ir);

            // The first Space only copies the current message into heldbuffer and leaves the queue
            // alone; the second moves on to the next message.
            d.Press(Keys.Space);
            Assert.Equal(tb.message, GameDriver.Get<string>(tb, "heldbuffer"));
            Assert.Equal(6, tb.messagebin.Count);
            d.Press(Keys.Space);
            Assert.Equal("The controls will be explained quickly, as well as your goal.", tb.message);
            Assert.Equal(5, tb.messagebin.Count);

            // The five messages still queued take two presses each, so ten presses reach the last
            // one with the queue empty.
            for (int i = 0; i < 10; i++) d.Press(Keys.Space);
            Assert.Equal("Have fun if you feel like it =3", tb.message);
            Assert.Empty(tb.messagebin);
            // On the last message the first press is not enough; the second marks the box dead.
            d.Press(Keys.Space);
            Assert.False(tb.dead);
            d.Press(Keys.Space);
            Assert.True(tb.dead);
            // One more frame passes after the box is dropped before ir reads 0.
            d.RunUntil(() => d.Game.c_tb == null);
            d.Frames(1);
            Assert.Equal(0, d.Game.ir);
        }

        [Fact]
        public void ArrowsWalkOneTileInTwoPixelStepsAndNotIntoWalls()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Player p = d.Game.player;
            int x = p.x, y = p.y;
            d.Hold(Keys.Right);
            d.Frames(1);
            d.Release(Keys.Right);
            // The first frame takes the step the key asks for and the first step of the glide.
            Assert.Equal(x + 4, p.x);
            // Thirteen more frames at 2 pixels each give 4 + 26 = 30; the next five frames add
            // only 2, so the walk stops at 32, one tile.
            d.Frames(13);
            Assert.Equal(x + 30, p.x);
            d.Frames(5);
            Assert.Equal(x + 32, p.x);
            Assert.Equal(y, p.y);

            // A floor tile with a solid tile above it, such as a room's top row.
            Map map = d.Map;
            // Scans tiles row by row for the first code-0 tile for which GetCol reports Up as
            // blocked; First throws, failing the test, if none fits.
            int tx = Enumerable.Range(0, 80 * 60).First(i => map.GetThisCode(i % 80 * 32, i / 80 * 32) == 0 && map.GetCol(Map.dir.Up, i % 80 * 32, i / 80 * 32));
            p.x = tx % 80 * 32;
            p.y = tx / 80 * 32;
            d.Hold(Keys.Up);
            d.Frames(20);
            d.Release(Keys.Up);
            Assert.Equal(tx % 80 * 32, p.x);
            Assert.Equal(tx / 80 * 32, p.y);
        }

        [Fact]
        public void STogglesTheStatsPanelWhichHoldsThePlayerStill()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Player p = d.Game.player;
            int x = p.x;
            // With the panel shown, ten frames of Left leave x unchanged.
            d.Press(Keys.S);
            Assert.True(GameDriver.Get<bool>(p, "showStats"));
            d.Hold(Keys.Left);
            d.Frames(10);
            d.Release(Keys.Left);
            Assert.Equal(x, p.x);
            d.RunUntil(() => GameDriver.Get<int>(p, "awidth") == 216);

            d.Press(Keys.S);
            Assert.False(GameDriver.Get<bool>(p, "showStats"));
            // Once the panel is closed a single Left press moves the player again.
            d.Press(Keys.Left);
            Assert.NotEqual(x, p.x);
        }

        /// <summary>
        /// Flattens the collision codes into 4800 entries in the index order above, so levels
        /// compare element by element and code 3 can be searched for.
        /// </summary>
        static int[] Collision(Map map)
        {
            return Enumerable.Range(0, 80 * 60).Select(i => map.GetThisCode(i % 80 * 32, i / 80 * 32)).ToArray();
        }

        [Fact]
        public void ExitStairsFadeToANewLevelWithThePlayerAtItsEntry()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Map map = d.Map;
            int exit;
            // Regenerates with R until some tile has code 3, waiting for setPlayer as well as
            // doneGenerating each time.
            while ((exit = System.Array.IndexOf(Collision(map), 3)) < 0)
            {
                d.Press(Keys.R);
                d.RunUntil(() => map.doneGenerating && GameDriver.Get<bool>(d.Game, "setPlayer"));
            }
            int[] before = Collision(map);
            Player p = d.Game.player;
            p.x = exit % 80 * 32;
            p.y = exit / 80 * 32;

            // One frame on the stairs sets fade and ir to 1.
            d.Frames(1);
            Assert.Equal(1, d.Game.fade);
            Assert.Equal(1, d.Game.ir);
            // placed turns false and then true again, on a level whose codes differ from the old
            // one.
            d.RunUntil(() => !p.placed);
            d.RunUntil(() => p.placed);
            Assert.NotEqual(before, Collision(map));
            Assert.Equal(map.entry_x, p.x);
            Assert.Equal(map.entry_y, p.y);
            d.RunUntil(() => d.Game.fade == 0);
            Assert.Equal(0, d.Game.ir);
        }

        [Fact]
        public void RGeneratesANewLevelAndPlacesThePlayerAtItsEntry()
        {
            var d = new GameDriver();
            Map map = d.Map;
            int[] before = Collision(map);
            Player p = d.Game.player;
            // Starting from 0, 0 shows the final position comes from the new level's entry.
            p.x = p.y = 0;
            d.Press(Keys.R);
            d.RunUntil(() => map.doneGenerating && GameDriver.Get<bool>(d.Game, "setPlayer"));
            Assert.NotEqual(before, Collision(map));
            Assert.Equal(map.entry_x, p.x);
            Assert.Equal(map.entry_y, p.y);
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            var d = new GameDriver();
            d.Hold(Keys.Escape);
            // Run returns only once the game has exited.
            d.Game.Run();
        }
    }
}
