/*
 * Consumable healing item: each use takes one from its stack and restores 50 HP, capped at the
 * player's maximum.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    public class ItemPotion: Item
    {
        public ItemPotion()
        {
            name = "Potion";
            description = "Your common or garden healing \n" +
                           "potion.\n" +
                           "Keep away from children.";
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_potion);
        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            // The count never goes below 0; at 0 the inventory clears the slot.
            if (stackSize > 0) stackSize--;
            game.c_tb = new Textbox("You drank a " + name + "!\n" + "Regained 50HP!", game.genFont, game.spr_textbox);
            // For example, hp 80 of 100 becomes min(100, 130) = 100.
            player.hp = Math.Min(player.maxhp, player.hp + 50);
        }
    }
}
