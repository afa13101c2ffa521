/*
 * Message of type mtQuitMessage carrying nothing beyond the type and user id header.
 */
using General;

namespace MonopolXP
{
    public class QuitMessage : Message
    {
        public QuitMessage()
            : base(Message.eMessageType.mtQuitMessage)
        {
        }

        public QuitMessage(ByteStream a_Stream) : base(Message.eMessageType.mtQuitMessage, a_Stream)
        {
        }
    }
}
