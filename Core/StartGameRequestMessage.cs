/*
 * Payload-free request to start the game; only the base message type is sent.
 */
using General;

namespace MonopolXP {
    public class StartGameRequestMessage : Message {
        public StartGameRequestMessage()
            : base(eMessageType.mtStartGameRequest) {
        }
        public StartGameRequestMessage(ByteStream a_Stream)
            : base(eMessageType.mtStartGameRequest, a_Stream) {
        }
    }
}
