// Stand-in for the MoneyPoly game server, which is not part of this project.
using System.Collections.Generic;
using System.Net;
using MonopolXP;

namespace MonopolServer
{
    /// <summary>
    /// The game port: one ServerGame per lobby table, and the default game (-1) for /SingleMode.
    /// </summary>
    public class GameServer
    {
        public const int DEFAULT_GAME_ID = -1;

        private int m_Port;
        private IPEndPoint m_EndPoint;
        private LobbyServer m_Lobby;
        private int m_NextGameId = 1;
        private Dictionary<int, ServerGame> m_Games = new Dictionary<int, ServerGame>();
        private Dictionary<Connection, ServerGame> m_ConnectionGames = new Dictionary<Connection, ServerGame>();

        public GameServer(int a_Port, LobbyServer a_Lobby)
        {
            m_Port = a_Port;
            m_EndPoint = new IPEndPoint(IPAddress.Loopback, a_Port);
            m_Lobby = a_Lobby;
        }

        public int Port
        {
            get { return m_Port; }
        }

        public IPEndPoint EndPoint
        {
            get { return m_EndPoint; }
        }

        public LobbyServer Lobby
        {
            get { return m_Lobby; }
        }

        public void Start()
        {
            Connection.Listen(m_Port, OnAccept);
        }

        public int CreateGame(bool a_Ranked)
        {
            int l_GameId = m_NextGameId++;
            m_Games.Add(l_GameId, new ServerGame(this, l_GameId, a_Ranked));
            return l_GameId;
        }

        /// <summary>
        /// Tells the lobby about the table of a game (the default game has none).
        /// </summary>
        public void NotifyTable(int a_GameId)
        {
            ServerGame l_Game;
            if (a_GameId != DEFAULT_GAME_ID && m_Games.TryGetValue(a_GameId, out l_Game) && !l_Game.IsOver)
            {
                m_Lobby.TableChanged(a_GameId, l_Game.Module, m_EndPoint);
            }
        }

        public void GameOver(ServerGame a_Game)
        {
            if (a_Game.GameId != DEFAULT_GAME_ID)
            {
                m_Lobby.TableDeleted(a_Game.GameId, a_Game.Module);
            }
        }

        /// <summary>
        /// The last connection of a game left: the game goes (the default game starts afresh on the next hello).
        /// </summary>
        public void GameEmpty(ServerGame a_Game)
        {
            ServerGame l_Game;
            if (m_Games.TryGetValue(a_Game.GameId, out l_Game) && l_Game == a_Game)
            {
                m_Games.Remove(a_Game.GameId);
            }
            GameOver(a_Game);
            Program.Log(string.Format("game {0}: empty, removed", a_Game.GameId));
        }

        private void OnAccept(Connection a_Connection)
        {
            Program.Log("game port: connection from " + a_Connection.Name);
            a_Connection.Start(OnMessage, OnClosed);
        }

        private void OnMessage(Connection a_Connection, Message a_Message)
        {
            lock (Program.Sync)
            {
                ServerGame l_Game;
                if (m_ConnectionGames.TryGetValue(a_Connection, out l_Game))
                {
                    l_Game.HandleMessage(a_Connection, a_Message);
                }
                else if (a_Message is HelloMessage)
                {
                    HelloMessage l_Hello = (HelloMessage)a_Message;
                    if (l_Hello.GameId == DEFAULT_GAME_ID && (!m_Games.TryGetValue(DEFAULT_GAME_ID, out l_Game) || l_Game.IsOver))
                    {
                        m_Games.Remove(DEFAULT_GAME_ID);
                        m_Games.Add(DEFAULT_GAME_ID, new ServerGame(this, DEFAULT_GAME_ID, false));
                    }

                    if (!m_Games.TryGetValue(l_Hello.GameId, out l_Game))
                    {
                        a_Connection.Send(new GamePortMessage(m_Port, 0, true, true));
                        Program.Log(string.Format("game port: {0} asked for game {1}, which does not exist", a_Connection.Name, l_Hello.GameId));
                    }
                    else if (l_Game.Join(a_Connection, l_Hello))
                    {
                        m_ConnectionGames.Add(a_Connection, l_Game);
                    }
                }
                else if (!(a_Message is KeepAliveMessage))
                {
                    Program.Log("game port: " + a_Connection.Name + ": " + a_Message.MessageType + " before hello, ignored");
                }
            }
        }

        private void OnClosed(Connection a_Connection)
        {
            lock (Program.Sync)
            {
                ServerGame l_Game;
                if (m_ConnectionGames.TryGetValue(a_Connection, out l_Game))
                {
                    m_ConnectionGames.Remove(a_Connection);
                    l_Game.Leave(a_Connection);
                }
            }
            Program.Log("game port: " + a_Connection.Name + " disconnected");
        }
    }
}
