/*
 * Declares more item kinds that derive from Item. Most have empty constructors. The Hi Potion
 * fills in its own name, description, fonts, equipped flag and icon, and overrides OnUse to spend
 * one from its stack, open a message textbox on the game and heal the player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SFTDOTT.Items
{
    //skirt
    class ItemSkirt : Item
    {
        public ItemSkirt()
        {

        }
    }

    class ItemNotSword : Item
    {
        public ItemNotSword()
        {

        }
    }


    class ItemEssence : Item
    {
        public ItemEssence()
        {

        }
    }

    //sword
    class ItemSword : Item
    {
        public ItemSword()
        {

        }
    }

    public class ItemHiPotion : Item
    {
        public ItemHiPotion(SpriteFont nfont, SpriteFont bfont)
        {
            name = "Hi Potion";
            description = "Highly potent healer. \nDon't ask what's in it.";
            // Each setter's return value receives the next call, so the fonts, equipped flag and
            // shared icon are all set in one chained expression.
            setFonts(nfont, bfont).setEquipped(false).setIcon(ItemManager.itm_hipotion);

        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            // The guard keeps stackSize from going below zero.
            if (stackSize > 0) stackSize--;
            game.c_tb = new Textbox("You drank a " + name + "!\nRegained 100HP!",
                                       game.genFont,
                                       game.spr_textbox);
            // Healing is capped at maxhp. For example, with hp 30 and maxhp 80 this gives
            // Math.Min(80, 130) = 80.
            player.hp = Math.Min(player.maxhp, player.hp + 100);

        }
    }

    class ItemOldSword : Item
    {
        public ItemOldSword()
        {

        }
    }

    class ItemBroadSword : Item
    {
        public ItemBroadSword()
        {

        }
    }

    class ItemJavelin : Item
    {
        public ItemJavelin()
        {

        }
    }
   

}
