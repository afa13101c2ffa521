/*
 * Drives one client in a game. It connects to the server, turns each incoming message into work on
 * the UI thread, and sends the player's actions back as messages. Received messages are posted
 * through BeginInvoke into a queue that HandlePendingMessages drains one at a time, in arrival
 * order. The queue can be paused by SuspendMessages and holds back later messages while a handler
 * is still running. Decoding goes to m_GUIModule on the UI thread and to m_SyncModule on any other
 * thread, as chosen by GetGameModuleForUserId. The constructor must run on the UI thread, and
 * UnInitialize ends receiving, sending and queued work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using General;
using MonopolXP.GUI;

namespace MonopolXP
{
    /// <summary>
    /// The in-game controller: connects to the game server, hands every message the server sends to the
    /// GUIModule on the UI thread and sends what the player does.
    /// </summary>
    internal class GameBusinessLogic
    {
        #region Variables
        internal GUIModule m_GUIModule;
        /// <summary>
        /// Raised on the UI thread for each chat message; with no subscriber, chat messages are
        /// dropped.
        /// </summary>
        internal event ReceiveChatMessageEventHandler OnChatMessageReceive;

        private int m_GameId;
        private int m_PlayerPK;
        private string m_HostName;
        /// <summary>
        /// True when joining only to watch; it goes into the hello message and changes what
        /// HandleGamePort accepts.
        /// </summary>
        private bool m_Watch;
        /// <summary>
        /// Set by Connect; until then SendMessage discards everything.
        /// </summary>
        private bool m_Connected;
        private bool m_UnInitialized;
        private bool m_Suspended;
        /// <summary>
        /// Touched only on the UI thread, where it marks that a drain of the queue is already
        /// running further up the stack.
        /// </summary>
        private bool m_Handling;
        /// <summary>
        /// Recorded at construction and compared in GetGameModuleForUserId to tell the UI thread
        /// from the receive thread.
        /// </summary>
        private int m_UIThreadId;

        private MainForm m_MainForm;
        private MessageFactory m_MessageFactory;
        private CommunicationModule m_CommunicationModule;

        /// <summary>
        /// The module that GameJoinAnswerMessage is decoded into on the receive thread; its state is then
        /// read into the GUIModule on the UI thread, so that the controls AddPlayer creates belong to it.
        /// </summary>
        private GameModule m_SyncModule;

        /// <summary>
        /// Holds the posted work in arrival order, shared under m_PendingLock with the suspend and
        /// uninitialize flags.
        /// </summary>
        private readonly Queue<MethodInvoker> m_PendingMessages = new Queue<MethodInvoker>();
        private readonly object m_PendingLock = new object();

        #endregion

        #region Initialization
        internal GameBusinessLogic(int a_GameId, int a_PlayerPK, bool a_RankedGame)
        {
            m_GameId = a_GameId;
            m_PlayerPK = a_PlayerPK;
            // The constructor is assumed to run on the UI thread; otherwise decoding would never
            // target m_GUIModule.
            m_UIThreadId = Thread.CurrentThread.ManagedThreadId;
            m_MainForm = MainForm.sMainForm;

            m_GUIModule = new GUIModule(MainForm.sMainForm, this, a_RankedGame);
            m_SyncModule = new GameModule(false, a_RankedGame);

            // The factory asks GetGameModuleForUserId which module a decoded message should write
            // into.
            m_MessageFactory = new MessageFactory(GetGameModuleForUserId);
            // GetHelloMessage is handed over as a callback, so the hello message is built from
            // PersonalDetails at the moment the module needs it.
            m_CommunicationModule = new CommunicationModule(m_MessageFactory, GetHelloMessage);
            m_CommunicationModule.OnMessageReceived += CommunicationModule_OnMessageReceived;
            m_CommunicationModule.OnServerDisconnect += CommunicationModule_OnServerDisconnect;
        }

        internal void Connect(string a_Host, int a_Port, bool a_Watch)
        {
            m_HostName = a_Host;
            m_Watch = a_Watch;
            // Set before connecting so that messages sent from handlers raised during the connect
            // are not discarded.
            m_Connected = true;
            m_CommunicationModule.ConnectToServer(a_Host, a_Port, false, a_Watch);
        }

        internal void UnInitialize()
        {
            // Makes repeated calls harmless; the flag also stops new posts and queue draining.
            if (!m_UnInitialized)
            {
                m_UnInitialized = true;
                m_CommunicationModule.UnInitialize();
                m_GUIModule.UnInitialize();
                m_GUIModule.StopTimer();
                lock (m_PendingLock)
                {
                    // Drops work that was posted but not yet run, so no handler touches the GUI
                    // after teardown.
                    m_PendingMessages.Clear();
                }
            }
        }

        private Message GetHelloMessage()
        {
            // A null player name is sent as an empty string.
            return new HelloMessage(m_GameId, m_PlayerPK, PersonalDetails.PlayerName ?? string.Empty, string.Empty, m_Watch,
                PersonalDetails.PlayerPoints, PersonalDetails.PlayerRanking, PersonalDetails.PlayerSecondaryPoints, PersonalDetails.PlayerSecondaryRanking);
        }

        private GameModule GetGameModuleForUserId(int a_UserId, string a_LogMessage)
        {
            // Ignores both arguments; only the calling thread decides the target module.
            if (Thread.CurrentThread.ManagedThreadId == m_UIThreadId)
            {
                return m_GUIModule;
            }

            return m_SyncModule;
        }
        #endregion

        #region Receiving
        /// <summary>
        /// Suspends the handling of incoming messages (the move animation); they wait in arrival order.
        /// </summary>
        internal void SuspendMessages()
        {
            lock (m_PendingLock)
            {
                m_Suspended = true;
            }
        }

        /// <summary>
        /// Handles the messages that arrived while suspended, in order, then the next ones as they come.
        /// </summary>
        internal void UnSuspendMessages()
        {
            lock (m_PendingLock)
            {
                m_Suspended = false;
            }
            // Called from inside a handler, this returns at once because m_Handling is set; the
            // outer drain loop still goes on, since it rechecks m_Suspended before each message.
            HandlePendingMessages();
        }

        private void CommunicationModule_OnMessageReceived(object sender, MessageListenerEventArgs e)
        {
            Message message = e.Message;
            // Keep-alive messages and nulls never reach the queue.
            if (message == null || message is KeepAliveMessage)
            {
                return;
            }

            PostToUIThread(delegate { HandleMessage(message); });
        }

        private void CommunicationModule_OnServerDisconnect(object sender, EventArgs e)
        {
            PostToUIThread(delegate { m_GUIModule.ServerDisconnected(); });
        }

        private void PostToUIThread(MethodInvoker a_Work)
        {
            // BeginInvoke needs a live window handle, so posts are dropped silently once the form
            // is gone, not yet created, or teardown has started.
            if (m_UnInitialized || m_MainForm == null || m_MainForm.IsDisposed || !m_MainForm.IsHandleCreated)
            {
                return;
            }

            try
            {
                // BeginInvoke runs the posts on the UI thread in the order they were made, which
                // keeps the queue in message arrival order.
                m_MainForm.BeginInvoke(new MethodInvoker(delegate { EnqueueMessage(a_Work); }));
            }
            catch (InvalidOperationException)
            {
                // the window closed meanwhile (ObjectDisposedException included)
            }
        }

        private void EnqueueMessage(MethodInvoker a_Work)
        {
            lock (m_PendingLock)
            {
                m_PendingMessages.Enqueue(a_Work);
            }
            // Tries to run the queue at once; while suspended or inside another handler, the item
            // just waits.
            HandlePendingMessages();
        }

        /// <summary>
        /// Handles the waiting messages in order; not again from inside a handler (a message box's own loop runs the
        /// posts that arrive while it is open), so that the later messages wait until the box is answered.
        /// </summary>
        private void HandlePendingMessages()
        {
            // Stops a nested drain, for example one started by BeginInvoke work that a modal
            // message box's loop runs while a handler waits for an answer.
            if (m_Handling)
            {
                return;
            }

            m_Handling = true;
            try
            {
                while (true)
                {
                    MethodInvoker work;
                    lock (m_PendingLock)
                    {
                        // Rechecked before every item, so a handler that suspends or uninitializes
                        // stops the loop after itself.
                        if (m_Suspended || m_UnInitialized || m_PendingMessages.Count == 0)
                        {
                            return;
                        }
                        work = m_PendingMessages.Dequeue();
                    }
                    // Runs outside the lock; if it throws, the finally clears m_Handling and the
                    // remaining items wait for the next enqueue or unsuspend.
                    work();
                }
            }
            finally
            {
                m_Handling = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread: the GUIModule call for each message of the game server.
        /// </summary>
        private void HandleMessage(Message a_Message)
        {
            // Message types not listed here are ignored without error.
            switch (a_Message.MessageType)
            {
                case Message.eMessageType.mtGamePort:
                    HandleGamePort((GamePortMessage)a_Message);
                    break;

                case Message.eMessageType.mtGameJoinAnswer:
                    HandleGameJoinAnswer((GameJoinAnswerMessage)a_Message);
                    break;

                case Message.eMessageType.mtUserConnected:
                    UserConnectedMessage userConnected = (UserConnectedMessage)a_Message;
                    m_GUIModule.AddPlayer(userConnected.PlayerID, userConnected.PlayerPK, userConnected.PlayerName, userConnected.PlayerPictureID,
                        userConnected.RealMoney, userConnected.PlayerPoints, userConnected.PlayerRanking, userConnected.PlayerSecondaryPoints, userConnected.PlayerSecondaryRanking);
                    break;

                case Message.eMessageType.mtObserverJoined:
                    m_GUIModule.ObserverJoined();
                    break;

                case Message.eMessageType.mtObserverLeft:
                    m_GUIModule.ObserverLeft();
                    break;

                case Message.eMessageType.mtChangePlayerPicture:
                    ChangePlayerPictureMessage pictureMessage = (ChangePlayerPictureMessage)a_Message;
                    m_GUIModule.UpdatePlayerPicture(pictureMessage.PlayerID, pictureMessage.PlayerPictureID);
                    break;

                case Message.eMessageType.mtChat:
                    ChatMessage chatMessage = (ChatMessage)a_Message;
                    if (OnChatMessageReceive != null)
                    {
                        OnChatMessageReceive(this, new ChatMessageEventArgs(chatMessage.MessageText, chatMessage.IsForEveryBody, chatMessage.UserID));
                    }
                    break;

                case Message.eMessageType.mtStartGame:
                    m_GUIModule.StartGame(((StartGameMessage)a_Message).StartPlayerID);
                    break;

                case Message.eMessageType.mtPlayerKick:
                    int kickedPlayerID = ((PlayerKickMessage)a_Message).PlayerToKick;
                    // A kick aimed at this client ends its own session; any other kick is shown
                    // like a disconnect of that player.
                    if (kickedPlayerID == m_GUIModule.Players.GetOwnPlayerID())
                    {
                        m_GUIModule.KickYourSelf();
                    }
                    else
                    {
                        m_GUIModule.PlayerDisconnect(kickedPlayerID);
                    }
                    break;

                case Message.eMessageType.mtDropDiceAnswer:
                    DropDiceAnswerMessage diceMessage = (DropDiceAnswerMessage)a_Message;
                    int firstDice = diceMessage.FirstDice;
                    int secondDice = diceMessage.SecondDice;
                    // The dice values go through locals because the call takes ref arguments;
                    // changes made there do not reach the message.
                    m_GUIModule.DropDice(true, ref firstDice, ref secondDice);
                    break;

                case Message.eMessageType.mtLuckyCardAnswer:
                    LuckyCardAnswerMessage luckyCardMessage = (LuckyCardAnswerMessage)a_Message;
                    int luckyCardIndex = luckyCardMessage.CardIndex;
                    m_GUIModule.OpenLuckyCard(luckyCardMessage.PlayerID, luckyCardMessage.LuckyCardType, true, ref luckyCardIndex);
                    break;

                case Message.eMessageType.mtBuyProperty:
                    m_GUIModule.BuyProperty(a_Message.UserID, ((BuyPropertyMessage)a_Message).PropertyID);
                    break;

                case Message.eMessageType.mtBuyHouse:
                    m_GUIModule.BuyHouse(((BuyHouseMessage)a_Message).PropertyID);
                    break;

                case Message.eMessageType.mtSellHouse:
                    m_GUIModule.SellHouse(((SellHouseMessage)a_Message).PropertyID);
                    break;

                case Message.eMessageType.mtSellProperty:
                    m_GUIModule.SellProperty(((SellPropertyMessage)a_Message).PropertyID);
                    break;

                case Message.eMessageType.mtJumpToNextTransportStation:
                    m_GUIModule.MoveCurrentPlayerToNextTransportStation(a_Message.UserID);
                    break;

                case Message.eMessageType.mtTotalSell:
                    m_GUIModule.OpenTotalSellControlIfNeeded(((TotalSellScreenMessage)a_Message).PlayerId);
                    break;

                case Message.eMessageType.mtNextTurn:
                    HandleNextTurn((NextTurnMessage)a_Message);
                    break;

                case Message.eMessageType.mtTotalSellAnswer:
                    TotalSellAnswerMessage totalSellMessage = (TotalSellAnswerMessage)a_Message;
                    m_GUIModule.TotalSell(totalSellMessage.Properties, totalSellMessage.SellingList);
                    break;

                case Message.eMessageType.mtDropDiceOutOfJailAnswer:
                    m_GUIModule.GetOutOfJailByKubes(((DropDiceOutOfJailAnswerMessage)a_Message).Kubes);
                    break;

                case Message.eMessageType.mtPayOutOfJail:
                    m_GUIModule.GetOutOfJailByPayment();
                    break;

                case Message.eMessageType.mtUseOutOfJailCard:
                    m_GUIModule.GetOutOfJailByCard();
                    break;

                case Message.eMessageType.mtProposalRequest:
                    ProposalRequestMessage requestMessage = (ProposalRequestMessage)a_Message;
                    m_GUIModule.GetProposalRequest(requestMessage.SendProperties, requestMessage.GetProperties, requestMessage.UserID, requestMessage.MoneyGiven, requestMessage.AllowNegotiation);
                    break;

                case Message.eMessageType.mtProposalAccept:
                    ProposalAcceptMessage acceptMessage = (ProposalAcceptMessage)a_Message;
                    m_GUIModule.ProposalAccept(acceptMessage.ProposeToPlayerID, acceptMessage.UserID, acceptMessage.SendProperties, acceptMessage.GetProperties, acceptMessage.MoneyGiven);
                    break;

                case Message.eMessageType.mtProposalReject:
                    ProposalRejectMessage rejectMessage = (ProposalRejectMessage)a_Message;
                    m_GUIModule.ProposalRejected(rejectMessage.UserID, rejectMessage.IsActual, rejectMessage.IsBusy, rejectMessage.YouAreBusy);
                    break;

                case Message.eMessageType.mtProposalCancel:
                    ProposalCancelMessage cancelMessage = (ProposalCancelMessage)a_Message;
                    m_GUIModule.ProposalCanceled(cancelMessage.UserID, cancelMessage.PlayerToCancel);
                    break;

                case Message.eMessageType.mtBankRub:
                    m_GUIModule.PlayerBankRubbed(a_Message.UserID);
                    break;

                case Message.eMessageType.mtUserDisconnect:
                    m_GUIModule.PlayerDisconnect(a_Message.UserID);
                    break;

                case Message.eMessageType.mtPlayerLost:
                    m_GUIModule.PlayerLost(((PlayerLostMessage)a_Message).PlayerId);
                    break;

                case Message.eMessageType.mtGameOver:
                    m_GUIModule.GameOver();
                    break;

                case Message.eMessageType.mtBanPlayerMessage:
                    BanPlayerMessage banMessage = (BanPlayerMessage)a_Message;
                    m_GUIModule.BanPlayer(banMessage.PlayerPKToBan, banMessage.Reason, banMessage.Points, banMessage.Hours, banMessage.KickFromGame);
                    break;
            }
        }

        private void HandleGamePort(GamePortMessage a_Message)
        {
            // The id given by the server is stored both in the static field on Message and in the
            // GUIModule.
            Message.m_OwnPlayerID = a_Message.GivenUserID;
            m_GUIModule.SetPlayerID(a_Message.GivenUserID);

            // Watchers may enter a full or started game; a player sees the full-game notice first,
            // then the client tears down and closes the main form.
            if (!m_Watch && (a_Message.IsGameFull || a_Message.GameStarted))
            {
                if (a_Message.IsGameFull)
                {
                    MoneypolyBox.Show("@The game is full");
                }
                else
                {
                    MoneypolyBox.Show("@The game has already started");
                }
                UnInitialize();
                m_MainForm.Close();
            }
        }

        private void HandleGameJoinAnswer(GameJoinAnswerMessage a_Message)
        {
            // The receive thread decoded the game into m_SyncModule: read it into the GUIModule here.
            ByteStream stream = new ByteStream();
            // Encoding the message again and decoding it here, on the UI thread, makes the
            // factory's callback return m_GUIModule, so the game state is written into it.
            m_MessageFactory.MessageToByteStream(a_Message, stream);
            // A fresh module is installed first so that later decodes on the receive thread start
            // from an empty game.
            m_SyncModule = new GameModule(false, m_GUIModule.RankedGame);
            m_MessageFactory.ByteStreamToMessage(stream);

            m_GUIModule.SetWatchMode(m_Watch);
            m_GUIModule.RefreshCards();
            m_GUIModule.RefreshPlayers();
            // Raises the user-added event for every player in the received game, so listeners such
            // as the player list pick them up.
            foreach (Player player in m_GUIModule.Players)
            {
                m_GUIModule.FireUserAddedEvent(player.PlayerID);
            }
            m_GUIModule.RefreshStartGameButton();

            // Joining a game already in progress also starts the timing and highlights the player
            // whose turn it is.
            if (m_GUIModule.IsGameStarted)
            {
                m_GUIModule.InitTiming();
                m_GUIModule.UserList.SetTurn(m_GUIModule.CurrentTurn);
            }
        }

        private void HandleNextTurn(NextTurnMessage a_Message)
        {
            PlayersList players = m_GUIModule.Players;
            // Amounts are matched to players by position and stop at the shorter list; with 4
            // players and 3 amounts, only the first three are updated.
            for (int i = 0; i < players.Count && i < a_Message.PlayersMoney.Count; i++)
            {
                players[i].Money = a_Message.PlayersMoney[i];
            }
            m_GUIModule.SetTurn(a_Message.PlayerID);
        }

        #endregion

        #region Sending
        private void SendMessage(Message a_Message)
        {
            // Anything sent before Connect or after UnInitialize is dropped without notice.
            if (m_Connected && !m_UnInitialized)
            {
                m_CommunicationModule.SendMessage(a_Message);
            }
        }

        internal void SendQuitMessage()
        {
            SendMessage(new QuitMessage());
        }

        internal void SendChatMessage(string a_Text)
        {
            // The true flag with user 0 is the to-everybody form; the overload below passes false
            // and the target id.
            SendMessage(new ChatMessage(true, 0, a_Text));
        }

        internal void SendChatMessage(string a_Text, int a_ToUserID)
        {
            SendMessage(new ChatMessage(false, a_ToUserID, a_Text));
        }

        internal void SendPlayerPictureMessage(int a_PlayerID, int a_PictureID)
        {
            SendMessage(new ChangePlayerPictureMessage(a_PlayerID, a_PictureID));
        }

        internal void SendKickPlayerMessage(int a_PlayerID)
        {
            SendMessage(new PlayerKickMessage(a_PlayerID));
        }

        internal void SendStartGameRequest()
        {
            SendMessage(new StartGameRequestMessage());
        }

        internal void SendDropDiceRequestMessage()
        {
            SendMessage(new DropDiceRequestMessage());
        }

        internal void SendEndTurnMessage()
        {
            SendMessage(new EndTurnMessage());
        }

        internal void SendBuyPropertyMessage(int a_PropertyID)
        {
            SendMessage(new BuyPropertyMessage(a_PropertyID));
        }

        internal void SendBuyHouseMessage(int a_PropertyID)
        {
            SendMessage(new BuyHouseMessage(a_PropertyID));
        }

        internal void SendSellHouseMessage(int a_PropertyID)
        {
            SendMessage(new SellHouseMessage(a_PropertyID));
        }

        internal void SendSellPropertyMessage(int a_PropertyID)
        {
            SendMessage(new SellPropertyMessage(a_PropertyID));
        }

        internal void SendJumpToNextTransportStationMessage()
        {
            SendMessage(new JumpToNextTransportStationMessage());
        }

        internal void SendDropDiceOutOfJailRequestMessage()
        {
            SendMessage(new DropDiceOutOfJailRequestMessage());
        }

        internal void SendPayOutOfJailMessage()
        {
            SendMessage(new PayOutOfJailMessage());
        }

        internal void SendUseOutOfJailCardMessage()
        {
            SendMessage(new UseOutOfJailCardMessage());
        }

        /// <summary>
        /// Proposes a deal to a_ToPlayerID: card indexes given and asked for (the out of jail card included) and money.
        /// </summary>
        internal void SendProposalRequest(List<int> a_SendProperties, List<int> a_GetProperties, int a_ToPlayerID, int a_Money, bool a_AllowNegotiation)
        {
            SendMessage(new ProposalRequestMessage(a_SendProperties, a_GetProperties, a_ToPlayerID, a_Money, a_AllowNegotiation));
        }

        /// <summary>
        /// Accepts the deal that a_ProposerID proposed (the lists and money as GetProposalRequest got them).
        /// </summary>
        internal void SendProposalAccept(List<int> a_SendProperties, List<int> a_GetProperties, int a_ProposerID, int a_Money)
        {
            SendMessage(new ProposalAcceptMessage(a_SendProperties, a_GetProperties, a_ProposerID, a_Money));
        }

        internal void SendProposalReject(int a_RejectedPlayer, bool a_IsActual, bool a_IsBusy, bool a_YouAreBusy)
        {
            SendMessage(new ProposalRejectMessage(a_RejectedPlayer, a_IsActual, a_IsBusy, a_YouAreBusy));
        }

        internal void SendProposalCancel(int a_PlayerID)
        {
            SendMessage(new ProposalCancelMessage(a_PlayerID));
        }

        internal void SendTotalSellAnswerMessage(List<int> a_Properties, List<int> a_SellingList)
        {
            SendMessage(new TotalSellAnswerMessage(a_Properties, a_SellingList));
        }

        internal void SendBankRubMessage()
        {
            SendMessage(new BankRubMessage());
        }

        /// <summary>
        /// An inspector bans a player of this game (the game, the inspector and the game server are filled in here).
        /// </summary>
        internal void SendBanPlayerMessage(int a_PlayerPKToBan, string a_Reason, ushort a_Hours, ushort a_Points, bool a_KickFromGame)
        {
            // The game id, this client's own PK and the host given to Connect are added to the
            // inspector's arguments.
            SendMessage(new BanPlayerMessage(m_GameId, PersonalDetails.PlayerPK, a_PlayerPKToBan, a_Reason, a_Hours, a_Points, a_KickFromGame, m_HostName));
        }
        #endregion
    }
}
