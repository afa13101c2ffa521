/*
 * Delegate signatures for GUI work on Windows Forms controls (running on a control, button text,
 * visibility, moving a player layout, recoloured images), plus a drawing-direction enum.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MonopolXP.GUI.General
{
    internal delegate void ControlDelegate(Control a_Control);
    internal delegate void ChangeControlTextDelegate(Button a_Control, string a_Text);
    internal delegate void ChangeVisibilityDelegate(Control a_Control, bool a_Show);

    internal delegate void MovePlayerDelegate(PlayerLayout a_PlayerLayout, CardLayout a_CardLayout);

    /// <summary>
    /// Members start at 1, so default(DrawMode) is 0 and matches no named member.
    /// </summary>
    internal enum DrawMode
    {
        BottomUp = 1,
        TopBottom = 2,
        Regular = 3
    }

    internal delegate void ChangeImageDelegate(TransparentPictureBox a_PictureBox, string a_PictureLocation, Color a_SourceColor, Color a_TargetColor);
}
