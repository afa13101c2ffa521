/*
 * Tests the games list on the program's real start path: RunFromStart runs Application.Run(new
 * EnterForm()) on its own STA thread, waits on Application.Idle until the games list exists, runs
 * the test body inside that loop, can then wait for a change made by the loop, and closes the
 * forms so the run ends, rethrowing any failure on the tests' thread. The lobby peer listens on
 * App.config's LobbyServerPort, where the program connects. Connect and Table build the lobby's
 * answers; game servers from NewGameServer receive the hello of the game window that a join opens.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Threading;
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
    /// The games list that the program's start (EnterForm) opens, against a loopback lobby server on the port of the
    /// tests' App.config, and a loopback game server for the game window that a join opens.
    /// </summary>
    public class LobbyTests : IDisposable
    {
        /// <summary>
        /// int.Parse throws if the setting is missing; the port is fixed, since the program
        /// connects to the configured one.
        /// </summary>
        private readonly LoopbackPeer m_Lobby = new LoopbackPeer(int.Parse(ConfigurationManager.AppSettings["LobbyServerPort"]));
        /// <summary>
        /// Every game server made by NewGameServer, so that Dispose can release them all.
        /// </summary>
        private readonly List<LoopbackPeer> m_GameServers = new List<LoopbackPeer>();
        /// <summary>
        /// Set on the program's thread once the games list has loaded, then used by the test body
        /// and the helpers.
        /// </summary>
        private GamesForm m_GamesForm;

        /// <summary>
        /// xUnit makes a new instance for each test, so this constructor resets the statics that an
        /// earlier test may have changed.
        /// </summary>
        public LobbyTests()
        {
            GamesForm.sGamesForm = null;
            PersonalDetails.PlayerPK = -1;
            PersonalDetails.OpenNewGame = false;
            PersonalDetails.SelectedGameIdFromWeb = -1;
            PersonalDetails.SelectedWatchGameIdFromWeb = -1;
        }

        /// <summary>
        /// xUnit calls this after each test, which closes the lobby peer and every game server.
        /// </summary>
        public void Dispose()
        {
            m_Lobby.Dispose();
            foreach (LoopbackPeer gameServer in m_GameServers)
            {
                gameServer.Dispose();
            }
        }

        [Fact]
        public void Connect_AfterARefusedLoginLogsInAndShowsDetailsAndTables()
        {
            RunFromStart(() =>
            {
                // A name made of a single space still sends a hello; the PasswordIncorrectMessage
                // is the refusal.
                Find<TextBox>(m_GamesForm, "PlayerNameTextBox").Text = " ";
                Find<Button>(m_GamesForm, "ConnectButton").PerformClick();
                m_Lobby.Receive<HelloMessage>();
                List<string> told = new List<string>();
                using (AnswerBoxes(told))
                {
                    m_Lobby.Send(new PasswordIncorrectMessage());
                    // AnswerBoxes presses OK for the box; the wait ends once its text has been
                    // recorded.
                    PumpUntil(() => told.Count == 1, "the refusal");
                }
                Assert.Equal(General.Translator.Translate("@Password incorrect"), told[0]);
                // The login panel stays enabled after the refusal, so the second Connect can log
                // in.
                Assert.True(m_GamesForm.LoginPanel.Enabled);

                HelloMessage hello = Connect("Dana", Table(3, false, false, "Avi", "Bob"));
                Assert.Equal("Dana", hello.PlayerName);
                // The lobby hello carries -1 as its game id.
                Assert.Equal(-1, hello.GameId);
                // The PK 7, Inspector and the "12" played games below come from the details that
                // Connect sends.
                Assert.Equal(7, PersonalDetails.PlayerPK);
                Assert.True(PersonalDetails.Inspector);
                Assert.Contains(m_GamesForm.Controls.Find("NameLabel", true), l => l.Text.EndsWith("Dana"));
                Assert.Contains(m_GamesForm.Controls.Find("GamePlayedLabel", true), l => l.Text.EndsWith("12"));
                GameTableControl table = TableControls().Single();
                // Visible returns the table's shown names ordered from left to right.
                Assert.Equal(new[] { "Avi", "Bob" }, Visible(table, "PlayerName"));
                Assert.Equal(2, Visible(table, "PlayerPicture").Length);
            });
        }

        [Fact]
        public void TablesChangeDisappearCountTimeAndFilter()
        {
            // Declared outside the body so that the loop condition can read them after the body
            // has ended.
            GameTableControl started = null;
            int time = 0;
            RunFromStart(() =>
            {
                Connect("Dana", Table(1, false, false, "Avi"), Table(2, true, true, "Bob", "Cid"));
                PumpUntil(() => TableControls().Count == 2);
                started = TableControls().Single(t => t.GameTable.GameId == 2);
                // The started table's join button is disabled.
                Assert.False(Find<Button>(started, "JoinButton").Enabled);

                // Table 1 changes to the players "Avi" and "Eve" and stays unstarted, so its join
                // button stays enabled.
                m_Lobby.Send(new GameTableChangedMessage(1, new List<int> { 0, 0 }, new List<string> { "Avi", "Eve" }, new List<int> { 1, 2 }, false));
                GameTableControl unstarted = TableControls().Single(t => t.GameTable.GameId == 1);
                PumpUntil(() => Visible(unstarted, "PlayerName").Length == 2);
                Assert.True(Find<Button>(unstarted, "JoinButton").Enabled);

                // Each filter checkbox hides the tables that do not match it and shows the ones
                // that do.
                Find<CheckBox>(m_GamesForm, "UnstartedGamesCheckBox").Checked = true;
                Assert.True(unstarted.Visible);
                Assert.False(started.Visible);
                Find<CheckBox>(m_GamesForm, "UnstartedGamesCheckBox").Checked = false;
                Find<CheckBox>(m_GamesForm, "RankedGamesCheckBox").Checked = true;
                Assert.False(unstarted.Visible);
                Assert.True(started.Visible);

                // Deletes table 1, leaving the started table alone.
                m_Lobby.Send(new GameTableDeletedMessage(1, new List<int>(), new List<int>(), 0, 0, false));
                PumpUntil(() => TableControls().Count == 1);
                // The last argument below passes once the program's own loop has advanced the
                // started table's time past this value.
                time = started.GameTable.Time;
            }, () => started.GameTable.Time > time);
        }

        [Fact]
        public void OpenGame_AskedBeforeConnecting_CreatesTheGameOnceLoggedInAndJoinsIt()
        {
            // With OpenNewGame set the start asks a yes/no question before connecting; the
            // constructor resets it to false for the other tests.
            PersonalDetails.OpenNewGame = true;
            // Made in a_BeforeTheStart on the program's thread, so its ticks run in the program's
            // loop while the start waits on the box.
            System.Windows.Forms.Timer answerYes = null;
            RunFromStart(() =>
            {
                // The box has been answered by the time the games list loads, so the timer is no
                // longer needed.
                answerYes.Dispose();
                Connect("Dana");
                Assert.True(m_Lobby.Receive<CreateGameRequestMessage>().RankedGame);

                LoopbackPeer gameServer = NewGameServer();
                // The answer points at the new game server's port with game id 12; the game
                // window's hello then goes there.
                m_Lobby.Send(new CreateGameAnswerMessage(new IPEndPoint(IPAddress.Loopback, gameServer.Port), 12, true));
                HelloMessage hello = gameServer.Receive<HelloMessage>();
                Assert.Equal(12, hello.GameId);
                // The game hello carries PK 7 from the details that Connect sent.
                Assert.Equal(7, hello.PlayerPK);
                Assert.False(hello.Watch);
                // The games list is hidden while the game window is open.
                Assert.False(m_GamesForm.Visible);
            }, null, () =>
            {
                // A WinForms timer ticks on the thread that created it, here the program's; it
                // stops on the first box found, so Yes is pressed only once.
                answerYes = new System.Windows.Forms.Timer { Interval = 50 };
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
            });
        }

        [Fact]
        public void JoinAndWatch_OpenTheGameWindowAndClosingItReturnsToTheList()
        {
            LoopbackPeer joinServer = NewGameServer();
            LoopbackPeer watchServer = NewGameServer();
            RunFromStart(() =>
            {
                // Table 4 is unstarted and joinable and table 5 is started and can be watched,
                // each pointing at its own game server.
                Connect("Dana", Table(4, false, false, joinServer.Port, "Avi"), Table(5, true, false, watchServer.Port, "Bob"));

                Find<Button>(TableControls().Single(t => t.GameTable.GameId == 4), "JoinButton").PerformClick();
                HelloMessage hello = joinServer.Receive<HelloMessage>();
                Assert.Equal(4, hello.GameId);
                Assert.False(hello.Watch);
                Assert.False(m_GamesForm.Visible);

                // Closing the game window through the static brings the games list back and clears
                // sIsOpen.
                MainForm.sMainForm.Close();
                PumpUntil(() => m_GamesForm.Visible && !MainForm.sIsOpen);

                // The watch button sends the hello to table 5's server with Watch set.
                Find<Button>(TableControls().Single(t => t.GameTable.GameId == 5), "WatchButton").PerformClick();
                hello = watchServer.Receive<HelloMessage>();
                Assert.Equal(5, hello.GameId);
                Assert.True(hello.Watch);
            });
        }

        /// <summary>
        /// Runs the program's start as GamesForm.Main does, Application.Run(new EnterForm()), and a_Test on the games
        /// list once it has loaded (its name panel moved to the front); then waits up to 10 s for a_ThenInTheLoop to
        /// come true in the program's own message loop (not in a pump of the test), and closes the games list, which
        /// ends the run. a_BeforeTheStart runs on the program's thread before the start (a box that the start opens is
        /// answered from there).
        /// </summary>
        private void RunFromStart(Action a_Test, Func<bool> a_ThenInTheLoop = null, Action a_BeforeTheStart = null)
        {
            // Ticks from a thread-pool thread and wakes the program's loop through WakeUp.
            System.Threading.Timer wake = null;
            // Shared by both threads; the first exception stored is the one reported.
            Exception failure = null;
            // Stays at MaxValue until the body has run, so the wait cannot time out before that.
            DateTime deadline = DateTime.MaxValue;
            EventHandler runTest = null;
            EventHandler waitInTheLoop = null;
            runTest = (sender, e) =>
            {
                // Idle fires many times; the body waits until the games list exists and its login
                // panel is a direct child of that form.
                if (GamesForm.sGamesForm == null || GamesForm.sGamesForm.LoginPanel.Parent != GamesForm.sGamesForm)
                {
                    return;
                }
                // Unsubscribing first makes the body run only once.
                Application.Idle -= runTest;
                m_GamesForm = GamesForm.sGamesForm;
                try
                {
                    // An exception is stored rather than thrown, so the forms are still closed and
                    // the run still ends.
                    a_Test();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
                deadline = DateTime.UtcNow.AddSeconds(10);
                Application.Idle += waitInTheLoop;
                // wakes the loop, so that the wait is checked even when nothing else happens
                wake = new System.Threading.Timer(state => WakeUp(), null, 100, 100);
            };
            waitInTheLoop = (sender, e) =>
            {
                bool timedOut = DateTime.UtcNow > deadline;
                // Keeps waiting only while there is no failure, a condition is given, it is still
                // false and time is left; without a condition the cleanup runs on the first idle.
                if (failure == null && a_ThenInTheLoop != null && !a_ThenInTheLoop() && !timedOut)
                {
                    return;
                }
                Application.Idle -= waitInTheLoop;
                wake.Dispose();
                if (failure == null && timedOut)
                {
                    failure = new TimeoutException("the program's own message loop did not bring the expected change");
                }
                // The static no longer points at the form that is about to close.
                GamesForm.sGamesForm = null;
                // A game window left open by the test is closed too.
                if (MainForm.sIsOpen && !MainForm.sMainForm.IsDisposed)
                {
                    MainForm.sMainForm.Close();
                }
                // The failure, if any, is rethrown only after the games list has been closed.
                m_GamesForm.Close();
                if (failure != null)
                {
                    // out of the program's loop, which an unloaded start form would not end
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }
            };
            // the program's own thread, so that its loop leaves the tests' thread as it was
            Thread program = new Thread(() =>
            {
                // Runs on the program's thread before the idle handler is added and before the
                // start form exists.
                a_BeforeTheStart?.Invoke();
                Application.Idle += runTest;
                try
                {
                    // The same start as GamesForm.Main.
                    Application.Run(new EnterForm());
                }
                catch (Exception exception)
                {
                    // the failure thrown to end the loop, or the start's own: the first is reported from the tests' thread below
                    failure = failure ?? exception;
                }
            });
            // A background thread cannot keep the test process alive if the loop never ends.
            program.IsBackground = true;
            // WinForms needs a single-threaded apartment.
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            // Waits up to 60 s for the run to end; the message includes any failure recorded so
            // far.
            Assert.True(program.Join(60000), "the program's start did not end when the games list closed: " + failure);
            if (failure != null)
            {
                // Capture and Throw keep the exception's original stack trace.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>
        /// An empty BeginInvoke posts a message to the games list, so its loop handles it, goes
        /// idle again and raises Idle.
        /// </summary>
        private void WakeUp()
        {
            try
            {
                m_GamesForm.BeginInvoke(new MethodInvoker(delegate { }));
            }
            catch (Exception)
            {
                // not open yet, or closed already
            }
        }

        /// <summary>
        /// Types the name, presses Connect and answers the login with the details and the tables.
        /// </summary>
        private HelloMessage Connect(string a_Name, params GameTable.GameTable[] a_Tables)
        {
            Find<TextBox>(m_GamesForm, "PlayerNameTextBox").Text = a_Name;
            Find<Button>(m_GamesForm, "ConnectButton").PerformClick();
            // The lobby hello is taken before the login is answered.
            HelloMessage hello = m_Lobby.Receive<HelloMessage>();

            GameTables tables = new GameTables();
            foreach (GameTable.GameTable table in a_Tables)
            {
                tables.AddGame(table);
            }
            // The details begin with PK 7, which the wait below checks.
            m_Lobby.Send(new YourDetailsMessage(7, 1500, 3, 200, 9, 12, 1));
            m_Lobby.Send(new GamesListMessage(tables, tables.Count));
            // Waits for the details, every table's control and the enabled split container, the
            // last sign that the login has been handled.
            PumpUntil(() => PersonalDetails.PlayerPK == 7 && TableControls().Count == a_Tables.Length && Find<Control>(m_GamesForm, "splitContainer1").Enabled);
            return hello;
        }

        private GameTable.GameTable Table(int a_GameId, bool a_Started, bool a_Ranked, params string[] a_Names)
        {
            // Uses port 8001 for tables that no test joins.
            return Table(a_GameId, a_Started, a_Ranked, 8001, a_Names);
        }

        private GameTable.GameTable Table(int a_GameId, bool a_Started, bool a_Ranked, int a_Port, params string[] a_Names)
        {
            // One entry per name in each list: two names give [0, 0], the names, and the pictures
            // [1, 2].
            GameTable.GameTable table = new GameTable.GameTable(a_GameId, 4, a_Names.Select(n => 0).ToList(), a_Names.ToList(),
                a_Names.Select((n, i) => i + 1).ToList(), a_Started, a_Ranked, new IPEndPoint(IPAddress.Loopback, a_Port));
            // Started 65 seconds ago, so the table's time already has a value to count on from.
            table.StartedTime = DateTime.Now.AddSeconds(-65);
            return table;
        }

        private LoopbackPeer NewGameServer()
        {
            // Each game server gets a fresh LoopbackPeer and is recorded for Dispose.
            LoopbackPeer gameServer = new LoopbackPeer();
            m_GameServers.Add(gameServer);
            return gameServer;
        }

        private List<GameTableControl> TableControls()
        {
            // Finds the table controls anywhere under the games list by their name.
            return m_GamesForm.Controls.Find("GameTableControl", true).OfType<GameTableControl>().ToList();
        }

        private static string[] Visible(Control a_Table, string a_Prefix)
        {
            // Only controls whose name starts with the prefix and that are visible count, ordered
            // by their left edge.
            return a_Table.Controls.Cast<Control>().Where(c => c.Name.StartsWith(a_Prefix) && c.Visible)
                .OrderBy(c => c.Left).Select(c => c.Text).ToArray();
        }
    }
}
