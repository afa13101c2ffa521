/*
 * Sends a player's own details: a key, primary and secondary points and rankings, games played and
 * an Inspector value. MessageToStream writes six integers and then Inspector as a ushort after the
 * Message header, and the reading constructor reads them in that order. Only YourPK can be changed
 * after construction.
 */
using General;

namespace MonopolXP
{
    public class YourDetailsMessage: Message
    {
        private int m_YourPK;
        private int m_PlayerPoints;
        private int m_PlayerRanking;
        private int m_PlayerSecondaryPoints;
        private int m_PlayerSecondaryRanking;
        private int m_GamesPlayed;
        /// <summary>
        /// The initializer to 0 is always overwritten, because both constructors assign this field.
        /// </summary>
        private ushort m_Inspector = 0;

        public YourDetailsMessage(int a_YourPK, int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking, int a_GamesPlayed, ushort a_Inspector)
            : base(Message.eMessageType.mtYourDetails)
        {
            m_YourPK = a_YourPK;
            m_PlayerPoints = a_PlayerPoints;
            m_PlayerRanking = a_PlayerRanking;
            m_PlayerSecondaryPoints = a_PlayerSecondaryPoints;
            m_PlayerSecondaryRanking = a_PlayerSecondaryRanking;
            // Games played is the sixth integer on the wire, after the four scores, even though
            // its property is declared last.
            m_GamesPlayed = a_GamesPlayed;
            m_Inspector = a_Inspector;
        }

        public YourDetailsMessage(ByteStream a_Stream) : base(Message.eMessageType.mtYourDetails, a_Stream)
        {
            m_YourPK = a_Stream.ReadInteger();
            m_PlayerPoints = a_Stream.ReadInteger();
            m_PlayerRanking = a_Stream.ReadInteger();
            m_PlayerSecondaryPoints = a_Stream.ReadInteger();
            m_PlayerSecondaryRanking = a_Stream.ReadInteger();
            m_GamesPlayed = a_Stream.ReadInteger();
            // Inspector is the last value and is read as a ushort rather than an integer, to match
            // WriteUshort in MessageToStream; its range is 0 to 65535.
            m_Inspector = a_Stream.ReadUshort();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_YourPK);
            a_Stream.WriteInteger(m_PlayerPoints);
            a_Stream.WriteInteger(m_PlayerRanking);
            a_Stream.WriteInteger(m_PlayerSecondaryPoints);
            a_Stream.WriteInteger(m_PlayerSecondaryRanking);
            a_Stream.WriteInteger(m_GamesPlayed);
            a_Stream.WriteUshort(m_Inspector);
        }

        /// <summary>
        /// YourPK alone has a setter, so a built message can carry a different key before it is
        /// written.
        /// </summary>
        public int YourPK
        {
            get { return m_YourPK; }
            set { m_YourPK = value; }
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

        public ushort Inspector
        {
            get { return m_Inspector; }
        }

        public int GamesPlayed
        {
            get { return m_GamesPlayed; }
        }
    }
}
