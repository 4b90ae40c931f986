/*
 * Drives the inventory with I, the arrows, Space, D and C through GameDriver, and with GiveItem
 * called directly, then checks itemSlots, the player's armour and hp, and the textbox messages.
 * The cursor moves over columns 0 to 5 and rows 0 to 3; one Right from the first slot reaches slot
 * 1, four reach slot 4.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using SFTDOTT.Items;
using Xunit;

namespace SFTDOTT.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// The names C gives, in the slot order they land in.
        /// </summary>
        static readonly string[] armour = { "Clothes", "Leather Armor", "Steel Armor", "Platinum Armor", "Magic Armor" };

        [Fact]
        public void IOpensThePanelWhoseCursorStaysInTheGrid()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Player p = d.Game.player;
            int x = p.x, y = p.y;
            d.OpenInventory();
            Assert.Equal(1, d.Game.ir);
            // Seven Rights and five Downs stop at column 5 and row 3, so the cursor halts at the
            // edges rather than wrapping.
            for (int i = 0; i < 7; i++) d.Press(Keys.Right);
            for (int i = 0; i < 5; i++) d.Press(Keys.Down);
            Assert.Equal(5, GameDriver.Get<int>(d.Inventory, "cx"));
            Assert.Equal(3, GameDriver.Get<int>(d.Inventory, "cy"));
            for (int i = 0; i < 7; i++) d.Press(Keys.Left);
            d.Press(Keys.Up);
            Assert.Equal(0, GameDriver.Get<int>(d.Inventory, "cx"));
            Assert.Equal(2, GameDriver.Get<int>(d.Inventory, "cy"));
            // Arrows used in the open inventory leave the player where it was.
            Assert.Equal(x, p.x);
            Assert.Equal(y, p.y);

            // Right after I, ir still reads 1; it drops to 0 only once the panel has shut, with
            // shown at 0.
            d.Press(Keys.I);
            Assert.Equal(1, d.Game.ir);
            d.RunUntil(() => d.Game.ir == 0);
            Assert.Equal(0, d.Inventory.shown);
        }

        [Fact]
        public void CGivesTheArmourSetAndAgainAddsToItsStacks()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            // One C fills the first five slots with one of each armour; the box shows the first
            // find and queues the other four.
            d.Press(Keys.C);
            Item[] slots = d.Inventory.itemSlots;
            Assert.Equal(armour, slots.Take(5).Select(i => i.name));
            Assert.All(slots.Take(5), i => Assert.Equal(1, i.stackSize));
            Assert.Equal("You found: Clothes x1!", d.Game.c_tb.message);
            Assert.Equal(armour.Skip(1).Select(n => "You found: " + n + " x1!"), d.Game.c_tb.messagebin);

            // A second C takes the same five stacks to 2 and leaves every later slot empty.
            d.Press(Keys.C);
            Assert.All(slots.Take(5), i => Assert.Equal(2, i.stackSize));
            Assert.All(slots.Skip(5), Assert.Null);
        }

        [Fact]
        public void SpaceEquipsOneArmourAtATimeAndTakesItOff()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            d.Press(Keys.C);
            d.CloseTextbox();
            Item[] slots = d.Inventory.itemSlots;
            Player p = d.Game.player;

            d.OpenInventory();
            // The cursor starts on slot 0, so Space wears the Clothes; adef is copied from the
            // item.
            d.Press(Keys.Space);
            Assert.Equal("You put on your Clothes!\n", d.Game.c_tb.message);
            Assert.Equal("CLOTHES", p.aname);
            Assert.Equal(slots[0].adef, p.adef);

            d.CloseTextbox();
            d.OpenInventory();
            for (int i = 0; i < 4; i++) d.Press(Keys.Right);
            d.Press(Keys.Space);
            Assert.Equal("M.ARMOR", p.aname);
            Assert.Equal(slots[4].adef, p.adef);
            // Only the slot just worn stays equipped.
            Assert.Equal(new[] { false, false, false, false, true }, slots.Take(5).Select(i => i.equipped));

            d.CloseTextbox();
            d.OpenInventory();
            // The cursor kept slot 4 across closing and reopening, so this Space takes the worn
            // Magic Armor off.
            d.Press(Keys.Space);
            Assert.Equal("You take off your Magic Armor!\n", d.Game.c_tb.message);
            Assert.Equal("NOTHING", p.aname);
            Assert.Equal(0, p.adef);
            Assert.False(slots[4].equipped);
        }

        [Fact]
        public void DDropsTheWholeStackUnderTheCursor()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            d.Press(Keys.C);
            d.Press(Keys.C);
            d.CloseTextbox();
            Item[] slots = d.Inventory.itemSlots;
            Player p = d.Game.player;

            d.OpenInventory();
            d.Press(Keys.Space);
            d.CloseTextbox();
            d.OpenInventory();
            // D removes the whole stack of 2 from slot 0, and since the Clothes were worn the
            // armour is cleared too.
            d.Press(Keys.D);
            Assert.Null(slots[0]);
            Assert.Equal("You dropped all the Clothess.", d.Game.c_tb.message);
            Assert.Equal("NOTHING", p.aname);
            Assert.Equal(0, p.adef);

            // GiveItem puts the potion into slot 0, the first empty slot.
            d.Inventory.GiveItem(d.Game, new ItemPotion(), 1);
            Assert.Same(slots[0], slots.First(i => i != null && i.name == "Potion"));
            d.CloseTextbox();
            d.OpenInventory();
            d.Press(Keys.D);
            Assert.Null(slots[0]);
            Assert.Equal("You dropped the Potion.", d.Game.c_tb.message);
            // The four armour stacks after slot 0 stay where they were.
            Assert.Equal(armour.Skip(1), slots.Skip(1).Take(4).Select(i => i.name));
        }

        [Fact]
        public void PotionsHealUpToMaxHpAndTheirSlotEmptiesWhenUsedUp()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Item[] slots = d.Inventory.itemSlots;
            Player p = d.Game.player;
            // Both potions stack in slot 0 and the hi-potion takes slot 1.
            d.Inventory.GiveItem(d.Game, new ItemPotion(), 2);
            d.Inventory.GiveItem(d.Game, new ItemHiPotion(d.Game.fntSegoe, d.Game.fntSegoeBold), 1);
            d.CloseTextbox();

            p.hp = 10;
            d.OpenInventory();
            // From 10 hp a potion gives 60, and the stack drops from 2 to 1.
            d.Press(Keys.Space);
            Assert.Equal(60, p.hp);
            Assert.Equal(1, slots[0].stackSize);
            Assert.Equal("You drank a Potion!\nRegained 50HP!", d.Game.c_tb.message);

            d.CloseTextbox();
            d.OpenInventory();
            // Another 50 from 60 would pass maxhp, so hp stops at maxhp; with its last potion
            // used, slot 0 empties.
            d.Press(Keys.Space);
            Assert.Equal(p.maxhp, p.hp);
            Assert.Null(slots[0]);

            // With maxhp at 200 nothing caps the hi-potion, so hp goes from 10 to 110.
            p.maxhp = 200;
            p.hp = 10;
            d.CloseTextbox();
            d.OpenInventory();
            d.Press(Keys.Right);
            d.Press(Keys.Space);
            Assert.Equal(110, p.hp);
            Assert.Null(slots[1]);
        }

        [Fact]
        public void AFullInventoryTakesNoNewItemButStillStacks()
        {
            var d = new GameDriver();
            d.SkipTutorial();
            Item[] slots = d.Inventory.itemSlots;
            // Distinct names fill all 24 slots and give the hi-potion nothing to stack with;
            // before keeps the same references.
            for (int i = 0; i < 24; i++) slots[i] = new ItemPotion().setName("Potion " + i);
            Item[] before = (Item[])slots.Clone();

            d.Inventory.GiveItem(d.Game, new ItemHiPotion(d.Game.fntSegoe, d.Game.fntSegoeBold), 1);
            Assert.Equal(before, slots);
            Assert.Equal("You don't have enough space to carry any more items!", d.Game.c_tb.message);

            // A potion named like slot 3 still stacks there with no free slot: 1 + 2 = 3.
            d.Inventory.GiveItem(d.Game, new ItemPotion().setName("Potion 3"), 2);
            Assert.Equal(before, slots);
            Assert.Equal(3, slots[3].stackSize);
        }
    }
}
