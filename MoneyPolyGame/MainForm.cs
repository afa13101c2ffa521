/*
 * Main game window, which shows the dice and the turn time and starts the connection to the game
 * server. The full constructor registers itself in the static fields, creates the
 * GameBusinessLogic and connects at once for a known game id. For game id -1 it instead shows the
 * name and server fields, so the user can connect or watch by hand. On close it either shows a
 * game summary or returns to the games list, depending on whether the game ever started.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MonopolXP.GUI.General;
using MonopolXP.GUI;
using System.Timers;
using MonopolXP.GUI.GamesList;

namespace MonopolXP
{
    internal class MainForm : Form
    {
        /// <summary>
        /// Set by the full constructor so other code can reach the open game window.
        /// </summary>
        internal static MainForm sMainForm;
        /// <summary>
        /// True from the full constructor until MainForm_Closed finishes.
        /// </summary>
        internal static bool sIsOpen;
        private int m_GameId;
        /// <summary>
        /// Border width read from MetaData for this form's name; the frame is painted only when it
        /// is above zero.
        /// </summary>
        private int m_FrameWidth;
        private GameBusinessLogic m_GameBusinessLogic;
        private Button ConnectButton;
        private TextBox PlayerNameTextBox;
        private TextBox ServerIPTextBox;
        private Button WatchButton;
        private TransparentPictureBox FirstKube;
        private TransparentPictureBox SecondKube;
        private StateButton MinimizeButton;
        public StateButton ExitButton;
        private StateButton MoneyPolyHelpButton;
        private Label m_TimeLabel;

 

        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lighter constructor: it does not create GameBusinessLogic or set sMainForm, so the click
        /// and close handlers cannot be used with it.
        /// </summary>
        internal MainForm()
        {
            components = null;
            InitializeComponent();
            GUIFunctions.m_Control = this;
            GUIFunctions.MakeTransparent(this, 40);
        }

        internal MainForm(int a_GameId, int a_PlayerPK, string a_HostName, int a_Port, bool a_Watch, bool a_RankedGame)
        {
            // Layout is suspended across control setup, visibility changes and translation, then
            // resumed once before the window is made draggable.
            this.SuspendLayout();

            components = null;
            InitializeComponent();

            m_FrameWidth = MetaData.Instance.GetFrameWidth(this.Name);
            if (m_FrameWidth > 0)
            {
                this.Paint += new PaintEventHandler(this.MainForm_Paint);
            }

            m_GameId = a_GameId;
            GUIFunctions.m_Control = this;
            sMainForm = this;
            sIsOpen = true;
            m_GameBusinessLogic = new GameBusinessLogic(m_GameId, a_PlayerPK, a_RankedGame);
            // -1 means no game was chosen, so the manual connect controls are shown instead of
            // connecting.
            if (a_GameId != -1)
            {
                m_GameBusinessLogic.Connect(a_HostName, a_Port, a_Watch);
            }
            else
            {
                WatchButton.Show();
                ConnectButton.Show();
                PlayerNameTextBox.Show();
                ServerIPTextBox.Show();
            }

            // Runs after the connect controls are shown, so their text is translated as well.
            General.Translator.Translate(this);

            this.ResumeLayout(false);
            
            GUIFunctions.MakeControlDragable(this, (int)this.Handle);
            GUIFunctions.MakeTransparent(this, 40);
        }

        public Label TimeLabel
        {
            get
            {
                return m_TimeLabel;
            }

            set
            {
                m_TimeLabel = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ConnectButton = new System.Windows.Forms.Button();
            this.PlayerNameTextBox = new System.Windows.Forms.TextBox();
            this.ServerIPTextBox = new System.Windows.Forms.TextBox();
            this.WatchButton = new System.Windows.Forms.Button();
            this.m_TimeLabel = new System.Windows.Forms.Label();
            this.MoneyPolyHelpButton = new MonopolXP.GUI.StateButton();
            this.ExitButton = new MonopolXP.GUI.StateButton();
            this.MinimizeButton = new MonopolXP.GUI.StateButton();
            this.SecondKube = new MonopolXP.GUI.General.TransparentPictureBox();
            this.FirstKube = new MonopolXP.GUI.General.TransparentPictureBox();
            this.SuspendLayout();
            // 
            // ConnectButton
            // 
            this.ConnectButton.AutoSize = true;
            this.ConnectButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConnectButton.Location = new System.Drawing.Point(130, 258);
            this.ConnectButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(100, 25);
            this.ConnectButton.TabIndex = 11;
            this.ConnectButton.Text = "@Connect";
            this.ConnectButton.Visible = false;
            this.ConnectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // PlayerNameTextBox
            // 
            this.PlayerNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PlayerNameTextBox.Location = new System.Drawing.Point(130, 288);
            this.PlayerNameTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PlayerNameTextBox.Name = "PlayerNameTextBox";
            this.PlayerNameTextBox.Size = new System.Drawing.Size(101, 20);
            this.PlayerNameTextBox.TabIndex = 12;
            this.PlayerNameTextBox.Visible = false;
            // 
            // ServerIPTextBox
            // 
            this.ServerIPTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ServerIPTextBox.Location = new System.Drawing.Point(130, 318);
            this.ServerIPTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ServerIPTextBox.Name = "ServerIPTextBox";
            this.ServerIPTextBox.Size = new System.Drawing.Size(101, 20);
            this.ServerIPTextBox.TabIndex = 13;
            this.ServerIPTextBox.Text = "127.0.0.1";
            this.ServerIPTextBox.Visible = false;
            // 
            // WatchButton
            // 
            this.WatchButton.AutoSize = true;
            this.WatchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.WatchButton.Location = new System.Drawing.Point(130, 228);
            this.WatchButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.WatchButton.Name = "WatchButton";
            this.WatchButton.Size = new System.Drawing.Size(100, 25);
            this.WatchButton.TabIndex = 16;
            this.WatchButton.Text = "@Watch";
            this.WatchButton.Visible = false;
            this.WatchButton.Click += new System.EventHandler(this.WatchButton_Click);
            // 
            // m_TimeLabel
            // 
            this.m_TimeLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(186)))), ((int)(((byte)(188)))));
            this.m_TimeLabel.Font = new System.Drawing.Font("Arial", 10.3125F / (GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_TimeLabel.Location = new System.Drawing.Point(44, 85);
            this.m_TimeLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_TimeLabel.Name = "m_TimeLabel";
            this.m_TimeLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_TimeLabel.Size = new System.Drawing.Size(61, 23);
            this.m_TimeLabel.TabIndex = 26;
            this.m_TimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MoneyPolyHelpButton
            // 
            this.MoneyPolyHelpButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.MoneyPolyHelpButton.Location = new System.Drawing.Point(344, 600);
            this.MoneyPolyHelpButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MoneyPolyHelpButton.MouseOverImage = null;
            this.MoneyPolyHelpButton.Name = "MoneyPolyHelpButton";
            this.MoneyPolyHelpButton.RegularImage = null;
            this.MoneyPolyHelpButton.Size = new System.Drawing.Size(122, 41);
            this.MoneyPolyHelpButton.TabIndex = 25;
            this.MoneyPolyHelpButton.Visible = false;
            this.MoneyPolyHelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // ExitButton
            // 
            this.ExitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ExitButton.Location = new System.Drawing.Point(844, 640);
            this.ExitButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ExitButton.MouseOverImage = null;
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.RegularImage = null;
            this.ExitButton.Size = new System.Drawing.Size(135, 43);
            this.ExitButton.TabIndex = 24;
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            // 
            // MinimizeButton
            // 
            this.MinimizeButton.AutoSize = true;
            this.MinimizeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.MinimizeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.MinimizeButton.Location = new System.Drawing.Point(9, 10);
            this.MinimizeButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MinimizeButton.MouseOverImage = null;
            this.MinimizeButton.Name = "MinimizeButton";
            this.MinimizeButton.RegularImage = null;
            this.MinimizeButton.Size = new System.Drawing.Size(31, 28);
            this.MinimizeButton.TabIndex = 23;
            this.MinimizeButton.Load += new System.EventHandler(this.MinimizeButton_Load);
            this.MinimizeButton.Click += new System.EventHandler(this.MinimizeButton_Click);
            // 
            // SecondKube
            // 
            this.SecondKube.Location = new System.Drawing.Point(678, 162);
            this.SecondKube.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SecondKube.Name = "SecondKube";
            this.SecondKube.Size = new System.Drawing.Size(91, 101);
            this.SecondKube.TabIndex = 21;
            // FirstKube
            // 
            this.FirstKube.Location = new System.Drawing.Point(587, 162);
            this.FirstKube.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.FirstKube.Name = "FirstKube";
            this.FirstKube.Size = new System.Drawing.Size(91, 101);
            this.FirstKube.TabIndex = 20;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(208)))), ((int)(((byte)(210)))));
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.m_TimeLabel);
            this.Controls.Add(this.MoneyPolyHelpButton);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.MinimizeButton);
            this.Controls.Add(this.SecondKube);
            this.Controls.Add(this.FirstKube);
            this.Controls.Add(this.WatchButton);
            this.Controls.Add(this.ServerIPTextBox);
            this.Controls.Add(this.PlayerNameTextBox);
            this.Controls.Add(this.ConnectButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MoneyPolyGame";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void MainForm_Load(object sender, EventArgs e)
        {
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // An empty player name is ignored, and the fields stay visible.
            if (PlayerNameTextBox.Text.Length > 0)
            {
                PersonalDetails.PlayerName = PlayerNameTextBox.Text;
                // Connects to the typed server address on fixed port 8001 as a player; passing
                // true instead connects as a watcher.
                m_GameBusinessLogic.Connect(ServerIPTextBox.Text, 8001, false);
                ConnectButton.Visible = false;
                WatchButton.Visible = false;
                PlayerNameTextBox.Visible = false;
                ServerIPTextBox.Visible = false;
            }
        }

        private void WatchButton_Click(object sender, EventArgs e)
        {
            if (PlayerNameTextBox.Text.Length > 0)
            {
                PersonalDetails.PlayerName = PlayerNameTextBox.Text;
                m_GameBusinessLogic.Connect(ServerIPTextBox.Text, 8001, true);
                ConnectButton.Visible = false;
                WatchButton.Visible = false;
                PlayerNameTextBox.Visible = false;
                ServerIPTextBox.Visible = false;
            }
        }

        private void MainForm_Closed(object sender, EventArgs e)
        {
            m_GameBusinessLogic.UnInitialize();
            // GameStartedTime still at DateTime.MinValue means the game never started, so no
            // summary is shown.
            if (m_GameBusinessLogic.m_GUIModule.GameStartedTime != DateTime.MinValue)
            {
                // Play time is whole minutes since the start, truncated: 95.7 minutes is shown as
                // 95.
                GameSummaryForm gameSummary = new GameSummaryForm(m_GameBusinessLogic.m_GUIModule.Players, m_GameBusinessLogic.m_GUIModule.QuitPlayers, (int)DateTime.Now.Subtract(m_GameBusinessLogic.m_GUIModule.GameStartedTime).TotalMinutes, m_GameBusinessLogic.m_GUIModule.RankedGame);
                gameSummary.Show();
            }
            else
            {
                if (GamesForm.sGamesForm != null)
                {
                    GamesForm.sGamesForm.Show();
                    // Returning to an existing games list reconnects it, since this window took
                    // over the session.
                    GamesForm.sGamesForm.Connect();
                }
            }
            sIsOpen = false;
        }

        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            GUIUtilities.DrawFrame(e, this, m_FrameWidth);
        }

        internal void SetDice(int a_FirstDice, int a_SecondDice)
        {
            // Either value being -1 skips the update, and any dice already shown stay as they
            // were; HideDice is the way to hide them.
            if (a_FirstDice != -1 && a_SecondDice != -1)
            {
                FirstKube.Visible = true;
                SecondKube.Visible = true;
                FirstKube.Image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetLeftKubeImage(a_FirstDice));
                SecondKube.Image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetRightKubeImage(a_SecondDice));
            }
        }

        internal void HideDice()
        {
            FirstKube.Visible = false;
            SecondKube.Visible = false;
        }

        /// <summary>
        /// Meant to run after the child controls are in place, because only controls present at
        /// that time become draggable.
        /// </summary>
        internal void EndInit()
        {
            MakeAllControlMoveable(this);
        }

        private void MakeAllControlMoveable(Control a_Control)
        {
            foreach (Control control in a_Control.Controls)
            {
                // Recurses only into panels, user controls and picture boxes, skipping CardLayout
                // and StateButton so their own mouse handling is not overridden; each dragged
                // child moves this form's handle.
                if ((control is Panel || control is UserControl || control is PictureBox) &&
                    !(control is CardLayout) && !(control is StateButton))
                {
                    GUIFunctions.MakeControlDragable(control, (int)this.Handle);
                    MakeAllControlMoveable(control);
                }
            }
        }

        private void MinimizeButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void ExitButton_Click(object sender, EventArgs e)
        {
            // The quit message is sent before the form is disposed.
            m_GameBusinessLogic.SendQuitMessage();
            base.Dispose();
            // The close handler is called directly, so the summary or games list logic runs as
            // part of exiting.
            this.MainForm_Closed(this, e);
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            // Opens the help address from PersonalDetails with the system's default handler.
            System.Diagnostics.Process.Start(PersonalDetails.HelpSite);
        }

        private void MinimizeButton_Load(object sender, EventArgs e)
        {

        }
				
    }
}
