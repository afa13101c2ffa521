/*
 * Makes a WinForms window fill the whole primary screen and scales its child controls to match.
 * SetWinFullScreen records the form's size, strips the border, and resizes the window through the
 * Win32 SetWindowPos call to the width and height that GetSystemMetrics reports. It then divides
 * the new size by the old one and passes both ratios to ChangeSizeOfAllControls. That method walks
 * the control tree recursively and scales each control's bounds and font.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace MonopolXP.GUI
{
    class FullScreenAPI
    {
        private const int SM_CXSCREEN = 0;
        private const int SM_CYSCREEN = 1;
        private const int SWP_SHOWWINDOW = 64;
        /// <summary>
        /// A zero handle passed as hwndInsertAfter puts the window at the top of the Z order.
        /// </summary>
        private static IntPtr HWND_TOP = IntPtr.Zero;

        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(int which);

        [DllImport("user32.dll")]
        internal static extern void
            SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter,
            int X, int Y, int width, int height, uint flags);

        internal static int ScreenX
        {
            get
            {
                return GetSystemMetrics(SM_CXSCREEN);
            }
        }

        internal static int ScreenY
        {
            get
            {
                return GetSystemMetrics(SM_CYSCREEN);
            }
        }

        internal static void SetWinFullScreen(Form a_Form)
        {
            a_Form.SuspendLayout();
            // The sizes are kept as doubles so that the ratios at the call to
            // ChangeSizeOfAllControls are not cut by integer division.
            double originalWidth = a_Form.Width;
            double originalHeight = a_Form.Height;

            a_Form.FormBorderStyle = FormBorderStyle.None;
            SetWindowPos(a_Form.Handle, HWND_TOP, 0, 0, ScreenX, ScreenY, SWP_SHOWWINDOW);
            double newWidth = a_Form.Width;
            double newHeight = a_Form.Height;
            // For example, an 800 by 600 form on a 1600 by 1200 screen gives ratios of 2.0, so a
            // control at Left 10 with Width 100 becomes Left 20 and Width 200.
            ChangeSizeOfAllControls(a_Form, newWidth / originalWidth, newHeight / originalHeight);
            a_Form.TopMost = true;
            // Layout was suspended so the layout engine does not move controls while they are
            // scaled one by one.
            a_Form.ResumeLayout(false);
        }

        private static void ChangeSizeOfAllControls(Control a_Control, double a_WidthRatio, double a_HeightRatio)
        {
            foreach (Control control in a_Control.Controls)
            {
                control.Height = (int)Math.Round(control.Height * a_HeightRatio);
                control.Width = (int)Math.Round(control.Width * a_WidthRatio);
                control.Top = (int)Math.Round(control.Top * a_HeightRatio);
                control.Left = (int)Math.Round(control.Left * a_WidthRatio);
                control.BackgroundImageLayout = ImageLayout.Stretch;

                PictureBox pictureBox = control as PictureBox;
                if (pictureBox != null)
                {
                    pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                }

                ChangeSizeOfAllControls(control, a_WidthRatio, a_HeightRatio);
                //after the children, so that those that inherit this font are not scaled twice
                control.Font = new Font(control.Font.FontFamily.Name, (float)(int)Math.Round(control.Font.Size * a_HeightRatio), control.Font.Style);

            }
        }
    }
}
