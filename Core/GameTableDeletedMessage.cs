/*
 * Reports the end of a game table: its id, two integer lists of player keys and play times, the
 * winner's points and rating, and whether the game was ranked.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class GameTableDeletedMessage : Message {
        private int m_GameId;
        private int m_WinnerPoints;
        private int m_WinnerRating;
        private bool m_RankedGame;
        private List<int> m_PlayerPKs;
        private List<int> m_TimePlayed;

        /// <summary>
        /// Both lists are stored by reference, not copied, so any change the caller makes to them
        /// before the message is written is sent too.
        /// </summary>
        public GameTableDeletedMessage( int a_GameId, List<int> a_PlayerPKs, List<int> a_TimePlayed, int a_WinnerPoints, int a_WinnerRating, bool a_RankedGame )
            : base(eMessageType.mtGameTableDeleted) {
            m_GameId = a_GameId;
            m_PlayerPKs = a_PlayerPKs;
            m_TimePlayed = a_TimePlayed;
            m_WinnerPoints = a_WinnerPoints;
            m_WinnerRating = a_WinnerRating;
            m_RankedGame = a_RankedGame;
        }

        /// <summary>
        /// Fields are read in the same order MessageToStream writes them: id, player keys, times,
        /// winner points, winner rating, ranked flag.
        /// </summary>
        public GameTableDeletedMessage( ByteStream a_Stream )
            : base(eMessageType.mtGameTableDeleted, a_Stream) {
            m_GameId = a_Stream.ReadInteger();
            m_PlayerPKs = a_Stream.ReadIntegerList();
            m_TimePlayed = a_Stream.ReadIntegerList();
            m_WinnerPoints = a_Stream.ReadInteger();
            m_WinnerRating = a_Stream.ReadInteger();
            m_RankedGame = a_Stream.ReadBoolean();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteIntegerList(m_PlayerPKs);
            a_Stream.WriteIntegerList(m_TimePlayed);
            a_Stream.WriteInteger(m_WinnerPoints);
            a_Stream.WriteInteger(m_WinnerRating);
            a_Stream.WriteBoolean(m_RankedGame);
        }

        public List<int> PlayerPKs { get { return m_PlayerPKs; } }
        public List<int> TimePlayed { get { return m_TimePlayed; } }
        public int GameId { get { return m_GameId; } }
        /// <summary>
        /// Winner points and rating have setters so they can be filled in or adjusted after
        /// construction; the other fields are fixed.
        /// </summary>
        public int WinnerPoints {
            get { return m_WinnerPoints; }
            set { m_WinnerPoints = value; }
        }

        public int WinnerRating {
            get { return m_WinnerRating; }
            set { m_WinnerRating = value; }
        }

        public bool RankedGame { get { return m_RankedGame; } }
    }


}
