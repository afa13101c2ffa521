/*
 * Keeps the lobby's list of game tables in step with the server's table snapshots, hides tables
 * with the two filter check boxes, and turns a player's choice into join, watch or create-game
 * requests to the GLBusinessLogic. Each RefreshTables call adds controls for new table ids,
 * updates known ones and disposes ones that vanished, all keyed by id in m_GameTableControls. The
 * form starts with its content disabled and a centered login panel, and the first table snapshot
 * unlocks it. Main also reads command-line markers into PersonalDetails, which RefreshTables and
 * GamesForm_Load consume once each, and a one-second timer closes the form after five visible
 * minutes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GameTable;
using General;
using MonopolXP.GUI.General;
using System.Threading;

namespace MonopolXP.GUI.GamesList
{
    partial class GamesForm : Form
    {
        /// <summary>
        /// Holds the named mutex handle for the process lifetime, so the name stays taken while
        /// this instance runs.
        /// </summary>
        private static Mutex mutex;
        internal static GamesForm sGamesForm;
        private Dictionary<int, GameTableControl> m_GameTableControls;
        private string m_IP;
        private int m_Port;
        private DateTime m_ShownSince;
        /// <summary>
        /// Receives every outgoing action: connect, join, create game and shutdown.
        /// </summary>
        private GLBusinessLogic m_GLBusinessLogic;

        /// <summary>
        /// Layout is suspended around InitializeComponent, so coloring, arranging and translating
        /// the created controls all happen before one final layout pass.
        /// </summary>
        internal GamesForm(string a_IP, int a_Port, GLBusinessLogic a_GLBusinessLogic)
        {
            m_ShownSince = DateTime.Now;

            m_IP = a_IP;
            m_Port = a_Port;
            sGamesForm = this;
            m_GameTableControls = new Dictionary<int, GameTableControl>();
            this.SuspendLayout();
            InitializeComponent();
            m_GLBusinessLogic = a_GLBusinessLogic;
            this.Closed += new EventHandler(GamesForm_Closed);
            this.BackColor = MetaData.Instance.GetFormColor("MainForm");
            GUIUtilities.ArrangeControl(this);
            Translator.Translate(this);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The first call hides the login panel and enables the split container, which the designer
        /// leaves disabled until tables arrive.
        /// </summary>
        internal void RefreshTables(GameTables a_GameTables)
        {
            if (!this.splitContainer1.Enabled)
            {
                this.LoginPanel.Visible = false;
                this.splitContainer1.Enabled = true;
            }
            // Set only when a table is added or removed; mere updates leave the docked order
            // untouched.
            bool stuffChanged = false;
            GameTableControl gameTableControlToJoin = null;
            GameTableControl gameTableControlToWatch = null;

            foreach (int id in a_GameTables.Keys)
            {
                if (m_GameTableControls.ContainsKey(id))
                {
                    GameTableControl gameTableControl = m_GameTableControls[id];
                    gameTableControl.UpdateLayout(a_GameTables[id]);
                    gameTableControl.Visible = PassFilter(gameTableControl);
                }
                else
                {
                    stuffChanged = true;
                    GameTableControl gameTableControl = new GameTableControl();
                    gameTableControl.OnJoinToGame += new EventHandler<JoinGameEventArgs>(GameTableControl_OnJoinToGame);
                    gameTableControl.LoadGameTable(a_GameTables[id]);

                    gameTableControl.Visible = PassFilter(gameTableControl);

                    this.ListPanel.Width = gameTableControl.Width + 18;
                    gameTableControl.Dock = DockStyle.Top;
                    gameTableControl.Parent = this.ListPanel;
                    m_GameTableControls.Add(id, gameTableControl);
                    // A join or watch id passed from the web is matched only when its table is
                    // first created and is then reset to -1, so it fires at most once. If the id
                    // matches the join id, the watch id is not checked for that table.
                    if (id == PersonalDetails.SelectedGameIdFromWeb)
                    {
                        gameTableControlToJoin = gameTableControl;
                        PersonalDetails.SelectedGameIdFromWeb = -1;
                    }
                    else if (id == PersonalDetails.SelectedWatchGameIdFromWeb)
                    {
                        gameTableControlToWatch = gameTableControl;
                        PersonalDetails.SelectedWatchGameIdFromWeb = -1;
                    }
                }
            }

            // Ids are collected first and removed afterwards, because a Dictionary cannot be
            // changed while its Keys are being enumerated.
            List<int> tablesToRemove = new List<int>();
            foreach (int id in m_GameTableControls.Keys)
            {
                if (!a_GameTables.ContainsKey(id))
                {
                    stuffChanged = true;
                    GameTableControl gameTableControl = m_GameTableControls[id];
                    // Removing a newly created delegate still unsubscribes, since delegates
                    // compare equal by target and method.
                    gameTableControl.OnJoinToGame -= new EventHandler<JoinGameEventArgs>(GameTableControl_OnJoinToGame);
                    gameTableControl.Parent = null;
                    gameTableControl.Dispose();
                    tablesToRemove.Add(id);
                }
            }

            foreach (int id in tablesToRemove)
            {
                m_GameTableControls.Remove(id);
            }

            if (stuffChanged)
            {
                // Docked controls are laid out from the back of the z-order, so sending the title
                // to the back keeps it above the newly docked tables.
                TitlePictureBox.SendToBack();
                ListPanel.VerticalScroll.Visible = true;
            }

            // Join takes priority: a watch request is acted on only when no join request matched
            // in this snapshot.
            if (gameTableControlToJoin != null)
            {
                gameTableControlToJoin.ForceJoin();
            }
            else
                if (gameTableControlToWatch != null)
                {
                    gameTableControlToWatch.ForceWatch();
                }

            // Re-enables the button that CreateRankedGame and CreateUnrankedGame disable, once the
            // next snapshot arrives.
            CreateGameButton.Enabled = true;
        }

        internal void RefreshDetails()
        {
            personalDetailsCtrl1.RefreshDetails();
        }

        internal void Connect()
        {
            m_GLBusinessLogic.Connect(m_IP, m_Port);
        }

        private void GameTableControl_OnJoinToGame(Object sender, JoinGameEventArgs e)
        {
            m_GLBusinessLogic.JoinGame(e.GameTable.GameId, e.GameTable.IPEndPoint, e.IsWatch, e.GameTable.RankedGame);
        }

        /// <summary>
        /// Closing the lobby shuts down the business logic and ends the whole application, not only
        /// this window.
        /// </summary>
        private void GamesForm_Closed(object sender, EventArgs e)
        {
            m_GLBusinessLogic.UnInitialize();
            Application.Exit();
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // An empty name shows a message and nothing else; otherwise the login panel is
            // disabled so Connect cannot be clicked again while connecting.
            if (PlayerNameTextBox.Text.Length > 0)
            {
                LoginPanel.Enabled = false;
                PersonalDetails.PlayerName = PlayerNameTextBox.Text;
                Connect();
            }
            else
            {
                MoneypolyBox.Show("Enter name first");
            }
        }

        private void CreateGameButton_Click(object sender, EventArgs e)
        {
            CreateGame();
        }

        private void CreateGame()
        {
            // Both create methods are passed as callbacks to the YesNoBox together with the
            // ranked-game question.
            YesNoBox yesNoBox = new YesNoBox(CreateRankedGame, CreateUnrankedGame, "@Create ranked game?");
            yesNoBox.ShowDialog(this);
        }

        private void CreateRankedGame()
        {
            this.CreateGameButton.Enabled = false;
            m_GLBusinessLogic.SendCreateGameMessage(true);
        }

        private void CreateUnrankedGame()
        {
            this.CreateGameButton.Enabled = false;
            m_GLBusinessLogic.SendCreateGameMessage(false);
        }

        private void GamesForm_Load(object sender, EventArgs e)
        {
            // Set by Main from the "OpenGame=?" marker; it is cleared first so the create dialog
            // opens only on this first load.
            if (PersonalDetails.OpenNewGame)
            {
                PersonalDetails.OpenNewGame = false;
                CreateGame();
            }

            // Moving the login panel from panel2 to the form itself lets it sit above the disabled
            // split container and be centered on the whole form, e.g. a 79-pixel-high panel gets
            // Top = Height/2 - 39.
            this.LoginPanel.Parent = this;
            this.LoginPanel.BringToFront();
            this.LoginPanel.Top = (this.Height / 2) - (this.LoginPanel.Height / 2);
            this.LoginPanel.Left = (this.Width / 2) - (this.LoginPanel.Width / 2);
        }

        private void UnstartedGamesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshFilter();
        }

        private void RankedGamesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshFilter();   
        }

        private void RefreshFilter()
        {
            foreach (int id in this.m_GameTableControls.Keys)
            {
                GameTableControl gameTableControl = this.m_GameTableControls[id];
                gameTableControl.Visible = this.PassFilter(gameTableControl);
            }
        }

        /// <summary>
        /// A table is hidden when it has started and "unstarted only" is checked, or when it is
        /// unranked and "ranked only" is checked; with both boxes clear every table passes.
        /// </summary>
        private bool PassFilter(GameTableControl a_Ctrl)
        {
            if ((a_Ctrl.GameTable.IsStarted && this.UnstartedGamesCheckBox.Checked ||
                !a_Ctrl.GameTable.RankedGame && this.RankedGamesCheckBox.Checked))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs every 1000 ms and advances the clock of started tables only.
        /// </summary>
        private void GameTablesTime_Tick(object sender, EventArgs e)
        {
            foreach (KeyValuePair<int,GameTableControl> kvp in m_GameTableControls)
            {
                if (kvp.Value.GameTable.IsStarted)
                {
                    kvp.Value.IncreaseTime();
                }
            }
            // While hidden, the start time keeps resetting, so the five-minute limit counts only
            // continuous visible time before Close ends the application.
            if (this.Visible)
            {
                double minutes = DateTime.Now.Subtract(m_ShownSince).TotalMinutes;
                if (minutes > 5)
                {
                    Close();
                }
            }
            else
            {
                m_ShownSince = DateTime.Now;
            }
        }

        private void GamesForm_SizeChanged(object sender, EventArgs e)
        {
            ListPanel.VerticalScroll.Visible = true;
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            Translator.Initialize();

            if (Environment.CommandLine.Contains("OpenGame=?"))
            {
                PersonalDetails.OpenNewGame = true;
            }
            else
            {
                PersonalDetails.OpenNewGame = false;
            }

            // For "GameID=?42 x", splitting on the marker gives "42 x" and splitting on space
            // gives "42"; int.Parse throws if that text is not a number.
            if (Environment.CommandLine.Contains("GameID=?"))
                PersonalDetails.SelectedGameIdFromWeb = int.Parse(Environment.CommandLine.Split(new string[] { "GameID=?" }, StringSplitOptions.None)[1].Split(' ')[0]);
            else
                PersonalDetails.SelectedGameIdFromWeb = -1;

            if (Environment.CommandLine.Contains("WatchID=?"))
                PersonalDetails.SelectedWatchGameIdFromWeb = int.Parse(Environment.CommandLine.Split(new string[] { "WatchID=?" }, StringSplitOptions.None)[1].Split(' ')[0]);
            else
                PersonalDetails.SelectedWatchGameIdFromWeb = -1;

            // "/SingleMode" skips the single-instance check and starts a MainForm directly on the
            // local address.
            if (Environment.CommandLine.Contains("/SingleMode"))
            {
                Application.Run(new MainForm(-1, -1, "127.0.0.1", 1000, false, true));
            }
            else
            {
                if (!IsAlreadyRunning())
                {
                    Application.Run(new EnterForm());
                }
                else
                {
                    MessageBox.Show(Translator.Translate("@Can't open the game twice from the same machine"));
                }
            }
        }

        private static bool IsAlreadyRunning()
        {
            string sExeName = "MoneyPolyGame.exe";

            bool createdNew;

            // createdNew is true only when no other process holds this global name; the ownership
            // is released at once, but the open handle kept in the static field keeps the name
            // taken.
            mutex = new Mutex(true, "Global\\" + sExeName, out createdNew);
            if (createdNew)
                mutex.ReleaseMutex();

            return !createdNew;
        }
    }
}
