/*
 * A modal question box that stores two optional callbacks and runs the matching one when Yes or No
 * is pressed, with the Yes handler closing the box itself.
 */
using System;
using System.Windows.Forms;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// A question box with the buttons Yes and No; each runs its delegate (if given) and closes the box.
    /// </summary>
    internal class YesNoBox : MoneypolyBox
    {
        private EmptyDelegate m_OnYes;
        private EmptyDelegate m_OnNo;
        private MoneypolyButton m_YesButton;

        internal YesNoBox(EmptyDelegate a_OnYes, EmptyDelegate a_OnNo, string a_Text)
        {
            m_OnYes = a_OnYes;
            m_OnNo = a_OnNo;

            InitializeComponent();

            TitleLabel.Text = "@MoneyPoly";
            Label1.Text = a_Text;
            // Runs after the title, question and button texts are set, so that the whole box is
            // translated in one pass.
            Translator.Translate(this);
        }

        private void m_YesButton_Click(object sender, EventArgs e)
        {
            // Either delegate may be null; the button then only closes the box.
            if (m_OnYes != null)
            {
                m_OnYes();
            }
            Close();
        }

        /// <summary>
        /// The base closes the box on this button too.
        /// </summary>
        private void NoButton_Click(object sender, EventArgs e)
        {
            if (m_OnNo != null)
            {
                m_OnNo();
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_YesButton = new MoneypolyButton();
            this.SuspendLayout();
            // 
            // moneypolyButton1
            // 
            this.moneypolyButton1.Location = new System.Drawing.Point(54, 122);
            this.moneypolyButton1.Text = "@No";
            this.moneypolyButton1.Click += new System.EventHandler(this.NoButton_Click);
            // 
            // m_YesButton
            // 
            this.m_YesButton.BackColor = System.Drawing.Color.FromArgb(163, 201, 214);
            this.m_YesButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            this.m_YesButton.ForeColor = System.Drawing.Color.White;
            this.m_YesButton.Location = new System.Drawing.Point(245, 122);
            this.m_YesButton.Name = "YesButton";
            this.m_YesButton.Size = new System.Drawing.Size(97, 23);
            this.m_YesButton.TabIndex = 3;
            this.m_YesButton.Text = "@Yes";
            this.m_YesButton.ThemeColor = System.Drawing.Color.FromArgb(180, 39, 37);
            this.m_YesButton.Click += new System.EventHandler(this.m_YesButton_Click);
            // 
            // YesNoBox
            // 
            this.Controls.Add(this.m_YesButton);
            this.Name = "YesNoBox";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
