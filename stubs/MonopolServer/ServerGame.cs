// Stand-in for the MoneyPoly game server, which is not part of this project.
using System.Collections.Generic;
using MonopolXP;

namespace MonopolServer
{
    /// <summary>
    /// The server's copy of a game (built with a_IsServer = true): a landing on a lucky card is kept until the
    /// answer to the move has gone out, then the card is drawn.
    /// </summary>
    public class ServerGameModule : GameModule
    {
        private LuckyCard m_PendingLuckyCard;
        private int m_PendingLuckyPlayerId;

        public ServerGameModule(bool a_Ranked)
            : base(true, a_Ranked)
        {
        }

        protected override void HandleLuckyCard(Player a_Player, LuckyCard a_LuckyCard)
        {
            m_PendingLuckyCard = a_LuckyCard;
            m_PendingLuckyPlayerId = a_Player.PlayerID;
        }

        public bool TakePendingLuckyCard(out int a_PlayerId, out int a_CardType)
        {
            a_PlayerId = m_PendingLuckyPlayerId;
            a_CardType = m_PendingLuckyCard == null ? -1 : m_PendingLuckyCard.CardType;
            bool l_Pending = m_PendingLuckyCard != null;
            m_PendingLuckyCard = null;
            return l_Pending;
        }

        /// <summary>
        /// Three pairs of dice for a player trying to leave the jail.
        /// </summary>
        public List<int> DropJailDice()
        {
            List<int> l_Dice = new List<int>();
            for (int i = 0; i < 6; i++)
            {
                l_Dice.Add(m_RandNumberGenerator.Next(1, 7));
            }
            return l_Dice;
        }
    }

    /// <summary>
    /// One game on the game port: its connections (players and observers) and its ServerGameModule.
    /// </summary>
    public class ServerGame
    {
        private const int MAX_PLAYER_ID = 254;

        private class Seat
        {
            public int m_PlayerId;
            public int m_PK;
        }

        private GameServer m_Server;
        private int m_GameId;
        private ServerGameModule m_Module;
        private Dictionary<Connection, Seat> m_Seats = new Dictionary<Connection, Seat>();
        private int m_NextPlayerId = 1;
        private bool m_Over;
        private List<int> m_LostPlayers = new List<int>();

        public ServerGame(GameServer a_Server, int a_GameId, bool a_Ranked)
        {
            m_Server = a_Server;
            m_GameId = a_GameId;
            m_Module = new ServerGameModule(a_Ranked);
            m_Module.OnPlayerLost += delegate(object a_Sender, PlayerIdEventArgs a_Args) { m_LostPlayers.Add(a_Args.PlayerId); };
            Log("created" + (a_Ranked ? " (ranked)" : ""));
        }

        public int GameId
        {
            get { return m_GameId; }
        }

        public GameModule Module
        {
            get { return m_Module; }
        }

        public bool IsOver
        {
            get { return m_Over; }
        }

        /// <summary>
        /// A player (or an observer) joins; answers with the game's port and the game, tells the others. False when refused.
        /// </summary>
        public bool Join(Connection a_Connection, HelloMessage a_Hello)
        {
            string l_Name = a_Hello.PlayerName == null ? "" : a_Hello.PlayerName;
            Seat l_Seat = new Seat();
            l_Seat.m_PK = a_Hello.PlayerPK > 0 ? a_Hello.PlayerPK : m_Server.Lobby.GetPlayerPK(l_Name);
            bool l_Started = m_Module.IsGameStarted || m_Over;

            if (a_Hello.Watch)
            {
                m_Seats.Add(a_Connection, l_Seat);
                a_Connection.Send(new GamePortMessage(m_Server.Port, 0, l_Started, false));
                a_Connection.Send(new GameJoinAnswerMessage(m_Module, true));
                SendToOthers(a_Connection, new ObserverJoinedMessage());
                Log(string.Format("{0} ({1}) watches", l_Name, a_Connection.Name));
                return true;
            }

            bool l_Full = m_Module.IsGameFull() || m_NextPlayerId > MAX_PLAYER_ID;
            if (l_Started || l_Full)
            {
                a_Connection.Send(new GamePortMessage(m_Server.Port, 0, l_Started, l_Full));
                Log(string.Format("{0} ({1}) refused, the game is {2}", l_Name, a_Connection.Name, l_Started ? "started" : "full"));
                return false;
            }

            l_Seat.m_PlayerId = m_NextPlayerId++;
            m_Module.AddPlayer(l_Seat.m_PlayerId, l_Seat.m_PK, l_Name, 0, 0, a_Hello.PlayerPoints, a_Hello.PlayerRanking,
                a_Hello.PlayerSecondaryPoints, a_Hello.PlayerSecondaryRanking);
            m_Seats.Add(a_Connection, l_Seat);

            a_Connection.Send(new GamePortMessage(m_Server.Port, l_Seat.m_PlayerId, false, false));
            a_Connection.Send(new GameJoinAnswerMessage(m_Module, true));
            SendToOthers(a_Connection, new UserConnectedMessage(l_Seat.m_PlayerId, l_Seat.m_PK, l_Name, 0, 0, a_Hello.PlayerPoints,
                a_Hello.PlayerRanking, a_Hello.PlayerSecondaryPoints, a_Hello.PlayerSecondaryRanking));
            Log(string.Format("player {0} {1} (PK {2}, {3}) joined{4}", l_Seat.m_PlayerId, l_Name, l_Seat.m_PK, a_Connection.Name,
                m_Module.Players.Count == 1 ? ", the owner" : ""));
            m_Server.NotifyTable(m_GameId);
            return true;
        }

        /// <summary>
        /// A player or an observer quits or its connection drops.
        /// </summary>
        public void Leave(Connection a_Connection)
        {
            Seat l_Seat;
            if (!m_Seats.TryGetValue(a_Connection, out l_Seat))
            {
                return;
            }
            m_Seats.Remove(a_Connection);

            if (m_Module.Players.GetPlayerByID(l_Seat.m_PlayerId) != null)
            {
                UserDisconnectMessage l_Message = new UserDisconnectMessage();
                l_Message.UserID = l_Seat.m_PlayerId;
                SendToAll(l_Message);
                Log(string.Format("player {0} left", l_Seat.m_PlayerId));
                RemovePlayer(l_Seat.m_PlayerId);
            }
            else
            {
                SendToAll(new ObserverLeftMessage());
                Log("an observer left");
            }

            if (m_Seats.Count == 0)
            {
                m_Server.GameEmpty(this);
            }
        }

        public void HandleMessage(Connection a_Connection, Message a_Message)
        {
            Seat l_Seat;
            if (a_Message is KeepAliveMessage || !m_Seats.TryGetValue(a_Connection, out l_Seat))
            {
                return;
            }

            a_Message.UserID = l_Seat.m_PlayerId;
            if (!Handle(a_Connection, l_Seat, a_Message))
            {
                Log(string.Format("{0} from player {1} refused", a_Message.MessageType, l_Seat.m_PlayerId));
            }
        }

        private bool Handle(Connection a_Connection, Seat a_Seat, Message a_Message)
        {
            int l_Id = a_Seat.m_PlayerId;
            Player l_Player = m_Module.Players.GetPlayerByID(l_Id);
            bool l_Playing = l_Player != null && m_Module.IsGameStarted && !m_Over;
            bool l_Turn = l_Playing && m_Module.CurrentTurn == l_Id;

            switch (a_Message.MessageType)
            {
                case Message.eMessageType.mtChat:
                    ChatMessage l_Chat = (ChatMessage)a_Message;
                    if (l_Chat.IsForEveryBody)
                    {
                        SendToAll(l_Chat);
                    }
                    else
                    {
                        SendToPlayer(l_Chat.ToUserID, l_Chat);
                    }
                    Log(string.Format("chat from player {0} to {1}", l_Id, l_Chat.IsForEveryBody ? "all" : "player " + l_Chat.ToUserID));
                    return true;

                case Message.eMessageType.mtChangePlayerPicture:
                    return ChangePicture(l_Player, ((ChangePlayerPictureMessage)a_Message).PlayerPictureID);

                case Message.eMessageType.mtStartGameRequest:
                    return StartGame(l_Player);

                case Message.eMessageType.mtPlayerKick:
                    return Kick(l_Player, (PlayerKickMessage)a_Message);

                case Message.eMessageType.mtDropDiceRequest:
                    // a player in minus asks for the roll when his time to get out of the minus runs out: his turn ends
                    return l_Turn && (l_Player.Money < 0 ? EndTurn() : DropDice(l_Player));

                case Message.eMessageType.mtBuyProperty:
                    return l_Playing && PropertyAction(l_Id, (PropertyMessage)a_Message);

                case Message.eMessageType.mtBuyHouse:
                case Message.eMessageType.mtSellHouse:
                case Message.eMessageType.mtSellProperty:
                    return l_Turn && PropertyAction(l_Id, (PropertyMessage)a_Message);

                case Message.eMessageType.mtJumpToNextTransportStation:
                    if (!l_Turn)
                    {
                        return false;
                    }
                    m_Module.MoveCurrentPlayerToNextTransportStation(l_Id);
                    SendToAll(a_Message);
                    Log(string.Format("player {0} jumped to square {1}", l_Id, l_Player.PlayerLocation));
                    SendLuckyCards();
                    return true;

                case Message.eMessageType.mtEndTurn:
                    return l_Turn && EndTurn();

                case Message.eMessageType.mtTotalSellAnswer:
                    if (!l_Turn)
                    {
                        return false;
                    }
                    TotalSellAnswerMessage l_TotalSell = (TotalSellAnswerMessage)a_Message;
                    m_Module.TotalSell(l_TotalSell.Properties, l_TotalSell.SellingList);
                    SendToAll(l_TotalSell);
                    Log(string.Format("player {0} sold, money {1}", l_Id, l_Player.Money));
                    return EndTurn();

                case Message.eMessageType.mtDropDiceOutOfJailRequest:
                    if (!l_Turn || !l_Player.IsInJail)
                    {
                        return false;
                    }
                    List<int> l_Dice = m_Module.DropJailDice();
                    bool l_StillInJail = m_Module.GetOutOfJailByKubes(l_Dice);
                    SendToAll(new DropDiceOutOfJailAnswerMessage(l_Dice));
                    Log(string.Format("player {0} rolled {1} in jail, {2}", l_Id, string.Join(",", l_Dice.ConvertAll(i => i.ToString()).ToArray()),
                        l_StillInJail ? "stays" : "out"));
                    return true;

                case Message.eMessageType.mtPayOutOfJail:
                    if (!l_Turn || !l_Player.IsInJail)
                    {
                        return false;
                    }
                    m_Module.GetOutOfJailByPayment();
                    SendToAll(a_Message);
                    Log(string.Format("player {0} paid out of jail", l_Id));
                    return true;

                case Message.eMessageType.mtUseOutOfJailCard:
                    if (!l_Turn || !l_Player.IsInJail || !m_Module.PlayerHasOutOfJailCard(l_Player))
                    {
                        return false;
                    }
                    m_Module.GetOutOfJailByCard();
                    SendToAll(a_Message);
                    Log(string.Format("player {0} used the out-of-jail card", l_Id));
                    return true;

                case Message.eMessageType.mtProposalRequest:
                    ProposalRequestMessage l_Request = (ProposalRequestMessage)a_Message;
                    if (!l_Playing || m_Module.Players.GetPlayerByID(l_Request.ProposeToPlayerID) == null)
                    {
                        return false;
                    }
                    SendToPlayer(l_Request.ProposeToPlayerID, l_Request);
                    Log(string.Format("player {0} proposes a deal to player {1}", l_Id, l_Request.ProposeToPlayerID));
                    return true;

                case Message.eMessageType.mtProposalAccept:
                    ProposalAcceptMessage l_Accept = (ProposalAcceptMessage)a_Message;
                    if (!l_Playing || m_Module.Players.GetPlayerByID(l_Accept.ProposeToPlayerID) == null)
                    {
                        return false;
                    }
                    m_Module.ProposalAccept(l_Accept.ProposeToPlayerID, l_Id, l_Accept.SendProperties, l_Accept.GetProperties, l_Accept.MoneyGiven);
                    SendToAll(l_Accept);
                    Log(string.Format("player {0} accepted the deal of player {1}", l_Id, l_Accept.ProposeToPlayerID));
                    return true;

                case Message.eMessageType.mtProposalReject:
                    ProposalRejectMessage l_Reject = (ProposalRejectMessage)a_Message;
                    SendToPlayer(l_Reject.RejectedPlayer, l_Reject);
                    Log(string.Format("player {0} rejected the deal of player {1}", l_Id, l_Reject.RejectedPlayer));
                    return true;

                case Message.eMessageType.mtProposalCancel:
                    ProposalCancelMessage l_Cancel = (ProposalCancelMessage)a_Message;
                    SendToPlayer(l_Cancel.PlayerToCancel, l_Cancel);
                    a_Connection.Send(l_Cancel);
                    Log(string.Format("player {0} cancelled the deal with player {1}", l_Id, l_Cancel.PlayerToCancel));
                    return true;

                case Message.eMessageType.mtBankRub:
                    if (l_Player != null && !m_Module.IsGameStarted)
                    {
                        // before the start, giving up (a ban that kicks) is leaving the game
                        Leave(a_Connection);
                        return true;
                    }
                    if (!l_Playing)
                    {
                        return false;
                    }
                    SendToAll(a_Message);
                    a_Seat.m_PlayerId = 0;
                    Log(string.Format("player {0} gave up (bank rub)", l_Id));
                    RemovePlayer(l_Id);
                    return true;

                case Message.eMessageType.mtQuitMessage:
                    Leave(a_Connection);
                    return true;

                case Message.eMessageType.mtBanPlayerMessage:
                    BanPlayerMessage l_Ban = (BanPlayerMessage)a_Message;
                    if (l_Ban.InspectorPK != a_Seat.m_PK || !m_Server.Lobby.IsInspector(l_Ban.InspectorPK))
                    {
                        return false;
                    }
                    SendToAll(l_Ban);
                    Log(string.Format("inspector PK {0} bans PK {1}{2}", l_Ban.InspectorPK, l_Ban.PlayerPKToBan, l_Ban.KickFromGame ? " and kicks him" : ""));
                    if (l_Ban.Hours > 0)
                    {
                        m_Server.Lobby.Ban(l_Ban.PlayerPKToBan, l_Ban.Hours);
                    }
                    return true;
            }

            return false;
        }

        private bool ChangePicture(Player a_Player, int a_PictureId)
        {
            if (a_Player == null || m_Module.IsGameStarted || a_PictureId < 1 || a_PictureId >= MetaData.Instance.GetPlayerPicturesCount())
            {
                return false;
            }

            Player l_Holder = m_Module.Players.GetPlayerByPictureID(a_PictureId);
            if (l_Holder != null && l_Holder != a_Player)
            {
                return false;
            }

            m_Module.UpdatePlayerPicture(a_Player.PlayerID, a_PictureId);
            ChangePlayerPictureMessage l_Message = new ChangePlayerPictureMessage(a_Player.PlayerID, a_PictureId);
            l_Message.UserID = a_Player.PlayerID;
            SendToAll(l_Message);
            Log(string.Format("player {0} picked picture {1}", a_Player.PlayerID, a_PictureId));
            m_Server.NotifyTable(m_GameId);
            return true;
        }

        private bool StartGame(Player a_Player)
        {
            if (a_Player == null || m_Module.IsGameStarted || m_Module.Players[0] != a_Player || m_Module.Players.Count < 2
                || !m_Module.Players.AllPlayersReady())
            {
                return false;
            }

            int l_First = m_Module.SelectRandomPlayer();
            m_Module.StartGame(l_First);
            SendToAll(new StartGameMessage(l_First));
            Log(string.Format("started with {0} players, player {1} first", m_Module.Players.Count, l_First));
            m_Server.NotifyTable(m_GameId);
            return true;
        }

        private bool Kick(Player a_Player, PlayerKickMessage a_Message)
        {
            int l_Target = a_Message.PlayerToKick;
            if (a_Player == null || m_Module.IsGameStarted || m_Module.Players[0] != a_Player || l_Target == a_Player.PlayerID
                || m_Module.Players.GetPlayerByID(l_Target) == null)
            {
                return false;
            }

            SendToAll(a_Message);
            foreach (KeyValuePair<Connection, Seat> l_Pair in new List<KeyValuePair<Connection, Seat>>(m_Seats))
            {
                if (l_Pair.Value.m_PlayerId == l_Target)
                {
                    m_Seats.Remove(l_Pair.Key);
                }
            }
            Log(string.Format("player {0} kicked player {1}", a_Player.PlayerID, l_Target));
            RemovePlayer(l_Target);
            return true;
        }

        private bool DropDice(Player a_Player)
        {
            int l_First = 0;
            int l_Second = 0;
            if (!m_Module.DropDice(false, ref l_First, ref l_Second))
            {
                return false;
            }

            SendToAll(new DropDiceAnswerMessage(a_Player.PlayerID, l_First, l_Second));
            Log(string.Format("player {0} dropped {1}+{2}, on square {3}{4}, money {5}", a_Player.PlayerID, l_First, l_Second,
                a_Player.PlayerLocation, a_Player.IsInJail ? " (jail)" : "", a_Player.Money));
            SendLuckyCards();
            return true;
        }

        /// <summary>
        /// Draws the lucky card of each landing on one (a card that moves the player may land on another).
        /// </summary>
        private void SendLuckyCards()
        {
            int l_PlayerId;
            int l_CardType;
            while (m_Module.TakePendingLuckyCard(out l_PlayerId, out l_CardType))
            {
                int l_CardIndex = 0;
                m_Module.OpenLuckyCard(l_PlayerId, l_CardType, false, ref l_CardIndex);
                SendToAll(new LuckyCardAnswerMessage(l_CardType, l_CardIndex, l_PlayerId));
                Player l_Player = m_Module.Players.GetPlayerByID(l_PlayerId);
                Log(string.Format("player {0} drew lucky card {1} of type {2}, on square {3}, money {4}", l_PlayerId, l_CardIndex, l_CardType,
                    l_Player.PlayerLocation, l_Player.Money));
            }
        }

        private bool PropertyAction(int a_PlayerId, PropertyMessage a_Message)
        {
            int l_Index = a_Message.PropertyID;
            List<Card> l_Cards = m_Module.GetCards();
            if (l_Index < 0 || l_Index >= l_Cards.Count)
            {
                return false;
            }

            PropertyCard l_Property = l_Cards[l_Index] as PropertyCard;
            HostPlace l_HostPlace = l_Cards[l_Index] as HostPlace;
            bool l_Done = false;
            switch (a_Message.MessageType)
            {
                case Message.eMessageType.mtBuyProperty:
                    l_Done = l_Property != null && !(l_Property is OutOfJailCard) && l_Property.OwnerID == PropertyCard.BANK;
                    if (l_Done)
                    {
                        m_Module.BuyProperty(a_PlayerId, l_Index);
                    }
                    break;
                case Message.eMessageType.mtBuyHouse:
                    l_Done = l_HostPlace != null && l_HostPlace.OwnerID == a_PlayerId && m_Module.BuyHouse(l_Index);
                    break;
                case Message.eMessageType.mtSellHouse:
                    l_Done = l_HostPlace != null && l_HostPlace.OwnerID == a_PlayerId && m_Module.SellHouse(l_Index);
                    break;
                case Message.eMessageType.mtSellProperty:
                    l_Done = l_Property != null && l_Property.OwnerID == a_PlayerId && m_Module.SellProperty(l_Index);
                    break;
            }

            if (l_Done)
            {
                SendToAll(a_Message);
                Log(string.Format("player {0}: {1} {2}, money {3}", a_PlayerId, a_Message.MessageType, l_Index,
                    m_Module.Players.GetPlayerByID(a_PlayerId).Money));
            }
            return l_Done;
        }

        /// <summary>
        /// The turn passes, or the player in minus who can still pay gets the total-sell screen.
        /// </summary>
        private bool EndTurn()
        {
            int l_PlayerId = m_Module.CurrentTurn;
            List<int> l_Money = GetPlayersMoney();
            m_LostPlayers.Clear();

            int l_Next;
            if (!m_Module.NextTurn(out l_Next))
            {
                SendToAll(new TotalSellScreenMessage(l_PlayerId));
                Log(string.Format("player {0} is in minus, total sell", l_PlayerId));
                return true;
            }

            SendToAll(new NextTurnMessage(l_Next, l_Money));
            Log(string.Format("player {0} ended the turn, player {1} next", l_PlayerId, l_Next));

            bool l_Lost = m_LostPlayers.Count > 0;
            foreach (int l_LostId in m_LostPlayers.ToArray())
            {
                SendToAll(new PlayerLostMessage(l_LostId));
                foreach (Seat l_Seat in m_Seats.Values)
                {
                    if (l_Seat.m_PlayerId == l_LostId)
                    {
                        l_Seat.m_PlayerId = 0;
                    }
                }
                Log(string.Format("player {0} lost", l_LostId));
            }
            m_LostPlayers.Clear();

            if (l_Lost)
            {
                CheckGameOver();
                m_Server.NotifyTable(m_GameId);
            }
            return true;
        }

        /// <summary>
        /// A player leaves the game (quit, dropped, kicked, bank rub): when it was his turn the next player gets it.
        /// </summary>
        private void RemovePlayer(int a_PlayerId)
        {
            bool l_WasTurn = m_Module.IsGameStarted && !m_Over && m_Module.CurrentTurn == a_PlayerId;
            Player l_Next = m_Module.Players.GetNextPlayer(a_PlayerId);
            m_Module.RemovePlayer(a_PlayerId);

            if (m_Module.IsGameStarted && !m_Over)
            {
                CheckGameOver();
                if (!m_Over && l_WasTurn)
                {
                    m_Module.SetTurn(l_Next.PlayerID);
                    SendToAll(new NextTurnMessage(l_Next.PlayerID, GetPlayersMoney()));
                    Log(string.Format("player {0} next", l_Next.PlayerID));
                }
            }
            m_Server.NotifyTable(m_GameId);
        }

        private void CheckGameOver()
        {
            if (m_Module.IsGameStarted && !m_Over && m_Module.Players.Count <= 1)
            {
                m_Over = true;
                SendToAll(new GameOverMessage());
                Log("game over" + (m_Module.Players.Count == 1 ? ", player " + m_Module.Players[0].PlayerID + " wins" : ""));
                m_Server.GameOver(this);
            }
        }

        private List<int> GetPlayersMoney()
        {
            List<int> l_Money = new List<int>();
            foreach (Player l_Player in m_Module.Players.CopyPlayers())
            {
                l_Money.Add(l_Player.Money);
            }
            return l_Money;
        }

        private void SendToAll(Message a_Message)
        {
            SendToOthers(null, a_Message);
        }

        private void SendToOthers(Connection a_Except, Message a_Message)
        {
            foreach (Connection l_Connection in new List<Connection>(m_Seats.Keys))
            {
                if (l_Connection != a_Except)
                {
                    l_Connection.Send(a_Message);
                }
            }
        }

        private void SendToPlayer(int a_PlayerId, Message a_Message)
        {
            foreach (KeyValuePair<Connection, Seat> l_Pair in new List<KeyValuePair<Connection, Seat>>(m_Seats))
            {
                if (l_Pair.Value.m_PlayerId == a_PlayerId)
                {
                    l_Pair.Key.Send(a_Message);
                }
            }
        }

        private void Log(string a_Text)
        {
            Program.Log(string.Format("game {0}: {1}", m_GameId, a_Text));
        }
    }
}
