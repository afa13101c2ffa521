/*
 * Greeting that names a game and a player, carries a password string and a watch flag, and reports
 * the player's primary and secondary points and rankings. The sending constructor's parameter
 * order is the wire order, and the reading constructor consumes the same nine values in that order
 * after the Message header. All properties are read-only, so a message is fixed once built.
 */
using General;

namespace MonopolXP
{
    public class HelloMessage : Message
    {
        private string m_PlayerName;
        private string m_Password;
        private bool m_Watch;
        private int m_GameId;
        private int m_PlayerPK;
        private int m_PlayerPoints;
        private int m_PlayerRanking;
        private int m_PlayerSecondaryPoints;
        private int m_PlayerSecondaryRanking;

        public HelloMessage(int a_GameId, int a_PlayerPK, string a_PlayerName, string a_Password, bool a_Watch, int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
            : base(Message.eMessageType.mtHello)
        {
            m_GameId = a_GameId;
            m_PlayerPK = a_PlayerPK;
            m_PlayerName = a_PlayerName;
            m_Password = a_Password;
            m_Watch = a_Watch;
            m_PlayerPoints = a_PlayerPoints;
            m_PlayerRanking = a_PlayerRanking;
            m_PlayerSecondaryPoints = a_PlayerSecondaryPoints;
            m_PlayerSecondaryRanking = a_PlayerSecondaryRanking;
        }

        public HelloMessage(ByteStream a_Stream)
            : base(Message.eMessageType.mtHello, a_Stream)
        {
            m_GameId = a_Stream.ReadInteger();
            m_PlayerPK = a_Stream.ReadInteger();
            m_PlayerName = a_Stream.ReadString();
            m_Password = a_Stream.ReadString();
            // The watch flag is the only boolean and sits between the password string and the four
            // score integers; if it moved, every score would be read from the wrong offset.
            m_Watch = a_Stream.ReadBoolean();
            // The four scores follow as primary points, primary ranking, secondary points,
            // secondary ranking, the same sequence that UserConnectedMessage and
            // YourDetailsMessage use.
            m_PlayerPoints = a_Stream.ReadInteger();
            m_PlayerRanking = a_Stream.ReadInteger();
            m_PlayerSecondaryPoints = a_Stream.ReadInteger();
            m_PlayerSecondaryRanking = a_Stream.ReadInteger();

        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteInteger(m_PlayerPK);
            a_Stream.WriteString(m_PlayerName);
            a_Stream.WriteString(m_Password);
            a_Stream.WriteBoolean(m_Watch);
            a_Stream.WriteInteger(m_PlayerPoints);
            a_Stream.WriteInteger(m_PlayerRanking);
            a_Stream.WriteInteger(m_PlayerSecondaryPoints);
            a_Stream.WriteInteger(m_PlayerSecondaryRanking);
        }


        public int GameId
        {
            get { return m_GameId; }
        }

        public int PlayerPK
        {
            get { return m_PlayerPK; }
        }

        public string PlayerName
        {
            get { return m_PlayerName; }
        }

        public bool Watch
        {
            get { return m_Watch; }
        }

        /// <summary>
        /// The string is returned exactly as it was received or passed in; this class does not
        /// alter it.
        /// </summary>
        public string Password
        {
            get { return m_Password; }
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
    }
}
