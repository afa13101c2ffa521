/*
 * Static helpers for WinForms controls: making a control drag its window, trimming a control's
 * corners with a clip region, and changing controls from any thread. Each "BeginInvoke" wrapper
 * posts its private worker to the UI thread through the shared m_Control, so m_Control must be
 * assigned before any of them is called. Image helpers load a bitmap, resize the picture box to
 * fit it, then recolour pixels and make the top-left pixel's colour transparent.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MonopolXP.GUI.General
{
    internal class GUIFunctions
    {
        #region Declarations

        /// <summary>
        /// Shared control whose thread every BeginInvoke wrapper marshals onto; it is read, never
        /// set, in this class.
        /// </summary>
        static internal Control m_Control;

        [DllImport("user32", EntryPoint = "SendMessage")]
        internal static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32", EntryPoint = "ReleaseCapture")]
        internal static extern int ReleaseCapture();

        /// <summary>
        /// Maps each draggable control to the window handle that receives the drag message when it
        /// is moved.
        /// </summary>
        static Dictionary<Control, int> m_ControlToParentHandle=new Dictionary<Control,int>();

        #endregion

        #region Dragable control functions

        /// <summary>
        /// Dictionary.Add throws if the same control is registered twice.
        /// </summary>
        internal static void MakeControlDragable(Control a_Control, int a_Handle)
        {
            m_ControlToParentHandle.Add(a_Control,a_Handle);
            a_Control.MouseMove += new MouseEventHandler(DragableControl_MouseMove);

        }

        /// <summary>
        /// Clips the control to its rectangle with reshaped corners. Each corner adds an arc and a
        /// small triangle over the rectangle, and the region is built from the path's default
        /// alternate fill, where overlaps cancel. Sizes differ per corner: with a_Rad = 20 the
        /// top-left arc is 16 wide with 8-pixel triangle legs, bottom-left 20 with 10, bottom-right
        /// 24 with 12, top-right 20 with 10.
        /// </summary>
        internal static void MakeTransparent(Control a_ctrl, int a_Rad)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

            gp.AddRectangle(new Rectangle(0, 0, a_ctrl.Width, a_ctrl.Height));

            gp.AddArc(0, 0, a_Rad - 4, a_Rad - 4, 180, 90);
            gp.AddPolygon(new Point[] { new Point(0, 0), new Point(0, (a_Rad - 4) / 2), new Point((a_Rad - 4) / 2, 0) });

            gp.AddArc(0, a_ctrl.Height - a_Rad, a_Rad, a_Rad, 90, 90);
            gp.AddPolygon(new Point[] { new Point(0, a_ctrl.Height - a_Rad / 2), new Point(0, a_ctrl.Height), new Point(a_Rad / 2, a_ctrl.Height) });

            gp.AddArc(a_ctrl.Width - a_Rad - 4, a_ctrl.Height - a_Rad - 4, a_Rad + 4, a_Rad + 4, 0, 90);
            gp.AddPolygon(new Point[] { new Point(a_ctrl.Width - (a_Rad + 4) / 2, a_ctrl.Height), new Point(a_ctrl.Width, a_ctrl.Height), new Point(a_ctrl.Width, a_ctrl.Height - (a_Rad + 4) / 2) });

            gp.AddArc(a_ctrl.Width - a_Rad, 0, a_Rad, a_Rad, 270, 90);
            gp.AddPolygon(new Point[] { new Point(a_ctrl.Width - a_Rad / 2, 0), new Point(a_ctrl.Width, 0), new Point(a_ctrl.Width, a_Rad / 2) });


            // The old region is disposed only after the new one is assigned, so the control never
            // points at a disposed region.
            Region oldRegion = a_ctrl.Region;
            a_ctrl.Region = new Region(gp);
            gp.Dispose();
            if (oldRegion != null)
                oldRegion.Dispose();
        }

        /// <summary>
        /// Only a left-button move starts the drag; releasing mouse capture first lets the target
        /// window take the message.
        /// </summary>
        private static void DragableControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                // The sender must be registered through MakeControlDragable, or the dictionary
                // lookup throws.
                SendMessage(m_ControlToParentHandle[sender as Control], 0xA1, 0x002, 0);
            }

        }

        #endregion

        #region Control modification functions

        /// <summary>
        /// this function is used to change  the visibility of controls
        /// </summary>
        internal static void ChangeVisibilityBeginInvoke(Control a_Control,bool a_Show)
        {
           // Without a created handle the call is dropped, since BeginInvoke needs a handle.
           if (m_Control.IsHandleCreated)
            {
                if (m_Control.InvokeRequired)
                {
                    m_Control.BeginInvoke(new ChangeVisibilityDelegate(ChangeVisibility), new object[] { a_Control, a_Show });
                }
                else
                {
                    ChangeVisibility(a_Control, a_Show);
                }

            }
        }

        /// <summary>
        /// changes the visibility of the given control
        /// </summary>
        /// <param name="a_Control">control to be altered</param>
        /// <param name="a_Show">set the visibility to</param>
        private static void ChangeVisibility(Control a_Control, bool a_Show)
        {
            a_Control.Visible = a_Show;
        }

        /// <summary>
        /// Unlike the visibility wrapper, this one does not check the handle first.
        /// </summary>
        internal static void ChangeControlTextBeginInvoke(Button a_Control, string a_Text)
        {
            if (m_Control.InvokeRequired)
            {
                m_Control.BeginInvoke(new ChangeControlTextDelegate(ChangeControlText), new object[] { a_Control, a_Text });
            }
            else
            {
                ChangeControlText(a_Control, a_Text);
            }
        }

        private static void ChangeControlText(Button a_Control, string a_Text)
        {
            a_Control.Text = a_Text;
        }

        internal static void SendToBackBeginInvoke(Control a_Control)
        {            
           // Always posts asynchronously, even when already on the UI thread.
           m_Control.BeginInvoke(new ControlDelegate(SendToBack), new object[] { a_Control});
        }

        private static void SendToBack(Control a_Control)
        {
            a_Control.SendToBack();
        }


        internal static void ChangeImageBeginInvoke(TransparentPictureBox a_PictureBox, string a_PictureLocation, Color a_SourceColor, Color a_TargetColor)
        {
            // A disposed m_Control silently drops the update.
            if (!m_Control.IsDisposed)
            {
                if (m_Control.InvokeRequired)
                {
                    m_Control.BeginInvoke(new ChangeImageDelegate(ChangeImage), new object[] { a_PictureBox, a_PictureLocation, a_SourceColor, a_TargetColor });
                }
                else
                {
                    ChangeImage(a_PictureBox, a_PictureLocation, a_SourceColor, a_TargetColor);
                }
            }
        }

        internal static void ChangeImage(TransparentPictureBox a_PictureBox, string a_PictureLocation, Color a_SourceColor, Color a_TargetColor)
        {
                // Width and height are taken from the loaded image, so the box is resized to the
                // file's pixel size.
                a_PictureBox.Image = new Bitmap(a_PictureLocation);
                a_PictureBox.Width = a_PictureBox.Image.Width;
                a_PictureBox.Height = a_PictureBox.Image.Height;

                // Recolouring, and the transparency that comes with it, is skipped only when both
                // colours are white.
                if(a_SourceColor != Color.White || a_TargetColor != Color.White)
                ChangeImageColor((Bitmap)a_PictureBox.Image, a_SourceColor, a_TargetColor);

        }


        internal static void MovePlayerBeginInvoke(PlayerLayout a_PlayerLayout, CardLayout a_CardLayout)
        {
            if (!m_Control.IsDisposed)
            {
                // Always queued, so callers return before the card layout moves the player.
                m_Control.BeginInvoke(new MovePlayerDelegate(MovePlayer), new object[] { a_PlayerLayout, a_CardLayout });
            }
        }

        private static void MovePlayer(PlayerLayout a_PlayerLayout, CardLayout a_CardLayout)
        {
            a_CardLayout.MovePlayer(a_PlayerLayout);
        }


        /// <summary>
        /// Visits every pixel by GetPixel and SetPixel, so cost grows with width times height.
        /// </summary>
        internal static void ChangeImageColor(Bitmap a_Bitmap, Color a_SourceColor, Color a_TargetColor)
        {
            for (int i = 0; i < a_Bitmap.Width; i++)
            {
                for (int j = 0; j < a_Bitmap.Height; j++)
                {
                    if (IsEqual(a_Bitmap.GetPixel(i, j), a_SourceColor))
                    {
                        a_Bitmap.SetPixel(i, j, a_TargetColor);
                    }
                }
            }

            // Reads the top-left pixel after replacement: if it matched the source colour it is
            // now the target colour, and every target-coloured pixel becomes transparent.
            a_Bitmap.MakeTransparent(a_Bitmap.GetPixel(0, 0));
        }

        private static bool IsEqual(Color a_FirstColor, Color a_SecondColor)
        {
            // Alpha is ignored, so a semi-transparent pixel with the same RGB still matches.
            return (a_FirstColor.R == a_SecondColor.R && a_FirstColor.G == a_SecondColor.G && a_FirstColor.B == a_SecondColor.B);
        }
        #endregion
    }
}
