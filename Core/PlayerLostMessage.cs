/*
 * Reports that a player has lost, carrying only that player's integer id after the Message header,
 * written and read at the same position.
 */
using General;


namespace MonopolXP
{
    public class PlayerLostMessage : Message
    {
        private int m_PlayerId;

        public PlayerLostMessage(int a_PlayerId)
            : base(Message.eMessageType.mtPlayerLost)
        {
            m_PlayerId = a_PlayerId;
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_PlayerId);
        }

        public PlayerLostMessage(ByteStream a_Stream) : base(Message.eMessageType.mtPlayerLost, a_Stream)
        {            
            m_PlayerId = a_Stream.ReadInteger();
        }


        /// <summary>
        /// Read-only; the id is fixed by whichever constructor built the message.
        /// </summary>
        public int PlayerId
        {
            get { return m_PlayerId; }
        }
    }
}
