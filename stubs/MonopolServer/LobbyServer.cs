// Stand-in for the MoneyPoly lobby server, which is not part of this project.
using System;
using System.Collections.Generic;
using System.Net;
using GameTable;
using MonopolXP;

namespace MonopolServer
{
    /// <summary>
    /// The lobby: logs players in (any name, its own PK), lists the tables and creates games on the game server.
    /// </summary>
    public class LobbyServer
    {
        private int m_Port;
        private GameServer m_GameServer;
        private List<Connection> m_Clients = new List<Connection>();
        private Dictionary<string, int> m_PlayerPKs = new Dictionary<string, int>();
        private List<string> m_Inspectors = new List<string>();
        private Dictionary<int, DateTime> m_BannedUntil = new Dictionary<int, DateTime>();
        private GameTables m_Tables = new GameTables();

        public LobbyServer(int a_Port, List<string> a_Inspectors)
        {
            m_Port = a_Port;
            foreach (string l_Name in a_Inspectors)
            {
                m_Inspectors.Add(l_Name.ToLowerInvariant());
            }
        }

        public GameServer GameServer
        {
            get { return m_GameServer; }
            set { m_GameServer = value; }
        }

        public void Start()
        {
            Connection.Listen(m_Port, OnAccept);
        }

        /// <summary>
        /// The PK of a player name: a new name gets the next PK, a known name keeps its PK.
        /// </summary>
        public int GetPlayerPK(string a_Name)
        {
            string l_Key = a_Name.Trim().ToLowerInvariant();
            int l_PK;
            if (!m_PlayerPKs.TryGetValue(l_Key, out l_PK))
            {
                l_PK = m_PlayerPKs.Count + 1;
                m_PlayerPKs.Add(l_Key, l_PK);
            }
            return l_PK;
        }

        public bool IsInspector(int a_PK)
        {
            foreach (string l_Name in m_Inspectors)
            {
                if (m_PlayerPKs.ContainsKey(l_Name) && m_PlayerPKs[l_Name] == a_PK)
                {
                    return true;
                }
            }
            return false;
        }

        public void Ban(int a_PK, int a_Hours)
        {
            m_BannedUntil[a_PK] = DateTime.Now.AddHours(a_Hours);
            Program.Log(string.Format("lobby: PK {0} banned for {1} hours", a_PK, a_Hours));
        }

        /// <summary>
        /// A game changed (created, a player joined, picked a picture or left, started): its table goes to every lobby client.
        /// </summary>
        public void TableChanged(int a_GameId, GameModule a_Module, IPEndPoint a_EndPoint)
        {
            GameTable.GameTable l_Table;
            if (!m_Tables.TryGetValue(a_GameId, out l_Table))
            {
                l_Table = new GameTable.GameTable(a_GameId, MetaData.Instance.MaxPlayers(), new List<int>(), new List<string>(),
                    new List<int>(), false, a_Module.RankedGame, a_EndPoint);
                m_Tables.AddGame(l_Table);
            }

            List<int> l_PKs;
            List<int> l_Points;
            List<int> l_Rankings;
            List<string> l_Names;
            List<int> l_PictureIds;
            a_Module.Players.GetPlayersInfos(out l_PKs, out l_Points, out l_Rankings, out l_Names, out l_PictureIds);
            l_Table.PlayersPKs = l_PKs;
            l_Table.PlayersNames = l_Names;
            l_Table.PlayerPictureIDs = l_PictureIds;
            if (a_Module.IsGameStarted && !l_Table.IsStarted)
            {
                l_Table.IsStarted = true;
                l_Table.StartedTime = a_Module.GameStartedTime;
            }

            SendToAll(new GameTableChangedMessage(a_GameId, l_PKs, l_Names, l_PictureIds, l_Table.IsStarted));
        }

        /// <summary>
        /// A game ended or emptied: its table goes.
        /// </summary>
        public void TableDeleted(int a_GameId, GameModule a_Module)
        {
            if (m_Tables.Remove(a_GameId))
            {
                SendToAll(new GameTableDeletedMessage(a_GameId, a_Module.QuitPlayers.GetPlayerPKs(), a_Module.TimePlayed, 0, 0,
                    a_Module.RankedGame));
                Program.Log(string.Format("lobby: table {0} deleted", a_GameId));
            }
        }

        private void OnAccept(Connection a_Connection)
        {
            Program.Log("lobby: connection from " + a_Connection.Name);
            a_Connection.Start(OnMessage, OnClosed);
        }

        private void OnClosed(Connection a_Connection)
        {
            lock (Program.Sync)
            {
                m_Clients.Remove(a_Connection);
            }
            Program.Log("lobby: " + a_Connection.Name + " disconnected");
        }

        private void OnMessage(Connection a_Connection, Message a_Message)
        {
            lock (Program.Sync)
            {
                if (a_Message is HelloMessage)
                {
                    HandleHello(a_Connection, (HelloMessage)a_Message);
                }
                else if (a_Message is CreateGameRequestMessage && m_Clients.Contains(a_Connection))
                {
                    bool l_Ranked = ((CreateGameRequestMessage)a_Message).RankedGame;
                    int l_GameId = m_GameServer.CreateGame(l_Ranked);
                    a_Connection.Send(new CreateGameAnswerMessage(m_GameServer.EndPoint, l_GameId, l_Ranked));
                    Program.Log(string.Format("lobby: {0} created game {1}{2}", a_Connection.Name, l_GameId, l_Ranked ? " (ranked)" : ""));
                    m_GameServer.NotifyTable(l_GameId);
                }
                else if (!(a_Message is KeepAliveMessage))
                {
                    Program.Log("lobby: " + a_Connection.Name + ": " + a_Message.MessageType + " ignored");
                }
            }
        }

        private void HandleHello(Connection a_Connection, HelloMessage a_Hello)
        {
            string l_Name = a_Hello.PlayerName == null ? "" : a_Hello.PlayerName.Trim();
            if (l_Name.Length == 0)
            {
                a_Connection.Send(new PasswordIncorrectMessage());
                Program.Log("lobby: " + a_Connection.Name + " refused, no name");
                return;
            }

            int l_PK = GetPlayerPK(l_Name);
            DateTime l_Until;
            if (m_BannedUntil.TryGetValue(l_PK, out l_Until) && l_Until > DateTime.Now)
            {
                a_Connection.Send(new YouAreBannedMessage((int)Math.Ceiling(l_Until.Subtract(DateTime.Now).TotalMinutes)));
                Program.Log(string.Format("lobby: {0} ({1}) refused, banned", a_Connection.Name, l_Name));
                return;
            }

            bool l_Inspector = m_Inspectors.Contains(l_Name.ToLowerInvariant());
            if (!m_Clients.Contains(a_Connection))
            {
                m_Clients.Add(a_Connection);
            }
            a_Connection.Send(new YourDetailsMessage(l_PK, 0, 0, 0, 0, 0, (ushort)(l_Inspector ? 1 : 0)));
            a_Connection.Send(new GamesListMessage(m_Tables, m_Tables.Count));
            Program.Log(string.Format("lobby: {0} logged in as {1}, PK {2}{3}", a_Connection.Name, l_Name, l_PK,
                l_Inspector ? ", inspector" : ""));
        }

        private void SendToAll(Message a_Message)
        {
            foreach (Connection l_Client in m_Clients.ToArray())
            {
                l_Client.Send(a_Message);
            }
        }
    }
}
