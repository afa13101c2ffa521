/*
 * Announces a connected player: a player id, a player key, a picture id, a name, a RealMoney
 * integer, and primary and secondary points and rankings. The sending constructor stores the nine
 * values, MessageToStream writes them after the Message header, and the reading constructor reads
 * them back in the same order. All properties are read-only.
 */
using General;

namespace MonopolXP
{
    public class UserConnectedMessage : Message
    {
        private string m_PlayerName;
        private int m_PlayerID;
        private int m_PlayerPK;
        private int m_PlayerPictureID;
        private int m_RealMoney;
        private int m_PlayerPoints;
        private int m_PlayerRanking;
        private int m_PlayerSecondaryPoints;
        private int m_PlayerSecondaryRanking;

        /// <summary>
        /// Parameter order differs from wire order: the name comes before the picture id here but
        /// after it on the stream, so the fields are assigned by name, not by position.
        /// </summary>
        public UserConnectedMessage(int a_PlayerID,  int a_PlayerPK, string a_PlayerName, int a_PlayerPictureID, int a_RealMoney, 
            int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
            : base(Message.eMessageType.mtUserConnected)
        {
            m_PlayerID = a_PlayerID;
            m_PlayerPK = a_PlayerPK;
            m_PlayerPictureID = a_PlayerPictureID;
            m_PlayerName = a_PlayerName;
            m_RealMoney = a_RealMoney;
            m_PlayerPoints = a_PlayerPoints;
            m_PlayerRanking = a_PlayerRanking;
            m_PlayerSecondaryPoints = a_PlayerSecondaryPoints;
            m_PlayerSecondaryRanking = a_PlayerSecondaryRanking;
        }

        public UserConnectedMessage(ByteStream a_Stream) : base(Message.eMessageType.mtUserConnected, a_Stream)
        {
            m_PlayerID = a_Stream.ReadInteger();
            m_PlayerPK = a_Stream.ReadInteger();
            // The picture id is read before the name because MessageToStream writes it first;
            // keeping these two in step is what lands the integer and the string in the right
            // fields.
            m_PlayerPictureID = a_Stream.ReadInteger();
            m_PlayerName = a_Stream.ReadString();
            // RealMoney and the four scores follow the name as five integers, in the same sequence
            // MessageToStream uses.
            m_RealMoney = a_Stream.ReadInteger();
            m_PlayerPoints = a_Stream.ReadInteger();
            m_PlayerRanking = a_Stream.ReadInteger();
            m_PlayerSecondaryPoints = a_Stream.ReadInteger();
            m_PlayerSecondaryRanking = a_Stream.ReadInteger();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_PlayerID);
            a_Stream.WriteInteger(m_PlayerPK);
            a_Stream.WriteInteger(m_PlayerPictureID);
            a_Stream.WriteString(m_PlayerName);
            a_Stream.WriteInteger(m_RealMoney);
            a_Stream.WriteInteger(m_PlayerPoints);
            a_Stream.WriteInteger(m_PlayerRanking);
            a_Stream.WriteInteger(m_PlayerSecondaryPoints);
            a_Stream.WriteInteger(m_PlayerSecondaryRanking);
        }


        public string PlayerName
        {
            get { return m_PlayerName; }
        }

        public int PlayerID
        {
            get { return m_PlayerID; }
        }

        public int PlayerPK
        {
            get { return m_PlayerPK; }
        }
        
        public int PlayerPictureID
        {
            get { return m_PlayerPictureID; }
        }

        
        /// <summary>
        /// Returns the int given to or read by the constructor, with no conversion applied.
        /// </summary>
        public int RealMoney
        {
            get { return m_RealMoney; }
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
