namespace MonopolXP.GUI.GamesList
{
    using System.ComponentModel;
    internal partial class GamesForm
    {
        private IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GamesForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.RankedGamesCheckBox = new System.Windows.Forms.CheckBox();
            this.Logo = new System.Windows.Forms.PictureBox();
            this.CreateGameButton = new GUI.StateButton();
            this.LoginPanel = new System.Windows.Forms.Panel();
            this.PlayerNameTextBox = new System.Windows.Forms.TextBox();
            this.ConnectButton = new System.Windows.Forms.Button();
            this.UnstartedGamesCheckBox = new System.Windows.Forms.CheckBox();
            this.Header = new System.Windows.Forms.PictureBox();
            this.ListPanel = new System.Windows.Forms.Panel();
            this.TitlePictureBox = new System.Windows.Forms.PictureBox();
            this.personalDetailsCtrl1 = new PersonalDetailsCtrl();
            this.GameTablesTime = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
            this.LoginPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Header)).BeginInit();
            this.ListPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TitlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // personalDetailsCtrl1
            // 
            this.personalDetailsCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.personalDetailsCtrl1.Location = new System.Drawing.Point(34, 171);
            this.personalDetailsCtrl1.Name = "personalDetailsCtrl1";
            this.personalDetailsCtrl1.Size = new System.Drawing.Size(173, 134);
            this.personalDetailsCtrl1.TabIndex = 28;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Enabled = false;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(200)))), ((int)(((byte)(214)))));
            this.splitContainer1.Panel2.Controls.Add(this.Header);
            this.splitContainer1.Panel2.Controls.Add(this.ListPanel);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.Size = new System.Drawing.Size(813, 351);
            this.splitContainer1.SplitterDistance = 258;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 24;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(200)))), ((int)(((byte)(214)))));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.RankedGamesCheckBox);
            this.panel2.Controls.Add(this.personalDetailsCtrl1);
            this.panel2.Controls.Add(this.Logo);
            this.panel2.Controls.Add(this.CreateGameButton);
            this.panel2.Controls.Add(this.LoginPanel);
            this.panel2.Controls.Add(this.UnstartedGamesCheckBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(258, 351);
            this.panel2.TabIndex = 24;
            // 
            // RankedGamesCheckBox
            // 
            this.RankedGamesCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.RankedGamesCheckBox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RankedGamesCheckBox.Location = new System.Drawing.Point(11, 145);
            this.RankedGamesCheckBox.Name = "RankedGamesCheckBox";
            this.RankedGamesCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.RankedGamesCheckBox.Size = new System.Drawing.Size(225, 18);
            this.RankedGamesCheckBox.TabIndex = 29;
            this.RankedGamesCheckBox.Text = "@ShowOnlyRankedGame";
            this.RankedGamesCheckBox.UseVisualStyleBackColor = true;
            this.RankedGamesCheckBox.CheckedChanged += new System.EventHandler(this.RankedGamesCheckBox_CheckedChanged);
            // 
            // Logo
            // 
            this.Logo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.Logo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Logo.Location = new System.Drawing.Point(41, 18);
            this.Logo.Name = "Logo";
            this.Logo.Size = new System.Drawing.Size(166, 31);
            this.Logo.TabIndex = 27;
            this.Logo.TabStop = false;
            // 
            // CreateGameButton
            // 
            this.CreateGameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.CreateGameButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CreateGameButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CreateGameButton.Location = new System.Drawing.Point(53, 64);
            this.CreateGameButton.MouseOverImage = null;
            this.CreateGameButton.Name = "CreateGameButton";
            this.CreateGameButton.RegularImage = null;
            this.CreateGameButton.Size = new System.Drawing.Size(151, 31);
            this.CreateGameButton.TabIndex = 25;
            this.CreateGameButton.Click += new System.EventHandler(this.CreateGameButton_Click);
            // 
            // LoginPanel
            // 
            this.LoginPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LoginPanel.Controls.Add(this.PlayerNameTextBox);
            this.LoginPanel.Controls.Add(this.ConnectButton);
            this.LoginPanel.Location = new System.Drawing.Point(4, 283);
            this.LoginPanel.Name = "LoginPanel";
            this.LoginPanel.Size = new System.Drawing.Size(166, 79);
            this.LoginPanel.TabIndex = 23;
            // 
            // PlayerNameTextBox
            // 
            this.PlayerNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PlayerNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PlayerNameTextBox.Location = new System.Drawing.Point(14, 45);
            this.PlayerNameTextBox.Name = "PlayerNameTextBox";
            this.PlayerNameTextBox.Size = new System.Drawing.Size(136, 22);
            this.PlayerNameTextBox.TabIndex = 18;
            // 
            // ConnectButton
            // 
            this.ConnectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ConnectButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConnectButton.Location = new System.Drawing.Point(14, 13);
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(136, 24);
            this.ConnectButton.TabIndex = 17;
            this.ConnectButton.Text = "@Connect";
            this.ConnectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // UnstartedGamesCheckBox
            // 
            this.UnstartedGamesCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.UnstartedGamesCheckBox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.UnstartedGamesCheckBox.Location = new System.Drawing.Point(11, 121);
            this.UnstartedGamesCheckBox.Name = "UnstartedGamesCheckBox";
            this.UnstartedGamesCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.UnstartedGamesCheckBox.Size = new System.Drawing.Size(225, 18);
            this.UnstartedGamesCheckBox.TabIndex = 21;
            this.UnstartedGamesCheckBox.Text = "@ShowOnlyUnstartedGame";
            this.UnstartedGamesCheckBox.UseVisualStyleBackColor = true;
            this.UnstartedGamesCheckBox.CheckedChanged += new System.EventHandler(this.UnstartedGamesCheckBox_CheckedChanged);
            // 
            // Header
            // 
            this.Header.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.Header.Location = new System.Drawing.Point(195, 19);
            this.Header.Name = "Header";
            this.Header.Size = new System.Drawing.Size(161, 30);
            this.Header.TabIndex = 28;
            this.Header.TabStop = false;
            // 
            // ListPanel
            // 
            this.ListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ListPanel.Controls.Add(this.TitlePictureBox);
            this.ListPanel.Location = new System.Drawing.Point(34, 71);
            this.ListPanel.Name = "ListPanel";
            this.ListPanel.Size = new System.Drawing.Size(496, 268);
            this.ListPanel.TabIndex = 0;
            // 
            // TitlePictureBox
            // 
            this.TitlePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.TitlePictureBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePictureBox.Location = new System.Drawing.Point(0, 0);
            this.TitlePictureBox.Name = "TitlePictureBox";
            this.TitlePictureBox.Size = new System.Drawing.Size(496, 47);
            this.TitlePictureBox.TabIndex = 0;
            this.TitlePictureBox.TabStop = false;
            // 
            // GameTablesTime
            // 
            this.GameTablesTime.Enabled = true;
            this.GameTablesTime.Interval = 1000;
            this.GameTablesTime.Tick += new System.EventHandler(this.GameTablesTime_Tick);
            // 
            // GamesForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(200)))), ((int)(((byte)(214)))));
            this.ClientSize = new System.Drawing.Size(813, 351);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GamesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MoneyPolyGame";
            this.Load += new System.EventHandler(this.GamesForm_Load);
            this.SizeChanged += new System.EventHandler(this.GamesForm_SizeChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
            this.LoginPanel.ResumeLayout(false);
            this.LoginPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Header)).EndInit();
            this.ListPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TitlePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        internal System.Windows.Forms.Panel LoginPanel;
        private System.Windows.Forms.TextBox PlayerNameTextBox;
        private System.Windows.Forms.Button ConnectButton;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox UnstartedGamesCheckBox;
        private System.Windows.Forms.Panel ListPanel;
        private System.Windows.Forms.PictureBox TitlePictureBox;
        private System.Windows.Forms.Timer GameTablesTime;
        private GUI.StateButton CreateGameButton;
        private System.Windows.Forms.PictureBox Logo;
        private System.Windows.Forms.PictureBox Header;
        private PersonalDetailsCtrl personalDetailsCtrl1;
        private System.Windows.Forms.CheckBox RankedGamesCheckBox;
    }
}
