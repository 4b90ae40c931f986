/*
 * Equip toggle for the strongest armour shown. A use while unequipped unmarks every armour in the
 * inventory, marks this one, and sets the player's armour name to M.ARMOR; a use while equipped
 * resets the name to NOTHING and adef to 0.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    /// <summary>
    /// Body armour. Its adef (10) sets the DEF number shown in the menu, and OnUse gives the
    /// player the same 10.
    /// </summary>
    class ItemMagicArmor: Item
    {
        public ItemMagicArmor()
        {
            name = "Magic Armor";
            description = "The color scheme is horrid\n" +
                            "but it is brimming with\n" +
                            "magical energy.";
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_marmor);
            canEquip = true;
            isArmor = true;
            adef = 10;
        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            // The message reads equipped before it changes and replaces any textbox already open.
            if (!equipped) game.c_tb = new Textbox("You put on your " + name + "!\n", game.genFont, game.spr_textbox);
            else game.c_tb = new Textbox("You take off your " + name + "!\n", game.genFont, game.spr_textbox);
            if (!equipped)
            {
                // Clears the equipped mark on every armour slot, this item included, so that only
                // this one ends up marked.
                for (int i = 0; i < 24; i++)
                {
                    if (inv.itemSlots[i] != null)
                        if (inv.itemSlots[i].isArmor == isArmor) inv.itemSlots[i].equipped = false;
                }
                equipped = true;
                player.aname = "M.ARMOR";
                player.adef = adef;
            }
            else
            {
                equipped = false;
                player.aname = "NOTHING";
                player.adef = 0;
            }
        }
    }
}
