/*
 * Connects the games list to the lobby server and turns the server's messages into changes on the
 * games list form. Connect hooks handlers onto a new CommunicationModule, which builds its first
 * message by calling GetHelloMessage. Received messages and disconnects are passed with
 * BeginInvoke to GamesForm.sGamesForm's thread, and anything from a module other than the current
 * one is dropped there. The shared state is the table dictionary, the logged-in flag and a
 * create-game request that waits for login. JoinGame leaves the lobby: it hides the form,
 * disconnects and opens MainForm on the game server's end point.
 */
using System;
using System.Net;
using General;
using GameTable;

namespace MonopolXP.GUI.GamesList
{
    /// <summary>
    /// The games list's controller: the connection to the lobby server.
    /// Messages arrive on the connection's thread and are handled on the games list's thread.
    /// </summary>
    internal class GLBusinessLogic
    {
        /// <summary>
        /// The current lobby connection, or null before Connect and after Disconnect. Queued events
        /// compare their sender with it, so events from a replaced module are ignored.
        /// </summary>
        private CommunicationModule m_CommunicationModule;
        /// <summary>
        /// Tables by game id as the server last described them. It starts empty, so a change or
        /// deletion that arrives before the first list finds nothing.
        /// </summary>
        private GameTables m_GameTables;
        /// <summary>
        /// Set by YourDetailsMessage and cleared by every Disconnect. SendCreateGameMessage sends
        /// only while it is true.
        /// </summary>
        private bool m_LoggedIn;
        /// <summary>
        /// A create-game request made before login. ReceiveMessage sends it once the details
        /// arrive, using the ranked flag stored in the next field.
        /// </summary>
        private bool m_CreateGameRequested;
        private bool m_RequestedRankedGame;

        internal GLBusinessLogic()
        {
            m_GameTables = new GameTables();
        }

        #region Connection

        /// <summary>
        /// Connects to the lobby server; the first message logs the player in.
        /// </summary>
        internal void Connect(string a_IP, int a_Port)
        {
            // Unhooks and releases any earlier module and clears m_LoggedIn before a new module
            // takes its place.
            Disconnect();
            // A method is passed rather than a ready message, so the player's details are read
            // from PersonalDetails at the moment the module asks.
            m_CommunicationModule = new CommunicationModule(new MessageFactory(), GetHelloMessage);
            m_CommunicationModule.OnMessageReceived += new MessageReceiveEventHandler(CommunicationModule_OnMessageReceived);
            m_CommunicationModule.OnServerDisconnect += new EventHandler(CommunicationModule_OnServerDisconnect);
            m_CommunicationModule.ConnectToServer(a_IP, a_Port, false, false);
        }

        internal void UnInitialize()
        {
            // Unlike Disconnect alone, this also drops a pending create request, so a later
            // Connect does not create a game at login.
            m_CreateGameRequested = false;
            Disconnect();
        }

        private void Disconnect()
        {
            if (m_CommunicationModule != null)
            {
                m_CommunicationModule.OnMessageReceived -= new MessageReceiveEventHandler(CommunicationModule_OnMessageReceived);
                m_CommunicationModule.OnServerDisconnect -= new EventHandler(CommunicationModule_OnServerDisconnect);
                m_CommunicationModule.UnInitialize();
                m_CommunicationModule = null;
            }
            // Cleared even when there was no module.
            m_LoggedIn = false;
        }

        private Message GetHelloMessage()
        {
            return new HelloMessage(-1, PersonalDetails.PlayerPK, PersonalDetails.PlayerName, string.Empty, false,
                PersonalDetails.PlayerPoints, PersonalDetails.PlayerRanking,
                PersonalDetails.PlayerSecondaryPoints, PersonalDetails.PlayerSecondaryRanking);
        }

        private void CommunicationModule_OnMessageReceived(object sender, MessageListenerEventArgs e)
        {
            // The static form is read once into a local, so the null check, the disposed check and
            // BeginInvoke all use the same instance. A message that arrives while no form is open
            // is lost.
            GamesForm gamesForm = GamesForm.sGamesForm;
            if (e.Message != null && gamesForm != null && !gamesForm.IsDisposed)
            {
                // BeginInvoke queues ReceiveMessage on the form's thread and returns at once, so
                // the connection thread never waits for UI work.
                gamesForm.BeginInvoke(new ReceiveMessageDelegate(ReceiveMessage), sender, e);
            }
        }

        private void CommunicationModule_OnServerDisconnect(object sender, EventArgs e)
        {
            GamesForm gamesForm = GamesForm.sGamesForm;
            if (gamesForm != null && !gamesForm.IsDisposed)
            {
                gamesForm.BeginInvoke(new EventHandler(ServerDisconnected), sender, e);
            }
        }

        private void ServerDisconnected(object sender, EventArgs e)
        {
            // A disconnect event queued before a reconnect, or before Disconnect set the field to
            // null, no longer matches and is ignored.
            if (sender == m_CommunicationModule)
            {
                LoginFailed("@The connection to the games server was lost");
            }
        }

        /// <summary>
        /// Drops the connection and tells the player, who may then correct the name and connect again.
        /// </summary>
        private void LoginFailed(string a_Text)
        {
            Disconnect();
            GamesForm.sGamesForm.LoginPanel.Enabled = true;
            MoneypolyBox.Show(a_Text);
        }

        #endregion

        #region Messages

        private void ReceiveMessage(object sender, MessageListenerEventArgs e)
        {
            // The same sender check drops messages that were queued for a module that has since
            // been replaced or released.
            if (sender != m_CommunicationModule)
            {
                return;
            }

            Message message = e.Message;
            if (message is YourDetailsMessage)
            {
                PersonalDetails.SetDetails((YourDetailsMessage)message);
                m_LoggedIn = true;
                GamesForm.sGamesForm.RefreshDetails();
                // Now that m_LoggedIn is true, this call sends the waiting request and clears the
                // pending flag.
                if (m_CreateGameRequested)
                {
                    SendCreateGameMessage(m_RequestedRankedGame);
                }
            }
            else if (message is GamesListMessage)
            {
                // A full list replaces the stored tables entirely.
                m_GameTables = ((GamesListMessage)message).GameTables;
                GamesForm.sGamesForm.RefreshTables(m_GameTables);
            }
            else if (message is GameTableChangedMessage)
            {
                GameTableChanged((GameTableChangedMessage)message);
            }
            else if (message is GameTableDeletedMessage)
            {
                // Remove returns false for an id that is not in the list, and then nothing is
                // redrawn.
                if (m_GameTables.Remove(((GameTableDeletedMessage)message).GameId))
                {
                    GamesForm.sGamesForm.RefreshTables(m_GameTables);
                }
            }
            else if (message is CreateGameAnswerMessage)
            {
                CreateGameAnswerMessage answer = (CreateGameAnswerMessage)message;
                // Joins as a player, not a watcher, using the end point and ranked flag that the
                // answer carries.
                JoinGame(answer.GameId, answer.EndPoint, false, answer.RankedGame);
            }
            else if (message is PasswordIncorrectMessage)
            {
                LoginFailed("@Password incorrect");
            }
            else if (message is TooManyConnectionsMessage)
            {
                LoginFailed("@Too many connections, try again later");
            }
            else if (message is YouAreBannedMessage)
            {
                LoginFailed(string.Format(Translator.Translate("@You are banned for {0} minutes"),
                    ((YouAreBannedMessage)message).Minutes));
            }
        }

        /// <summary>
        /// A table changed. The message carries neither the game server nor the ranked flag, so a table that is
        /// not in the list yet is asked for with the whole list (the first message again, answered by the details and the tables).
        /// </summary>
        private void GameTableChanged(GameTableChangedMessage a_Message)
        {
            GameTable.GameTable gameTable;
            if (!m_GameTables.TryGetValue(a_Message.GameId, out gameTable))
            {
                // There is no refresh here; the list that answers the resent first message
                // replaces m_GameTables and refreshes the form.
                m_CommunicationModule.SendMessage(GetHelloMessage());
                return;
            }

            // Only the player lists change. The end point, the ranked flag and MaxPlayers stay as
            // they were.
            gameTable.PlayersPKs = a_Message.PlayersPKs;
            gameTable.PlayersNames = a_Message.PlayersNames;
            gameTable.PlayerPictureIDs = a_Message.PlayerPictureIDs;
            // Acts only on the change from waiting to started, so a repeated started message does
            // not reset the seconds that GameTableControl.IncreaseTime counts. A message with
            // IsStarted false leaves an already started table marked as started.
            if (a_Message.IsStarted && !gameTable.IsStarted)
            {
                gameTable.IsStarted = true;
                gameTable.StartedTime = DateTime.Now;
                gameTable.Time = 0;
            }
            GamesForm.sGamesForm.RefreshTables(m_GameTables);
        }

        #endregion

        #region Games

        /// <summary>
        /// Asks the lobby server for a new game; before the player is logged in, the request waits for it.
        /// </summary>
        internal void SendCreateGameMessage(bool a_RankedGame)
        {
            // Example: a ranked game requested before login stores true and waits; when
            // YourDetailsMessage arrives it calls this method again with true, and this time the
            // request is sent.
            if (m_LoggedIn)
            {
                m_CreateGameRequested = false;
                m_CommunicationModule.SendMessage(new CreateGameRequestMessage(-1, a_RankedGame));
            }
            else
            {
                m_CreateGameRequested = true;
                m_RequestedRankedGame = a_RankedGame;
            }
        }

        /// <summary>
        /// Leaves the lobby for the game window of the given game: it connects to that game's server.
        /// </summary>
        internal void JoinGame(int a_GameId, IPEndPoint a_EndPoint, bool a_IsWatch, bool a_RankedGame)
        {
            // While a game window is open, joining is ignored, and the lobby connection and any
            // pending request stay as they are.
            if (MainForm.sIsOpen && MainForm.sMainForm != null && !MainForm.sMainForm.IsDisposed)
            {
                return;
            }

            // Clears the pending request before Disconnect, so it is not sent on a later login.
            m_CreateGameRequested = false;
            if (GamesForm.sGamesForm != null)
            {
                GamesForm.sGamesForm.Hide();
            }
            // Lobby messages stop before the game window opens.
            Disconnect();

            // The end point is split into an address string and a port for MainForm.
            MainForm mainForm = new MainForm(a_GameId, PersonalDetails.PlayerPK, a_EndPoint.Address.ToString(), a_EndPoint.Port,
                a_IsWatch, a_RankedGame);
            mainForm.Show();
        }

        #endregion
    }
}
