/*
 * Player keeps one player's game state: money, board index, jail and parking flags, doubles count,
 * and points and rankings. It is built either from arguments or from a ByteStream, and ToBuffer
 * writes the same fields back in the same order. PlayersList extends List<Player> with an ID
 * dictionary and a reference to the own player. Both are kept in step by the hiding Add, Remove
 * and Clear; calls made through a List<Player> reference reach the base methods and skip this
 * bookkeeping. Most lookups walk a snapshot taken by CopyPlayers rather than the live list.
 */
using System;
using System.Collections.Generic;
using General;

namespace MonopolXP
{
    public class Player
    {
        public override string ToString()
        {
            return m_PlayerName + "(" + m_Money + ")";
        }

        /// <summary>
        /// Money starts at MetaData's starting money, not at a_RealMoney. The location starts at 0,
        /// and TurnsInJail keeps the field default of 0.
        /// </summary>
        public Player(int a_PlayerID, int a_PlayerPK, string a_PlayerName,
            bool a_OwnPlayer, int a_PlayerPictureID, int a_RealMoney, int a_PlayerPoints,
            int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
        {
            m_PlayerID = a_PlayerID;
			m_PlayerPK = a_PlayerPK ;
            m_PlayerName = a_PlayerName;
            m_OwnPlayer = a_OwnPlayer;
            m_Money = MetaData.Instance.GetStartingMoney();
            m_PlayerLocation = 0;
            m_PlayerPictureID = a_PlayerPictureID;
            m_IsInJail = false;
            m_IsParking = false;
            m_RealMoney = a_RealMoney;
            m_DoublesCount = 0;
            m_PlayerPoints = a_PlayerPoints;
            m_PlayerRanking = a_PlayerRanking;
            m_PlayerSecondaryPoints = a_PlayerSecondaryPoints;
            m_PlayerSecondaryRanking = a_PlayerSecondaryRanking;
        }

        /// <summary>
        /// Reads fields in exactly the order ToBuffer writes them, so the two must change together.
        /// RealMoney and TurnsInJail are not in the stream and stay 0. OwnPlayer is not read but
        /// derived by comparing the read ID with a_OwnPlayerID.
        /// </summary>
        public Player(ByteStream a_ByteStream, int a_OwnPlayerID)
        {
            m_PlayerID = a_ByteStream.ReadInteger();
			m_PlayerPK = a_ByteStream.ReadInteger() ;
            m_PlayerName = a_ByteStream.ReadSmallString(null);
            m_Money = a_ByteStream.ReadInteger();
            m_PlayerLocation = a_ByteStream.ReadByte();
            m_PlayerPictureID = a_ByteStream.ReadByte();
            m_IsInJail = a_ByteStream.ReadBoolean();
            m_IsParking = a_ByteStream.ReadBoolean();
            m_DoublesCount = a_ByteStream.ReadByte();
            m_OwnPlayer = m_PlayerID == a_OwnPlayerID;
            m_PlayerPoints = a_ByteStream.ReadInteger();
            m_PlayerRanking = a_ByteStream.ReadInteger();
            m_PlayerSecondaryPoints = a_ByteStream.ReadInteger();
            m_PlayerSecondaryRanking = a_ByteStream.ReadInteger();
        }

        /// <summary>
        /// Location, picture ID and doubles count are cast to a single byte, so values above 255
        /// are truncated in the written stream.
        /// </summary>
        public void ToBuffer(ByteStream a_ByteStream)
        {
            a_ByteStream.WriteInteger(m_PlayerID);
			a_ByteStream.WriteInteger(m_PlayerPK) ;
            a_ByteStream.WriteSmallString(m_PlayerName, 20, null);
            a_ByteStream.WriteInteger(m_Money);
            a_ByteStream.WriteByte((byte)m_PlayerLocation);
            a_ByteStream.WriteByte((byte)m_PlayerPictureID);
            a_ByteStream.WriteBoolean(m_IsInJail);
            a_ByteStream.WriteBoolean(m_IsParking);
            a_ByteStream.WriteByte((byte)m_DoublesCount);
            a_ByteStream.WriteInteger(m_PlayerPoints);
            a_ByteStream.WriteInteger(m_PlayerRanking);
            a_ByteStream.WriteInteger(m_PlayerSecondaryPoints);
            a_ByteStream.WriteInteger(m_PlayerSecondaryRanking);
        }

        public string PlayerName
        {
            get { return m_PlayerName; }
            set { m_PlayerName = value; }
        }

        public int PlayerID
        {
            get { return m_PlayerID; }
        }

		public int PlayerPK
		{
			get { return m_PlayerPK ; }
		}

        public int Money
        {
            get { return m_Money; }
            // OnMoneyChanged is raised after every assignment, even when the value is unchanged.
            set { m_Money = value;
                if (OnMoneyChanged != null)
                {
                    OnMoneyChanged(this, EventArgs.Empty);
                }
            }
        }

        public int RealMoney
        {
            set { m_RealMoney = value; }
            get { return m_RealMoney; }

        }

        public int PlayerLocation
        {
            get { return m_PlayerLocation; }
            set { m_PlayerLocation = value; }
        }

        public int PlayerPictureID
        {
            get { return m_PlayerPictureID; }
            set { m_PlayerPictureID = value; }
        }

        public bool OwnPlayer
        {
            get { return m_OwnPlayer; }
        }

        /// <summary>
        /// Leaving jail resets TurnsInJail to 0, and entering jail resets DoublesCount to 0.
        /// </summary>
        public bool IsInJail
        {
            set
            {
                m_IsInJail = value;
                if (false == value)
                {
                    TurnsInJail = 0;
                }
                else
                {
                    DoublesCount = 0;
                }
            }
            get { return m_IsInJail; }
        }

        public int TurnsInJail
        {
            set { m_TurnsInJail = value; }
            get { return m_TurnsInJail; }
        }

        public bool IsParking
        {
            set { m_IsParking = value; }
            get { return m_IsParking; }
        }

        public int DoublesCount
        {
            set { m_DoublesCount = value; }
            get { return m_DoublesCount; }
        }


        public int PlayerPoints
        {
            get { return m_PlayerPoints; }
        }

        public int PlayerRanking
        {
            get { return m_PlayerRanking; }
        }

        public int PlayerSecondaryPoints
        {
            get { return m_PlayerSecondaryPoints; }
        }

        public int PlayerSecondaryRanking
        {
            get { return m_PlayerSecondaryRanking; }
        }

        public event EventHandler OnMoneyChanged; 

        private int m_PlayerID;
		private int m_PlayerPK ;
        private string m_PlayerName;
        private int m_PlayerLocation;
        private int m_DoublesCount;
        private int m_TurnsInJail;
        private int m_Money;
        private int m_RealMoney;
        private bool m_OwnPlayer;
        private bool m_IsInJail;
        private bool m_IsParking;
        private int m_PlayerPictureID;
        int m_PlayerPoints;
        int m_PlayerRanking;
        int m_PlayerSecondaryPoints;
        int m_PlayerSecondaryRanking;
    }

    /// <summary>
    /// A List&lt;Player&gt; that also indexes players by PlayerID and remembers the player whose
    /// OwnPlayer is true.
    /// </summary>
    public class PlayersList : List<Player>
    {
        public PlayersList()
            : base()
        {
            m_PlayerIdToPlayer = new Dictionary<int, Player>();
        }

        /// <summary>
        /// Returns a snapshot array. If CopyTo fails, for example because the list grew after the
        /// array was sized, it retries once with an array sized to the current Count. A second
        /// failure propagates.
        /// </summary>
        public Player[] CopyPlayers()
        {
            Player[] players = new Player[Count];
            try
            {
                CopyTo(players);
            }
            catch
            {
                players = new Player[Count];
                CopyTo(players);
            }
            return players;
        }

        /// <summary>
        /// A picture ID of 0 counts as not ready. An empty list returns true.
        /// </summary>
        public bool AllPlayersReady()
        {
            foreach (Player player in CopyPlayers())
            {
                if (0 == player.PlayerPictureID)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A duplicate PlayerID is still appended to the list, but the dictionary keeps the first
        /// player registered with that ID. The own-player reference follows the most recently added
        /// own player.
        /// </summary>
        public new void Add(Player a_Player)
        {
            base.Add(a_Player);
            if (!m_PlayerIdToPlayer.ContainsKey(a_Player.PlayerID))
            {
                m_PlayerIdToPlayer.Add(a_Player.PlayerID, a_Player);
            }
            if (a_Player.OwnPlayer)
            {
                m_OwnPlayer = a_Player;
            }
        }

        public new void Clear()
        {
            base.Clear();
            m_PlayerIdToPlayer.Clear();
            m_OwnPlayer = null;
        }

        /// <summary>
        /// The dictionary entry is removed by ID, even if it belongs to a different instance with
        /// the same ID.
        /// </summary>
        public new void Remove(Player a_Player)
        {
            base.Remove(a_Player);
            m_PlayerIdToPlayer.Remove(a_Player.PlayerID);
            if (a_Player == m_OwnPlayer)
            {
                m_OwnPlayer = null;
            }
        }

        /// <summary>
        /// The five lists are parallel: index i in each refers to the same player, in list order.
        /// </summary>
        public void GetPlayersInfos(out List<int> a_PlayersPKs, out List<int> a_PlayersPoints,
            out List<int> a_PlayersRankings, out List<string> a_PlayersNames,
            out List<int> a_PlayerPictureIDs)
        {
            a_PlayersPKs = new List<int>();
            a_PlayersPoints = new List<int>();
            a_PlayersRankings = new List<int>();
            a_PlayersNames = new List<string>();
            a_PlayerPictureIDs = new List<int>();
            Player[] copyPlayers = CopyPlayers();
            foreach (Player player in copyPlayers)
            {
                a_PlayersPKs.Add(player.PlayerPK);
                a_PlayersPoints.Add(player.PlayerPoints);
                a_PlayersRankings.Add(player.PlayerRanking);
                a_PlayersNames.Add(player.PlayerName);
                a_PlayerPictureIDs.Add(player.PlayerPictureID);
            }
        }

        public void Remove(int a_PlayerId)
        {
            Player player = GetPlayerByID(a_PlayerId);
            if (player != null)
            {
                Remove(player);
            }
        }

        /// <summary>
        /// Shallow copy: the new list holds the same Player instances and rebuilds its dictionary
        /// through Add.
        /// </summary>
        public PlayersList Clone()
        {
            PlayersList retValue = new PlayersList();
            Player[] playersList = CopyPlayers();
            foreach (Player player in playersList)
            {
                retValue.Add(player);
            }

            return retValue;
        }

		public Player GetPlayerByID(int a_PlayerID)
		{
            if (m_PlayerIdToPlayer.ContainsKey(a_PlayerID))
            {
                return m_PlayerIdToPlayer[a_PlayerID];
            }
            return null;
		}

	    /// <summary>
	    /// Walks the live list rather than a snapshot, and returns the first match or null.
	    /// </summary>
	    public Player GetPlayerByPK(int a_PlayerPK)
	    {
	        foreach (Player player in this)
	        {
	            if (player.PlayerPK == a_PlayerPK)
	            {
	                return player;
	            }
	        }
	        return null;
	    }

        public List<int> GetPlayerPKs()
	    {
            List<int> retValue = new List<int>();
	        Player[] players = CopyPlayers();
	        foreach (Player player in players)
	        {
	            retValue.Add(player.PlayerPK);
	        }
	        return retValue;
	    }

		/// <summary>
		/// Wraps from the last player to the first. For example, with IDs [3, 7, 9], asking after 9
		/// returns player 3. A single-player list returns that player, and an unknown ID returns
		/// null.
		/// </summary>
		public Player GetNextPlayer(int a_PlayerID)
		{
			for (int counter = 0 ; counter < Count ; counter++)
			{
				if (this[counter].PlayerID == a_PlayerID)
				{
					if (counter == Count - 1)
					{
						return this[0];
					}
					return this[counter + 1];
				}
			}
			return null;
		}

        public Player GetPlayerByPictureID(int a_PlayerPictureID)
		{
            Player[] players = CopyPlayers();
            foreach (Player player in players)
			{
                if (player.PlayerPictureID == a_PlayerPictureID)
				{
                    return player;
				}
			}
			return null;
		}

        public Player GetOwnPlayer()
        {
            return m_OwnPlayer;
        }

        /// <summary>
        /// Returns -1 when no own player has been added or after it was removed.
        /// </summary>
        public int GetOwnPlayerID()
        {
            if (m_OwnPlayer != null)
            {
                return m_OwnPlayer.PlayerID;
            }
            else
            {
                return -1;
            }
        }

        private Player m_OwnPlayer;
        private Dictionary<int, Player> m_PlayerIdToPlayer;
	}
}
