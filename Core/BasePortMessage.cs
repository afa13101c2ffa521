/*
 * Shared base for port messages: after the Message header it adds a port, a given user id and a
 * game-full flag. The sending constructor stores the three values. The reading constructor takes
 * them from the stream in the same order MessageToStream writes them, so the two must change
 * together. Subclasses choose the message type and may append their own fields after these.
 */
using General;

namespace MonopolXP
{
    public class BasePortMessage: Message
    {        
        private bool m_IsGameFull;
        private int m_Port;
        private int m_GivenUserID;

        public BasePortMessage(int a_Port, int a_GivenUserID, bool a_IsGameFull ,eMessageType a_MessageType)
            : base(a_MessageType)
        {
            m_Port = a_Port;
            m_GivenUserID = a_GivenUserID;
            m_IsGameFull = a_IsGameFull;
        }

        public BasePortMessage(eMessageType a_MessageType, ByteStream a_Stream): base(a_MessageType, a_Stream)
        {
            m_Port = a_Stream.ReadInteger();
            m_GivenUserID = a_Stream.ReadInteger();
            m_IsGameFull = a_Stream.ReadBoolean();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_Port);
            a_Stream.WriteInteger(m_GivenUserID);
            a_Stream.WriteBoolean(m_IsGameFull);
        }

        public int Port
        {
            get { return m_Port; }
        }

        public int GivenUserID
        {
            get { return m_GivenUserID; }
        }

        public bool IsGameFull
        {
            get { return m_IsGameFull; }
        }
    }
}
