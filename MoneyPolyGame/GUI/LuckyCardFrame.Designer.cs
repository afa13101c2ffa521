using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using General;

namespace MonopolXP.GUI
{
	internal class LuckyCardFrame : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label CardInfoLabel;
		private MonopolXP.GUI.General.TransparentPictureBox transparentPictureBox1;
        private MonopolXP.GUI.MoneypolyButton CloseButton;
    
		private System.ComponentModel.Container components = null;

		internal LuckyCardFrame()
		{
			InitializeComponent();
            Translator.Translate(this);
            MonopolXP.GUI.General.GUIFunctions.MakeControlDragable(this, (int)Handle);
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.CardInfoLabel = new System.Windows.Forms.Label();
            this.CloseButton = new MonopolXP.GUI.MoneypolyButton();
            this.transparentPictureBox1 = new MonopolXP.GUI.General.TransparentPictureBox();
            this.SuspendLayout();
            this.ShowInTaskbar = false;
            // 
            // CardInfoLabel
            // 
            this.CardInfoLabel.BackColor = System.Drawing.Color.White;
            this.CardInfoLabel.Font = new System.Drawing.Font("Arial", 9F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold , System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CardInfoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(11)))), ((int)(((byte)(99)))));
            this.CardInfoLabel.Location = new System.Drawing.Point(12, 120);
            this.CardInfoLabel.Name = "CardInfoLabel";
            this.CardInfoLabel.Size = new System.Drawing.Size(128, 60);
            this.CardInfoLabel.TabIndex = 1;
            this.CardInfoLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.White;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CloseButton.Font = new System.Drawing.Font("Arial", 8.25F , System.Drawing.FontStyle.Bold , System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CloseButton.ForeColor = System.Drawing.Color.White;
            this.CloseButton.Location = new System.Drawing.Point(35, 187);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 23);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "@CloseWindow";
            this.CloseButton.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // transparentPictureBox1
            // 
            this.transparentPictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentPictureBox1.Image = null;
            this.transparentPictureBox1.Location = new System.Drawing.Point(0, 0);
            this.transparentPictureBox1.Name = "transparentPictureBox1";
            this.transparentPictureBox1.Size = new System.Drawing.Size(152, 223);
            this.transparentPictureBox1.TabIndex = 2;
            // 
            // LuckyCardFrame
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(111)))), ((int)(((byte)(111)))));
            this.ClientSize = new System.Drawing.Size(152, 223);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.CardInfoLabel);
            this.Controls.Add(this.transparentPictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LuckyCardFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(111)))), ((int)(((byte)(111)))));
            this.ResumeLayout(false);

        }
		#endregion

        internal void ShowCard(LuckCard a_LuckCard, Player a_Player)
        {
            if (Visible)
            {
                Hide();
            }
            transparentPictureBox1.Image = MonopolXP.GUI.General.ImageUtils.Instance.GetBitmap(a_LuckCard.LuckCardPicture);
            CardInfoLabel.Text = a_LuckCard.Text;
            BringToFront();
            MonopolXP.GUI.General.GUIUtilities.ForceCenterScreen(this);
            Visible = true;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
