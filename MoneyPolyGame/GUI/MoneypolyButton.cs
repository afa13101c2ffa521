using System.Drawing;
using System.Windows.Forms;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The game's flat button: its face is painted in the theme color, BackColor is only the color around it.
    /// </summary>
    internal class MoneypolyButton : Button
    {
        private Color m_ThemeColor;

        internal MoneypolyButton()
        {
            FlatStyle = FlatStyle.Flat;
            // This default applies until a caller sets ThemeColor.
            ThemeColor = Color.FromArgb(180, 39, 37);
        }

        /// <summary>
        /// The face color of the button; the border, the mouse over and the pressed colors are derived from it.
        /// </summary>
        internal Color ThemeColor
        {
            set
            {
                m_ThemeColor = value;
                // This overwrites any BackColor set earlier, so designer code that sets BackColor
                // before ThemeColor ends with the theme color.
                BackColor = m_ThemeColor;
                FlatAppearance.BorderColor = ControlPaint.Dark(m_ThemeColor);
                FlatAppearance.MouseOverBackColor = ControlPaint.Light(m_ThemeColor);
                // Pressed uses the same dark shade as the border.
                FlatAppearance.MouseDownBackColor = ControlPaint.Dark(m_ThemeColor);
            }
        }
    }
}
