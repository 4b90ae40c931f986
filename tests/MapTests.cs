/*
 * Generates 300 levels in turn and floods each outward from the entry, so any tile left unreached
 * must have code 1; also checks that RollDice(2) gives exactly the sums 2 to 12 over 600 rolls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

namespace SFTDOTT.Tests
{
    public class MapTests
    {
        [Fact]
        public void EveryWalkableTileOfAGeneratedLevelCanBeReachedFromTheEntry()
        {
            var map = new Map();
            var moves = new[] { (Map.dir.Left, -32, 0), (Map.dir.Right, 32, 0), (Map.dir.Up, 0, -32), (Map.dir.Down, 0, 32) };
            for (int level = 0; level < 300; level++)
            {
                // The test polls doneGenerating before reading the level.
                map.GenNewLevel();
                while (!map.doneGenerating) Thread.Sleep(1);

                // Walks the level as the player does, a tile at a time wherever GetCol lets it.
                var seen = new bool[80, 60];
                var todo = new Queue<(int, int)>();
                // seen counts in tiles while the queue holds pixel positions.
                seen[map.entry_x / 32, map.entry_y / 32] = true;
                todo.Enqueue((map.entry_x, map.entry_y));
                while (todo.Count > 0)
                {
                    var (x, y) = todo.Dequeue();
                    foreach (var (dir, dx, dy) in moves)
                    {
                        int nx = x + dx, ny = y + dy;
                        // 2560 and 1920 are 80 and 60 tiles of 32 pixels; GetCol is asked from the
                        // current tile in the direction of the move.
                        if (nx < 0 || ny < 0 || nx >= 2560 || ny >= 1920 || map.GetCol(dir, x, y) || seen[nx / 32, ny / 32]) continue;
                        seen[nx / 32, ny / 32] = true;
                        todo.Enqueue((nx, ny));
                    }
                }
                for (int tx = 0; tx < 80; tx++)
                    for (int ty = 0; ty < 60; ty++)
                        Assert.True(seen[tx, ty] || map.GetThisCode(tx * 32, ty * 32) == 1, "level " + level + ": tile " + tx + "," + ty + " can't be reached");
            }
        }

        [Fact]
        public void RollDiceSumsSixSidedDice()
        {
            var map = new Map();
            var sums = Enumerable.Range(0, 600).Select(i => map.RollDice(2)).Distinct().OrderBy(n => n);
            // Range(2, 11) is the eleven sums 2 through 12.
            Assert.Equal(Enumerable.Range(2, 11), sums);
        }
    }
}
