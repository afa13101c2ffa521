using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.XPath;

namespace MonopolXP.GUI.General
{
    /// <summary>
    /// Places controls as the layouts of MetaData say, and small drawing helpers.
    /// </summary>
    internal static class GUIUtilities
    {
        private const string CONTROL_ELEMENT = "Control";

        /// <summary>
        /// The horizontal resolution of the control's screen (the fonts are scaled by DpiX / 96), read through a graphics
        /// object that is released at once.
        /// </summary>
        internal static float GetDpiX(Control a_Control)
        {
            using (Graphics graphics = a_Control.CreateGraphics())
            {
                return graphics.DpiX;
            }
        }

        /// <summary>
        /// Applies the layout that MetaData holds for the control's name, if any.
        /// </summary>
        internal static void ArrangeControl(Control a_Control)
        {
            // Only controls whose Name has a layout in MetaData change. The rest keep their
            // designer layout.
            XPathNavigator layout = MetaData.Instance.GetFormLayout(a_Control.Name);
            if (layout != null)
            {
                ArrangeComponents(layout, a_Control);
            }
        }

        /// <summary>
        /// Applies every &lt;Control Name=".." Left Top Width Height Visible Image MouseOverImage /&gt; child of the node
        /// to the control of that name inside a_Control (or to a_Control itself). Missing attributes are left as they are.
        /// </summary>
        internal static void ArrangeComponents(XPathNavigator a_Node, Control a_Control)
        {
            if (a_Node == null)
            {
                return;
            }

            XPathNodeIterator children = a_Node.SelectChildren(CONTROL_ELEMENT, string.Empty);
            while (children.MoveNext())
            {
                XPathNavigator child = children.Current;
                // A child with no Name, or with a name not found, is skipped. When several
                // descendants share the name, only the first one Find returns is laid out.
                Control target = FindControl(a_Control, child.GetAttribute("Name", string.Empty));
                if (target != null)
                {
                    ApplyLayout(child, target);
                }
            }
        }

        /// <summary>
        /// Centres the form on the screen it is on.
        /// </summary>
        internal static void ForceCenterScreen(Form a_Form)
        {
            // Manual must be set so that showing the form keeps this Location. A 1920×1040 working
            // area and an 800×600 form give (560, 220). A form larger than the area gets a
            // negative offset.
            Rectangle area = Screen.FromControl(a_Form).WorkingArea;
            a_Form.StartPosition = FormStartPosition.Manual;
            a_Form.Location = new Point(
                area.Left + ((area.Width - a_Form.Width) / 2),
                area.Top + ((area.Height - a_Form.Height) / 2));
        }

        /// <summary>
        /// Draws a frame a_Width pixels wide along the inner edge of the control's client area.
        /// </summary>
        internal static void DrawFrame(PaintEventArgs a_Args, Control a_Control, int a_Width)
        {
            Rectangle area = a_Control.ClientRectangle;
            // A BackColor with zero alpha is replaced by SystemColors.Control before it is
            // darkened.
            Color background = a_Control.BackColor.A == 0 ? SystemColors.Control : a_Control.BackColor;
            using (Pen pen = new Pen(ControlPaint.DarkDark(background)))
            {
                // Each ring lies one pixel inside the previous one. Width and height are reduced
                // by 1 because DrawRectangle covers width + 1 pixels. The loop stops on small
                // controls: a width of 3 on a control 4 pixels high draws 2 rings.
                for (int i = 0; i < a_Width && (2 * i) < area.Width && (2 * i) < area.Height; i++)
                {
                    a_Args.Graphics.DrawRectangle(pen, area.Left + i, area.Top + i, area.Width - 1 - (2 * i),
                        area.Height - 1 - (2 * i));
                }
            }
        }

        private static Control FindControl(Control a_Control, string a_Name)
        {
            if (string.IsNullOrEmpty(a_Name))
            {
                return null;
            }

            // The container itself matches by its own name before its descendants are searched.
            if (a_Name == a_Control.Name)
            {
                return a_Control;
            }

            Control[] found = a_Control.Controls.Find(a_Name, true);
            return found.Length > 0 ? found[0] : null;
        }

        private static void ApplyLayout(XPathNavigator a_Layout, Control a_Target)
        {
            // Values are trimmed and parsed with invariant culture. A non-integer throws
            // FormatException, which stops this element and all later children.
            string value = a_Layout.GetAttribute("Left", string.Empty);
            if (value.Length > 0)
            {
                a_Target.Left = ParseInt(value);
            }

            value = a_Layout.GetAttribute("Top", string.Empty);
            if (value.Length > 0)
            {
                a_Target.Top = ParseInt(value);
            }

            value = a_Layout.GetAttribute("Width", string.Empty);
            if (value.Length > 0)
            {
                a_Target.Width = ParseInt(value);
            }

            value = a_Layout.GetAttribute("Height", string.Empty);
            if (value.Length > 0)
            {
                a_Target.Height = ParseInt(value);
            }

            value = a_Layout.GetAttribute("Visible", string.Empty);
            if (value.Length > 0)
            {
                // bool.Parse takes "true" or "false" in any case and throws on anything else.
                a_Target.Visible = bool.Parse(value.Trim());
            }

            value = a_Layout.GetAttribute("Image", string.Empty);
            if (value.Length > 0)
            {
                // The bitmap comes from the shared cache, so every control that names the same
                // path holds the same instance.
                SetImage(a_Target, ImageUtils.Instance.GetBitmap(value));
            }

            value = a_Layout.GetAttribute("MouseOverImage", string.Empty);
            // MouseOverImage is ignored on anything but a StateButton.
            if (value.Length > 0 && a_Target is StateButton)
            {
                ((StateButton)a_Target).MouseOverImage = ImageUtils.Instance.GetBitmap(value);
            }
        }

        private static void SetImage(Control a_Target, Image a_Image)
        {
            if (a_Target is StateButton)
            {
                ((StateButton)a_Target).RegularImage = a_Image;
            }
            else if (a_Target is PictureBox)
            {
                ((PictureBox)a_Target).Image = a_Image;
            }
            else if (a_Target is TransparentPictureBox)
            {
                ((TransparentPictureBox)a_Target).Image = a_Image;
            }
            else
            {
                // A control of none of the above types gets the image as a stretched background.
                a_Target.BackgroundImage = a_Image;
                a_Target.BackgroundImageLayout = ImageLayout.Stretch;
            }
        }

        private static int ParseInt(string a_Value)
        {
            return int.Parse(a_Value.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
