/*
 * Shows a yes/no confirmation dialog for bank rub. Yes runs the delegate handed to the constructor
 * and then closes the form, while No only closes it. The constructor stores the delegate, builds
 * the controls, sets the prompt and then translates the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MonopolXP.GUI
{
    internal class BankRubForm : MoneypolyBox
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Called once for each Yes click. It is not checked for null, so a null delegate throws
        /// when Yes is clicked.
        /// </summary>
        private EmptyDelegate m_BankRubDelegate;
        private MoneypolyButton moneypolyButton2;

        /// <summary>
        /// Konstructor
        /// </summary>
        /// <param name="a_BankRubDelegate">Делегат който се извиква при натискането на бутона YES</param>
        internal BankRubForm(EmptyDelegate a_BankRubDelegate)
        {
            m_BankRubDelegate = a_BankRubDelegate;
            StartPosition = FormStartPosition.CenterScreen;

            InitializeComponent();

            // Set after InitializeComponent, once the label has been laid out.
            Label1.Text = "@Are you sure that you want to bank rub?";

            // Runs last so it covers the prompt and the button texts set above.
            global::General.Translator.Translate(this);
        }

        /// <summary>
        /// Когато бутона 'YES' се натисне
        /// </summary>
        private void moneypolyButton2_Click(object sender, System.EventArgs e)
        {
            // The action completes before the dialog closes.
            m_BankRubDelegate();
            Close();
        }

        /// <summary>
        /// Когато бутона 'NO' се натисне
        /// </summary>
        private void moneypolyButton1_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            moneypolyButton2 = new MoneypolyButton();
            SuspendLayout();
            // 
            // moneypolyButton1
            // 
            moneypolyButton1.Location = new System.Drawing.Point(54, 122);
            moneypolyButton1.Size = new System.Drawing.Size(97, 23);
            moneypolyButton1.Text = "@No";
            moneypolyButton1.Click += new System.EventHandler(moneypolyButton1_Click);
            // 
            // Label1
            // 
            Label1.Size = new System.Drawing.Size(379, 93);
            // 
            // TitleLabel
            // 
            TitleLabel.Size = new System.Drawing.Size(395, 22);
            // 
            // moneypolyButton2
            // 
            moneypolyButton2.BackColor = System.Drawing.Color.FromArgb(163, 201, 214);
            moneypolyButton2.DialogResult = System.Windows.Forms.DialogResult.OK;
            moneypolyButton2.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            moneypolyButton2.ForeColor = System.Drawing.Color.White;
            moneypolyButton2.Location = new System.Drawing.Point(245, 122);
            moneypolyButton2.Name = "moneypolyButton2";
            moneypolyButton2.Size = new System.Drawing.Size(97, 23);
            moneypolyButton2.TabIndex = 4;
            moneypolyButton2.Text = "@Yes";
            moneypolyButton2.ThemeColor = System.Drawing.Color.FromArgb(180, 39, 37);
            moneypolyButton2.Click += new System.EventHandler(moneypolyButton2_Click);
            // 
            // BankRubForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(403, 158);
            Controls.Add(moneypolyButton2);
            Name = "BankRubForm";
            Controls.SetChildIndex(moneypolyButton2, 0);
            Controls.SetChildIndex(TitleLabel, 0);
            Controls.SetChildIndex(moneypolyButton1, 0);
            Controls.SetChildIndex(Label1, 0);
            ResumeLayout(false);
        }

        #endregion
    }
}
