/*
 * Notice of type mtGameOver carrying no payload beyond the type and user id header.
 */
using General;

namespace MonopolXP
{
    public class GameOverMessage : Message
    {
        public GameOverMessage()
            : base(Message.eMessageType.mtGameOver)
        {
        }

        public GameOverMessage(ByteStream a_Stream) : base(Message.eMessageType.mtGameOver, a_Stream)
        {
           
        }
    }
}
