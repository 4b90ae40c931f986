/*
 * Declares four item kinds that derive from Item, each with an empty constructor, so none of them
 * adds fields or behaviour beyond what the base class supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SFTDOTT.Items
{
    //redbull
    class ItemRedBull : Item
    {
        public ItemRedBull()
        {

        }
    }
    //elixer
    class ItemElixir : Item
    {
        public ItemElixir()
        {

        }
    }

    class ItemCreditCard : Item
    {
        public ItemCreditCard()
        {

        }
    }

    class ItemCoffee : Item
    {
        public ItemCoffee()
        {

        }
    }

}
