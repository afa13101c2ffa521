/*
 * Payload-free request to roll the dice; nothing beyond the base message type is sent.
 */
using General;

namespace MonopolXP {
    public class DropDiceRequestMessage : Message {
        public DropDiceRequestMessage()
            : base(eMessageType.mtDropDiceRequest) {
        }
        public DropDiceRequestMessage( ByteStream a_Stream )
            : base(eMessageType.mtDropDiceRequest, a_Stream) {
        }

    }
}
