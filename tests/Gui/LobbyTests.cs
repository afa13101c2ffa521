using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using GameTable;
using MonopolXP;
using MonopolXP.GUI;
using MonopolXP.GUI.GamesList;
using Xunit;
using static GameWindow;

namespace MoneyPolyTests.Gui
{
    /// <summary>
    /// The games list (GamesForm + GLBusinessLogic) against a loopback lobby server, and a loopback game server
    /// for the game window that a join opens.
    /// </summary>
    public class LobbyTests : IDisposable
    {
        private readonly LoopbackPeer m_Lobby = new LoopbackPeer();
        private readonly List<LoopbackPeer> m_GameServers = new List<LoopbackPeer>();
        private GLBusinessLogic m_GLBusinessLogic;
        private GamesForm m_GamesForm;

        public LobbyTests()
        {
            PersonalDetails.PlayerPK = -1;
            PersonalDetails.OpenNewGame = false;
            PersonalDetails.SelectedGameIdFromWeb = -1;
            PersonalDetails.SelectedWatchGameIdFromWeb = -1;
        }

        public void Dispose()
        {
            GamesForm.sGamesForm = null;
            if (MainForm.sIsOpen && MainForm.sMainForm != null && !MainForm.sMainForm.IsDisposed)
            {
                MainForm.sMainForm.Close();
            }
            if (m_GamesForm != null)
            {
                m_GLBusinessLogic.UnInitialize();
                m_GamesForm.Dispose();
            }
            Application.DoEvents();
            m_Lobby.Dispose();
            foreach (LoopbackPeer gameServer in m_GameServers)
            {
                gameServer.Dispose();
            }
        }

        [Fact]
        public void Connect_LogsInAndShowsDetailsAndTables()
        {
            OpenGamesList();
            HelloMessage hello = Connect("Dana", Table(3, false, false, "Avi", "Bob"));

            Assert.Equal("Dana", hello.PlayerName);
            Assert.Equal(-1, hello.GameId);
            Assert.Equal(7, PersonalDetails.PlayerPK);
            Assert.True(PersonalDetails.Inspector);
            Assert.Contains(m_GamesForm.Controls.Find("NameLabel", true), l => l.Text.EndsWith("Dana"));
            Assert.Contains(m_GamesForm.Controls.Find("GamePlayedLabel", true), l => l.Text.EndsWith("12"));
            GameTableControl table = TableControls().Single();
            Assert.Equal(new[] { "Avi", "Bob" }, Visible(table, "PlayerName"));
            Assert.Equal(2, Visible(table, "PlayerPicture").Length);
        }

        [Fact]
        public void TablesChangeDisappearCountTimeAndFilter()
        {
            OpenGamesList();
            Connect("Dana", Table(1, false, false, "Avi"), Table(2, true, true, "Bob", "Cid"));
            PumpUntil(() => TableControls().Count == 2);
            GameTableControl started = TableControls().Single(t => t.GameTable.GameId == 2);
            Assert.False(Find<Button>(started, "JoinButton").Enabled);
            int time = started.GameTable.Time;
            PumpUntil(() => started.GameTable.Time > time);

            m_Lobby.Send(new GameTableChangedMessage(1, new List<int> { 0, 0 }, new List<string> { "Avi", "Eve" }, new List<int> { 1, 2 }, false));
            GameTableControl unstarted = TableControls().Single(t => t.GameTable.GameId == 1);
            PumpUntil(() => Visible(unstarted, "PlayerName").Length == 2);
            Assert.True(Find<Button>(unstarted, "JoinButton").Enabled);

            Find<CheckBox>(m_GamesForm, "UnstartedGamesCheckBox").Checked = true;
            Assert.True(unstarted.Visible);
            Assert.False(started.Visible);
            Find<CheckBox>(m_GamesForm, "UnstartedGamesCheckBox").Checked = false;
            Find<CheckBox>(m_GamesForm, "RankedGamesCheckBox").Checked = true;
            Assert.False(unstarted.Visible);
            Assert.True(started.Visible);

            m_Lobby.Send(new GameTableDeletedMessage(2, new List<int>(), new List<int>(), 0, 0, true));
            PumpUntil(() => TableControls().Count == 1);
        }

        [Fact]
        public void OpenGame_AskedBeforeConnecting_CreatesTheGameOnceLoggedInAndJoinsIt()
        {
            PersonalDetails.OpenNewGame = true;
            System.Windows.Forms.Timer answerYes = new System.Windows.Forms.Timer();
            answerYes.Interval = 50;
            answerYes.Tick += (s, e) =>
            {
                YesNoBox box = Application.OpenForms.OfType<YesNoBox>().FirstOrDefault();
                if (box != null)
                {
                    answerYes.Stop();
                    Find<Button>(box, "YesButton").PerformClick();
                }
            };
            answerYes.Start();
            OpenGamesList();
            answerYes.Dispose();

            Connect("Dana");
            Assert.True(m_Lobby.Receive<CreateGameRequestMessage>().RankedGame);

            LoopbackPeer gameServer = NewGameServer();
            m_Lobby.Send(new CreateGameAnswerMessage(new IPEndPoint(IPAddress.Loopback, gameServer.Port), 12, true));
            HelloMessage hello = gameServer.Receive<HelloMessage>();
            Assert.Equal(12, hello.GameId);
            Assert.Equal(7, hello.PlayerPK);
            Assert.False(hello.Watch);
            Assert.False(m_GamesForm.Visible);
        }

        [Fact]
        public void JoinAndWatch_OpenTheGameWindowAndClosingItReturnsToTheList()
        {
            LoopbackPeer joinServer = NewGameServer();
            LoopbackPeer watchServer = NewGameServer();
            OpenGamesList();
            Connect("Dana", Table(4, false, false, joinServer.Port, "Avi"), Table(5, true, false, watchServer.Port, "Bob"));

            Find<Button>(TableControls().Single(t => t.GameTable.GameId == 4), "JoinButton").PerformClick();
            HelloMessage hello = joinServer.Receive<HelloMessage>();
            Assert.Equal(4, hello.GameId);
            Assert.False(hello.Watch);
            Assert.False(m_GamesForm.Visible);

            MainForm.sMainForm.Close();
            PumpUntil(() => m_GamesForm.Visible && !MainForm.sIsOpen);

            Find<Button>(TableControls().Single(t => t.GameTable.GameId == 5), "WatchButton").PerformClick();
            hello = watchServer.Receive<HelloMessage>();
            Assert.Equal(5, hello.GameId);
            Assert.True(hello.Watch);
        }

        private void OpenGamesList()
        {
            m_GLBusinessLogic = new GLBusinessLogic();
            m_GamesForm = new GamesForm("127.0.0.1", m_Lobby.Port, m_GLBusinessLogic);
            m_GamesForm.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Types the name, presses Connect and answers the login (L1) with the details (L2) and the tables (L3).
        /// </summary>
        private HelloMessage Connect(string a_Name, params GameTable.GameTable[] a_Tables)
        {
            Find<TextBox>(m_GamesForm, "PlayerNameTextBox").Text = a_Name;
            Find<Button>(m_GamesForm, "button3").PerformClick();
            HelloMessage hello = m_Lobby.Receive<HelloMessage>();

            GameTables tables = new GameTables();
            foreach (GameTable.GameTable table in a_Tables)
            {
                tables.AddGame(table);
            }
            m_Lobby.Send(new YourDetailsMessage(7, 1500, 3, 200, 9, 12, 1));
            m_Lobby.Send(new GamesListMessage(tables, tables.Count));
            PumpUntil(() => PersonalDetails.PlayerPK == 7 && TableControls().Count == a_Tables.Length && Find<Control>(m_GamesForm, "splitContainer1").Enabled);
            return hello;
        }

        private GameTable.GameTable Table(int a_GameId, bool a_Started, bool a_Ranked, params string[] a_Names)
        {
            return Table(a_GameId, a_Started, a_Ranked, 8001, a_Names);
        }

        private GameTable.GameTable Table(int a_GameId, bool a_Started, bool a_Ranked, int a_Port, params string[] a_Names)
        {
            GameTable.GameTable table = new GameTable.GameTable(a_GameId, 4, a_Names.Select(n => 0).ToList(), a_Names.ToList(),
                a_Names.Select((n, i) => i + 1).ToList(), a_Started, a_Ranked, new IPEndPoint(IPAddress.Loopback, a_Port));
            table.StartedTime = DateTime.Now.AddSeconds(-65);
            return table;
        }

        private LoopbackPeer NewGameServer()
        {
            LoopbackPeer gameServer = new LoopbackPeer();
            m_GameServers.Add(gameServer);
            return gameServer;
        }

        private List<GameTableControl> TableControls()
        {
            return m_GamesForm.Controls.Find("GameTableControl", true).OfType<GameTableControl>().ToList();
        }

        private static string[] Visible(Control a_Table, string a_Prefix)
        {
            return a_Table.Controls.Cast<Control>().Where(c => c.Name.StartsWith(a_Prefix) && c.Visible)
                .OrderBy(c => c.Left).Select(c => c.Text).ToArray();
        }
    }
}
