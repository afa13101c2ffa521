using System;
using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    /// <summary>
    /// The confirmation before a sale, opened in the centre of the screen. "Yes" runs the sale,
    /// "No" closes; with "don't show again" checked, a "Yes" also turns this warning off (ShouldShowForm).
    /// </summary>
    internal abstract class WarningForm : Form
    {
        private const int FRAME_WIDTH = 2;

        private static bool m_ShowHalfPriceForm = true;

        private EmptyDelegate m_Action;

        protected Label m_WarningLabel;
        protected TransparentLabel m_QuestionLabel;
        private CheckBox m_DontShowAgainCheckBox;
        private MoneypolyButton m_ConfirmButton;
        private MoneypolyButton m_CancelButton;

        protected WarningForm(IButtonControl a_ConfirmButton, EmptyDelegate a_Action)
        {
            m_Action = a_Action;

            InitializeComponent();
            Translator.Translate(this);
        }

        /// <summary>
        /// Whether the half-price warning is to be shown before a sale.
        /// </summary>
        internal static bool ShowHalfPriceForm
        {
            get
            {
                return m_ShowHalfPriceForm;
            }
            set
            {
                m_ShowHalfPriceForm = value;
            }
        }

        /// <summary>
        /// The flag of this kind of warning: false once the user chose not to see it again.
        /// </summary>
        protected abstract bool ShouldShowForm { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GUIUtilities.ForceCenterScreen(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, FRAME_WIDTH);
        }

        private void m_ConfirmButton_Click(object sender, EventArgs e)
        {
            if (m_DontShowAgainCheckBox.Checked)
            {
                ShouldShowForm = false;
            }
            if (m_Action != null)
            {
                m_Action();
            }
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_WarningLabel = new Label();
            this.m_QuestionLabel = new TransparentLabel();
            this.m_DontShowAgainCheckBox = new CheckBox();
            this.m_ConfirmButton = new MoneypolyButton();
            this.m_CancelButton = new MoneypolyButton();
            this.SuspendLayout();
            // 
            // m_WarningLabel
            // 
            this.m_WarningLabel.BackColor = Color.Transparent;
            this.m_WarningLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.m_WarningLabel.ForeColor = Color.FromArgb(5, 11, 99);
            this.m_WarningLabel.Location = new Point(12, 10);
            this.m_WarningLabel.Name = "WarningLabel";
            this.m_WarningLabel.Size = new Size(306, 36);
            this.m_WarningLabel.TabIndex = 0;
            this.m_WarningLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // m_QuestionLabel
            // 
            this.m_QuestionLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.m_QuestionLabel.ForeColor = Color.FromArgb(5, 11, 99);
            this.m_QuestionLabel.Location = new Point(12, 46);
            this.m_QuestionLabel.Name = "QuestionLabel";
            this.m_QuestionLabel.Size = new Size(306, 36);
            this.m_QuestionLabel.TabIndex = 1;
            this.m_QuestionLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // m_DontShowAgainCheckBox
            // 
            this.m_DontShowAgainCheckBox.BackColor = Color.Transparent;
            this.m_DontShowAgainCheckBox.Font = new Font("Arial", 8.25F);
            this.m_DontShowAgainCheckBox.ForeColor = Color.FromArgb(5, 11, 99);
            this.m_DontShowAgainCheckBox.Location = new Point(12, 86);
            this.m_DontShowAgainCheckBox.Name = "DontShowAgainCheckBox";
            this.m_DontShowAgainCheckBox.Size = new Size(306, 20);
            this.m_DontShowAgainCheckBox.TabIndex = 2;
            this.m_DontShowAgainCheckBox.Text = "@Don't show this message again";
            // 
            // m_ConfirmButton
            // 
            this.m_ConfirmButton.BackColor = Color.FromArgb(163, 201, 214);
            this.m_ConfirmButton.Font = new Font("Arial", 11.25F, FontStyle.Bold);
            this.m_ConfirmButton.ForeColor = Color.White;
            this.m_ConfirmButton.Location = new Point(40, 114);
            this.m_ConfirmButton.Name = "ConfirmButton";
            this.m_ConfirmButton.Size = new Size(110, 25);
            this.m_ConfirmButton.TabIndex = 3;
            this.m_ConfirmButton.Text = "@Yes";
            this.m_ConfirmButton.ThemeColor = Color.FromArgb(180, 39, 37);
            this.m_ConfirmButton.Click += new EventHandler(this.m_ConfirmButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.BackColor = Color.FromArgb(163, 201, 214);
            this.m_CancelButton.Font = new Font("Arial", 11.25F, FontStyle.Bold);
            this.m_CancelButton.ForeColor = Color.White;
            this.m_CancelButton.Location = new Point(180, 114);
            this.m_CancelButton.Name = "CancelButton";
            this.m_CancelButton.Size = new Size(110, 25);
            this.m_CancelButton.TabIndex = 4;
            this.m_CancelButton.Text = "@No";
            this.m_CancelButton.ThemeColor = Color.FromArgb(180, 39, 37);
            this.m_CancelButton.Click += new EventHandler(this.m_CancelButton_Click);
            // 
            // WarningForm
            // 
            this.AcceptButton = this.m_ConfirmButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(163, 201, 214);
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new Size(330, 150);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_ConfirmButton);
            this.Controls.Add(this.m_DontShowAgainCheckBox);
            this.Controls.Add(this.m_QuestionLabel);
            this.Controls.Add(this.m_WarningLabel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "WarningForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "MoneyPoly";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
