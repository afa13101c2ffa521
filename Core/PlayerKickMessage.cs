/*
 * Names one player to kick by an integer id written after the Message header; the id cannot be
 * changed after construction.
 */
using General;

namespace MonopolXP
{
    public class PlayerKickMessage : Message
    {
        int m_PlayerToKick;

        public PlayerKickMessage(int a_PlayerToKick)
            : base(Message.eMessageType.mtPlayerKick)
        {
            m_PlayerToKick = a_PlayerToKick;           
        }


        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_PlayerToKick);
        }

        public PlayerKickMessage(ByteStream a_Stream) : base(Message.eMessageType.mtPlayerKick, a_Stream)
        {           
            // This is read right after the base header, matching the single integer that
            // MessageToStream appends.
            m_PlayerToKick = a_Stream.ReadInteger();
        }

        

        public int PlayerToKick
        {
            get { return m_PlayerToKick; }
        }       
    }
}
