/*
 * A user control that draws its assigned image centered on itself and paints no background, so
 * what lies behind it stays visible around the image. Setting Image recreates the window handle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MonopolXP.GUI.General
{
    internal class TransparentPictureBox : UserControl
    {
        Image m_Image = null;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window style bit to the parameters used whenever the handle is
                // created.
                cp.ExStyle |= 0x20;
                return cp;
            } // get            
        } // CreateParams

        protected override void OnPaint(PaintEventArgs e)
        {            
            // Centers by subtracting half sizes: a 100-wide control with a 40-wide image gives x =
            // 50 - 20 = 30, and integer division drops odd halves.
            if (m_Image != null)
                e.Graphics.DrawImage(m_Image, Width / 2 - m_Image.Width / 2, Height / 2 - m_Image.Height / 2); 
        } // OnPaint        

        protected override void OnPaintBackground(PaintEventArgs e)
        {            
        } // OnPaintBackground

        internal Image Image
        {
            get { return m_Image; } 
            set
            {
                m_Image = value;
                // The new handle is built from CreateParams again, so the added style bit stays
                // set.
                RecreateHandle();
            } // Image
        }
    } // class TransparentPictureBox
} // namespace MonopolXP.GUI.General
