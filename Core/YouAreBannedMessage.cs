/*
 * Sends a number of minutes after the Message header under type mtBannedMessage.
 */
using General;

namespace MonopolXP
{
    public class YouAreBannedMessage: Message
    {
        private int m_Minutes;

        /// <summary>
        /// The type used is mtBannedMessage, not mtBanPlayerMessage, which is a separate enum
        /// member.
        /// </summary>
        public YouAreBannedMessage(int a_Minutes)
            : base(Message.eMessageType.mtBannedMessage)
        {
            m_Minutes = a_Minutes;
        }

        public YouAreBannedMessage(ByteStream a_Stream) : base(Message.eMessageType.mtBannedMessage, a_Stream)
        {
            m_Minutes = a_Stream.ReadInteger();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_Minutes);
        }

        public int Minutes
        {
            get { return m_Minutes; }
        }
    }
}
