using System.Drawing;
using System.Windows.Forms;

namespace MonopolXP.GUI.General
{
    /// <summary>
    /// A label whose background shows its parent through (unless a BackColor is given).
    /// </summary>
    internal class TransparentLabel : Label
    {
        /// <summary>
        /// The constructor makes the label see-through by default; a BackColor set later replaces
        /// Color.Transparent, and any alpha above 0 switches the sibling-picture painting off.
        /// </summary>
        internal TransparentLabel()
        {
            // The transparent-background style has to be on before Color.Transparent is assigned
            // on the next line, so keep these two steps in this order.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        /// <summary>
        /// true: the text is aligned to the right side of the label; false: to the left.
        /// </summary>
        internal bool AlignToRight
        {
            set
            {
                TextAlign = value ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            }
        }

        /// <summary>
        /// Besides the parent's background, paints the pictures of the sibling PictureBoxes under the label, so
        /// that a transparent label over a background picture shows that picture.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Sibling pictures are painted only when the back color is fully transparent (alpha 0)
            // and the label has a parent whose Controls can be searched.
            if (BackColor.A == 0 && Parent != null)
            {
                PaintPicturesBelow(e.Graphics);
            }
        }

        private void PaintPicturesBelow(Graphics a_Graphics)
        {
            Control.ControlCollection siblings = Parent.Controls;
            // A larger child index is lower in the z-order, so only siblings with an index above
            // ownIndex lie beneath this label.
            int ownIndex = siblings.GetChildIndex(this);

            // Index 0 is the top of the z-order: paint from the bottom up to the control just under the label.
            for (int i = siblings.Count - 1; i > ownIndex; i--)
            {
                PictureBox picture = siblings[i] as PictureBox;
                if (picture != null && picture.Visible && picture.Image != null && picture.Bounds.IntersectsWith(Bounds))
                {
                    // A stretched picture fills its whole bounds; in every other size mode the
                    // image is drawn at its own size from the picture's top-left corner.
                    Rectangle target = picture.SizeMode == PictureBoxSizeMode.StretchImage
                        ? picture.Bounds
                        : new Rectangle(picture.Location, picture.Image.Size);
                    // This moves parent coordinates into label coordinates. For example, a picture
                    // at (100, 50) under a label at (120, 60) is drawn at (-20, -10).
                    target.Offset(-Left, -Top);
                    a_Graphics.DrawImage(picture.Image, target);
                }
            }
        }

        /// <summary>
        /// Repaints the control and all its children at once (after a change under transparent labels).
        /// </summary>
        internal static void RefreshControl(Control a_Control)
        {
            RefreshControl(a_Control, true);
        }

        /// <summary>
        /// Repaints the control now; its children too when a_IncludeChildren is true.
        /// </summary>
        internal static void RefreshControl(Control a_Control, bool a_IncludeChildren)
        {
            if (a_Control == null || a_Control.IsDisposed)
            {
                return;
            }

            // Invalidate only queues the repaint. Update then paints it right away, before this
            // method returns.
            a_Control.Invalidate(a_IncludeChildren);
            a_Control.Update();
        }
    }
}
