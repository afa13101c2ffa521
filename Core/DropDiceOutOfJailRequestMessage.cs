/*
 * Payload-free request for a jail dice roll; only the message type from the base class is sent.
 */
using General;

namespace MonopolXP {
    public class DropDiceOutOfJailRequestMessage : Message {
        public DropDiceOutOfJailRequestMessage()
            : base(eMessageType.mtDropDiceOutOfJailRequest) {
        }

        public DropDiceOutOfJailRequestMessage( ByteStream a_Stream )
            : base(eMessageType.mtDropDiceOutOfJailRequest, a_Stream) {
        }

    }
}
