using System;
using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The game's message box: a title bar, a text and an OK button that closes it.
    /// </summary>
    internal class MoneypolyBox : Form
    {
        private const string DEFAULT_TITLE = "@MoneyPoly";
        private const int FRAME_WIDTH = 2;

        protected MoneypolyButton moneypolyButton1;
        protected Label Label1;
        protected Label TitleLabel;

        internal MoneypolyBox()
        {
            InitializeComponent();
            Translator.Translate(this);
        }

        /// <summary>
        /// Shows a message box with the (translated) text and the default title.
        /// </summary>
        internal static void Show(string a_Text)
        {
            Show(a_Text, DEFAULT_TITLE);
        }

        /// <summary>
        /// Shows a message box with the (translated) text and title, and waits for OK as a message box does (called from
        /// another thread, the box opens on the window's thread).
        /// </summary>
        internal static void Show(string a_Text, string a_Title)
        {
            // The first open form is taken as the window that owns the GUI thread. With no form
            // open, the box is shown on the calling thread.
            Form guiForm = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (guiForm != null && guiForm.InvokeRequired)
            {
                // Invoke (not BeginInvoke) blocks the calling thread until the box is closed, so
                // callers still wait for OK.
                guiForm.Invoke(new ShowBoxDelegate(ShowBox), a_Text, a_Title);
            }
            else
            {
                ShowBox(a_Text, a_Title);
            }
        }

        private delegate void ShowBoxDelegate(string a_Text, string a_Title);

        private static void ShowBox(string a_Text, string a_Title)
        {
            MoneypolyBox box = new MoneypolyBox();
            // Null text or title is shown as empty rather than failing in translation.
            box.TitleLabel.Text = Translator.Translate(a_Title ?? string.Empty);
            box.SetText(Translator.Translate(a_Text ?? string.Empty));
            box.ShowDialog();
            box.Dispose();
        }

        /// <summary>
        /// Sets the text, and makes the box taller when the text does not fit.
        /// </summary>
        private void SetText(string a_Text)
        {
            Label1.Text = a_Text;
            // Measuring at the label's width with height 0 lets word wrapping decide the height. A
            // label 88 high whose text needs 120 gives extraHeight 32: the button moves from 122
            // to 154 and the client height from 158 to 190.
            Size needed = TextRenderer.MeasureText(a_Text, Label1.Font, new Size(Label1.Width, 0), TextFormatFlags.WordBreak);
            int extraHeight = needed.Height - Label1.Height;
            if (extraHeight > 0)
            {
                Label1.Height += extraHeight;
                moneypolyButton1.Top += extraHeight;
                ClientSize = new Size(ClientSize.Width, ClientSize.Height + extraHeight);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, FRAME_WIDTH);
        }

        private void moneypolyButton1_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.moneypolyButton1 = new MoneypolyButton();
            this.Label1 = new Label();
            this.TitleLabel = new Label();
            this.SuspendLayout();
            // 
            // TitleLabel
            // 
            this.TitleLabel.BackColor = System.Drawing.Color.FromArgb(180, 39, 37);
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.ForeColor = System.Drawing.Color.White;
            this.TitleLabel.Location = new System.Drawing.Point(4, 4);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(395, 22);
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.Color.Transparent;
            this.Label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.Label1.ForeColor = System.Drawing.Color.FromArgb(5, 11, 99);
            this.Label1.Location = new System.Drawing.Point(12, 28);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(379, 88);
            this.Label1.TabIndex = 1;
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // moneypolyButton1
            // 
            this.moneypolyButton1.BackColor = System.Drawing.Color.FromArgb(163, 201, 214);
            this.moneypolyButton1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            this.moneypolyButton1.ForeColor = System.Drawing.Color.White;
            this.moneypolyButton1.Location = new System.Drawing.Point(153, 122);
            this.moneypolyButton1.Name = "moneypolyButton1";
            this.moneypolyButton1.Size = new System.Drawing.Size(97, 23);
            this.moneypolyButton1.TabIndex = 2;
            this.moneypolyButton1.Text = "@OK";
            this.moneypolyButton1.ThemeColor = System.Drawing.Color.FromArgb(180, 39, 37);
            this.moneypolyButton1.Click += new System.EventHandler(this.moneypolyButton1_Click);
            // 
            // MoneypolyBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(163, 201, 214);
            this.ClientSize = new System.Drawing.Size(403, 158);
            this.Controls.Add(this.moneypolyButton1);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.TitleLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MoneypolyBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MoneyPoly";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
