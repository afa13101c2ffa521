/*
 * Callback signatures for the GUI (two flags, a player with a count, no arguments), plus a
 * listener interface for card additions and removals.
 */
using System.Windows.Forms;

namespace MonopolXP.GUI
{
    internal delegate void BooleanDelegate(bool a_Bool, bool a_Bool2);
    internal delegate void MovePlayerByCountDelegate(Player a_Player, int a_Count);
    internal delegate void EmptyDelegate();
    internal interface ICardSelctionListenerInterface
    {
        void CardAdded(PropertyCard a_Card);
        void CardRemoved(PropertyCard a_Card);
    }
}
