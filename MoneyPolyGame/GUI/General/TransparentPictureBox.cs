using System.Drawing;
using System.Windows.Forms;

namespace MonopolXP.GUI.General
{
    internal class TransparentPictureBox : UserControl
    {
        Image _image = null;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            } // get            
        } // CreateParams

        protected override void OnPaint(PaintEventArgs e)
        {            
            if (_image != null)
                e.Graphics.DrawImage(_image, Width / 2 - _image.Width / 2, Height / 2 - _image.Height / 2); 
        } // OnPaint        

        protected override void OnPaintBackground(PaintEventArgs e)
        {            
        } // OnPaintBackground

        internal Image Image
        {
            get { return _image; } 
            set
            {
                _image = value;
                RecreateHandle();
            } // Image
        }
    } // class TransparentPictureBox
} // namespace MonopolXP.GUI.General
