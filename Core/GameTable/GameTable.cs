/*
 * Holds one game's lobby listing and converts it to and from a ByteStream. The listing covers the
 * id, ranked flag, player keys, names, picture ids, elapsed seconds and server endpoint. The
 * stream constructor and ToBuffer must stay mirror images, with the same field order, the same
 * encoding choice and the same a_IncludePlayerPKs flag on both sides. The endpoint itself is never
 * written, only a byte index into a list the caller shares between writer and reader.
 */
using System;
using General;
using System.Net;
using System.Collections.Generic;

namespace GameTable
{
    public class GameTable
    {
        private int m_GameId;
        private int m_MaxPlayers;
        private int m_Time;

        private DateTime m_StartedTime;
        private List<int> m_PlayersPKs;
        private List<int> m_PlayerPictureIDs;
        private List<string> m_PlayersNames;
        private bool m_IsStarted;
        private bool m_RankedGame;

        private IPEndPoint m_EndPoint;

        public GameTable(int a_GameId, int a_MaxPlayers, List<int> a_PlayersPKs, List<string> a_PlayersNames,
            List<int> a_PlayerPictureIDs, bool a_IsStarted, bool a_RankedGame, IPEndPoint a_EndPoint)
        {
            m_GameId = a_GameId;
            m_RankedGame = a_RankedGame;
            m_MaxPlayers = a_MaxPlayers;
            m_PlayersPKs = a_PlayersPKs;
            m_IsStarted = a_IsStarted;
            m_EndPoint = a_EndPoint;
            m_PlayerPictureIDs = a_PlayerPictureIDs;
            m_PlayersNames = a_PlayersNames;

        }

        /// <summary>
        /// Reads fields in the order ToBuffer writes them, and a_Points must be the endpoint list
        /// the writer used, or the final index resolves to a different server.
        /// </summary>
        public GameTable(ByteStream a_ByteStream, bool a_IncludePlayerPKs, List<IPEndPoint> a_Points)
        {
            m_GameId = a_ByteStream.ReadInteger();
            m_RankedGame = a_ByteStream.ReadBoolean();
            // Max players is not on the wire; it is fixed at 4 here and in ToBuffer.
            m_MaxPlayers = 4;
            m_Time = a_ByteStream.ReadUshort();

            if (a_IncludePlayerPKs)
            {
                // The flag also picks the name encoding: null when keys are included, windows-1255
                // otherwise, matching the writer.
                m_PlayersNames = a_ByteStream.ReadSmallStringList(null);
            }
            else
            {
                m_PlayersNames = a_ByteStream.ReadSmallStringList("windows-1255");
            }

            if (a_IncludePlayerPKs)
            {
                m_PlayersPKs = a_ByteStream.ReadSmallIntegerList();
            }
            else
            {
                // Without keys, each name gets a placeholder key 0, so PlayersPKs.Count still
                // equals the player count used by GameTables and ToString.
                m_PlayersPKs = new List<int>();
                for (int i = 0; i < m_PlayersNames.Count; i++)
                {
                    m_PlayersPKs.Add(0);
                }
            }

            m_PlayerPictureIDs = a_ByteStream.ReadSmallByteList();

            // The index is one byte, so at most 256 distinct endpoints can be referenced.
            m_EndPoint = a_Points[a_ByteStream.ReadByte()];

            // Zero elapsed seconds on the wire is what marks a game as not started.
            m_IsStarted = m_Time != 0;
            // Rebuilds a local start time from elapsed seconds: Time 90 gives a start 90 seconds
            // before now, so a later ToBuffer keeps counting from there.
            m_StartedTime = DateTime.Now.AddSeconds(-m_Time);
        }

        public void ToBuffer(ByteStream a_ByteStream, bool a_IncludePlayerPKs, 
            List<IPEndPoint> a_Points)
        {
            // Only started games refresh Time from StartedTime; a waiting game sends whatever Time
            // holds.
            if (m_IsStarted)
            {
                m_Time = (int) (DateTime.Now.Subtract(m_StartedTime)).TotalSeconds;
            }

            a_ByteStream.WriteInteger(m_GameId);
            a_ByteStream.WriteBoolean(m_RankedGame);

            m_MaxPlayers = 4;
            a_ByteStream.WriteUshort((ushort)m_Time);

            if (a_IncludePlayerPKs)
            {
                a_ByteStream.WriteSmallStringList(m_PlayersNames, null);
            }
            else
            {
                a_ByteStream.WriteSmallStringList(m_PlayersNames, "windows-1255");
            }

            if (a_IncludePlayerPKs)
            {
                a_ByteStream.WriteSmallIntegerList(m_PlayersPKs);
            }

            a_ByteStream.WriteSmallByteList(m_PlayerPictureIDs);

            // m_EndPoint must be in a_Points; GameTables builds that list from the same games
            // before calling this.
            a_ByteStream.WriteByte((byte) a_Points.IndexOf(m_EndPoint));
        }

        public override string ToString()
        {
            // The key list stands in for the player count, and a null list counts as zero.
            return string.Format("Game id: {0}. Players: {1}/{2}. Started: {3}",
                GameId, PlayersPKs == null ? 0 : PlayersPKs.Count, MaxPlayers, IsStarted);
        }

        public int GameId
        {
            get { return m_GameId; }
            set { m_GameId = value; }
        }

        public int MaxPlayers
        {
            get { return m_MaxPlayers; }
            set { m_MaxPlayers = value; }
        }


        public DateTime StartedTime
        {
            get { return m_StartedTime; }
            set { m_StartedTime = value; }
        }

        public List<int> PlayersPKs
        {
            get { return m_PlayersPKs; }
            set { m_PlayersPKs = value; }
        }

        public List<string> PlayersNames
        {
            get { return m_PlayersNames; }
            set { m_PlayersNames = value; }
        }

        public List<int> PlayerPictureIDs
        {
            get { return m_PlayerPictureIDs; }
            set { m_PlayerPictureIDs = value; }
        }

        public bool IsStarted
        {
            get { return m_IsStarted; }
            set { m_IsStarted = value; }
        }

        public bool RankedGame
        {
            get { return m_RankedGame; }
            set
            {
                m_RankedGame = value;
            }
        }

        public IPEndPoint IPEndPoint
        {
            get { return m_EndPoint; }
            set { m_EndPoint = value; }
        }

        public int Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }
    }
}
