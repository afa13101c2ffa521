/*
 * Shows one game table and reports Join and Watch requests through OnJoinToGame. UpdateLayout,
 * which LoadGameTable simply calls, stores the table and fills up to four player slots. It also
 * enables Join according to CanJoin and sets the time text. IncreaseTime adds one second to the
 * table's own Time and redraws it. Button clicks and ForceJoin or ForceWatch all go through
 * RaiseJoinToGame with the table and a watch flag. A table must be loaded before any other member
 * is used, because they all read m_GameTable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.GamesList
{
    /// <summary>
    /// One table in the games list: its players (names and pictures), ranked or not, the time since its start,
    /// and the Join and Watch buttons.
    /// </summary>
    internal class GameTableControl : UserControl
    {
        /// <summary>
        /// Players beyond the fourth are not shown.
        /// </summary>
        private const int PLAYER_SLOTS = 4;
        private static readonly Color m_ThemeColor = Color.FromArgb(180, 39, 37);

        /// <summary>
        /// IncreaseTime writes this object's Time directly, so the elapsed count is kept in the
        /// table, not in the control.
        /// </summary>
        private GameTable.GameTable m_GameTable;
        private Label m_TitleLabel;
        private Label m_RankedLabel;
        private Label m_TimeLabel;
        private PictureBox[] m_PlayerPictures;
        private Label[] m_PlayerNames;
        private MoneypolyButton m_JoinButton;
        private MoneypolyButton m_WatchButton;

        internal event EventHandler<JoinGameEventArgs> OnJoinToGame;

        internal GameTableControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the child controls it works on already exist.
            Translator.Translate(this);
        }

        internal GameTable.GameTable GameTable
        {
            get
            {
                return m_GameTable;
            }
        }

        #region Layout

        internal void LoadGameTable(GameTable.GameTable a_GameTable)
        {
            UpdateLayout(a_GameTable);
        }

        /// <summary>
        /// Shows the table as it is now: its players, whether it is ranked or started, and which buttons apply.
        /// </summary>
        internal void UpdateLayout(GameTable.GameTable a_GameTable)
        {
            m_GameTable = a_GameTable;

            m_TitleLabel.Text = string.Format(Translator.Translate("@Game {0}"), m_GameTable.GameId);
            m_RankedLabel.Text = Translator.Translate(m_GameTable.RankedGame ? "@Ranked game" : "@Unranked game");

            List<BoardPlayer> pictures = MetaData.Instance.GetPlayerPictures();
            // A null name list counts as zero players, which hides every slot.
            int playersCount = m_GameTable.PlayersNames == null ? 0 : m_GameTable.PlayersNames.Count;
            for (int i = 0; i < PLAYER_SLOTS; i++)
            {
                if (i < playersCount)
                {
                    m_PlayerNames[i].Text = m_GameTable.PlayersNames[i];
                    // A missing picture id falls back to 0; an id outside the picture list leaves
                    // the slot without an image but still visible. Example: two names with ids [2]
                    // give the second player picture 0.
                    int pictureId = (m_GameTable.PlayerPictureIDs != null && i < m_GameTable.PlayerPictureIDs.Count) ?
                        m_GameTable.PlayerPictureIDs[i] : 0;
                    m_PlayerPictures[i].Image = (pictureId >= 0 && pictureId < pictures.Count) ?
                        ImageUtils.Instance.GetBitmap(pictures[pictureId].ListPicture) : null;
                    m_PlayerNames[i].Visible = true;
                    m_PlayerPictures[i].Visible = true;
                }
                else
                {
                    m_PlayerNames[i].Visible = false;
                    m_PlayerPictures[i].Visible = false;
                }
            }

            // Only Join depends on the table's state; Watch stays enabled.
            m_JoinButton.Enabled = CanJoin();
            ShowTime();
        }

        /// <summary>
        /// One more second of a started game.
        /// </summary>
        internal void IncreaseTime()
        {
            // Counts whether or not the game has started, but ShowTime displays the count only for
            // started tables.
            m_GameTable.Time++;
            ShowTime();
        }

        private void ShowTime()
        {
            if (m_GameTable.IsStarted)
            {
                TimeSpan time = TimeSpan.FromSeconds(m_GameTable.Time);
                // Hours come from TotalHours, so they are not capped at 23. Example: 3725 s shows
                // 1:02:05, and 90000 s shows 25:00:00.
                m_TimeLabel.Text = string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            }
            else
            {
                m_TimeLabel.Text = Translator.Translate("@Waiting for players");
            }
        }

        private bool CanJoin()
        {
            int playersCount = m_GameTable.PlayersNames == null ? 0 : m_GameTable.PlayersNames.Count;
            // Example: with MaxPlayers 4, a waiting table with three names returns true; four
            // names, or a started table, returns false.
            return !m_GameTable.IsStarted && playersCount < m_GameTable.MaxPlayers;
        }

        #endregion

        #region Join and watch

        /// <summary>
        /// Joins the table as a player without a click (GameID=? on the command line); the game server refuses
        /// a table that is full or started.
        /// </summary>
        internal void ForceJoin()
        {
            // Skips the CanJoin check that a click makes.
            RaiseJoinToGame(false);
        }

        /// <summary>
        /// Watches the table without a click (WatchID=? on the command line).
        /// </summary>
        internal void ForceWatch()
        {
            RaiseJoinToGame(true);
        }

        private void m_JoinButton_Click(object sender, EventArgs e)
        {
            // Checks the stored table again at the moment of the click.
            if (CanJoin())
            {
                RaiseJoinToGame(false);
            }
        }

        private void m_WatchButton_Click(object sender, EventArgs e)
        {
            // There is no check here, so full and started tables can be watched.
            RaiseJoinToGame(true);
        }

        private void RaiseJoinToGame(bool a_IsWatch)
        {
            // Without a subscriber, clicks and the Force methods do nothing.
            if (OnJoinToGame != null)
            {
                OnJoinToGame(this, new JoinGameEventArgs(m_GameTable, a_IsWatch));
            }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after the base paint, so a 1-pixel frame lies over the background.
            GUIUtilities.DrawFrame(e, this, 1);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Font boldFont = new Font("Arial", 8.25F, FontStyle.Bold);
            this.m_TitleLabel = new Label();
            this.m_RankedLabel = new Label();
            this.m_TimeLabel = new Label();
            this.m_JoinButton = new MoneypolyButton();
            this.m_WatchButton = new MoneypolyButton();
            this.m_PlayerPictures = new PictureBox[PLAYER_SLOTS];
            this.m_PlayerNames = new Label[PLAYER_SLOTS];
            this.SuspendLayout();
            // 
            // m_TitleLabel
            // 
            this.m_TitleLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.m_TitleLabel.ForeColor = Color.FromArgb(5, 11, 99);
            this.m_TitleLabel.AutoSize = true;
            this.m_TitleLabel.Location = new Point(6, 6);
            this.m_TitleLabel.Name = "m_TitleLabel";
            // 
            // m_RankedLabel
            // 
            this.m_RankedLabel.Font = boldFont;
            this.m_RankedLabel.AutoSize = true;
            this.m_RankedLabel.Location = new Point(6, 28);
            this.m_RankedLabel.Name = "m_RankedLabel";
            // 
            // m_TimeLabel
            // 
            this.m_TimeLabel.Font = boldFont;
            this.m_TimeLabel.AutoSize = true;
            this.m_TimeLabel.Location = new Point(6, 48);
            this.m_TimeLabel.Name = "m_TimeLabel";
            // 
            // the player slots: a picture with the name below it
            // 
            for (int i = 0; i < PLAYER_SLOTS; i++)
            {
                PictureBox picture = new PictureBox();
                picture.Location = new Point(138 + (i * 58), 6);
                picture.Name = "PlayerPicture" + i;
                picture.Size = new Size(30, 30);
                picture.SizeMode = PictureBoxSizeMode.StretchImage;
                picture.Visible = false;
                this.m_PlayerPictures[i] = picture;

                Label name = new Label();
                name.Font = boldFont;
                name.Location = new Point(124 + (i * 58), 40);
                name.Name = "PlayerName" + i;
                name.Size = new Size(58, 24);
                name.TextAlign = ContentAlignment.TopCenter;
                name.Visible = false;
                this.m_PlayerNames[i] = name;

                this.Controls.Add(picture);
                this.Controls.Add(name);
            }
            // 
            // m_JoinButton
            // 
            this.m_JoinButton.BackColor = Color.FromArgb(163, 201, 214);
            this.m_JoinButton.Font = boldFont;
            this.m_JoinButton.ForeColor = Color.White;
            this.m_JoinButton.Location = new Point(372, 8);
            this.m_JoinButton.Name = "JoinButton";
            this.m_JoinButton.Size = new Size(96, 24);
            this.m_JoinButton.TabIndex = 0;
            this.m_JoinButton.Text = "@Join";
            this.m_JoinButton.ThemeColor = m_ThemeColor;
            this.m_JoinButton.Click += new EventHandler(this.m_JoinButton_Click);
            // 
            // m_WatchButton
            // 
            this.m_WatchButton.BackColor = Color.FromArgb(163, 201, 214);
            this.m_WatchButton.Font = boldFont;
            this.m_WatchButton.ForeColor = Color.White;
            this.m_WatchButton.Location = new Point(372, 38);
            this.m_WatchButton.Name = "WatchButton";
            this.m_WatchButton.Size = new Size(96, 24);
            this.m_WatchButton.TabIndex = 1;
            this.m_WatchButton.Text = "@Watch";
            this.m_WatchButton.ThemeColor = m_ThemeColor;
            this.m_WatchButton.Click += new EventHandler(this.m_WatchButton_Click);
            // 
            // GameTableControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(163, 200, 214);
            this.Controls.Add(this.m_TitleLabel);
            this.Controls.Add(this.m_RankedLabel);
            this.Controls.Add(this.m_TimeLabel);
            this.Controls.Add(this.m_JoinButton);
            this.Controls.Add(this.m_WatchButton);
            this.Name = "GameTableControl";
            this.Size = new Size(478, 70);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
