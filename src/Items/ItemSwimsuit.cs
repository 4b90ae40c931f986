/*
 * Item subclass whose empty constructor leaves all inherited fields unset.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    class ItemSwimsuit: Item
    {
        public ItemSwimsuit()
        {

        }
    }
}
