/*
 * Payload-free request to use an out-of-jail card; only the base message type is sent.
 */
using General;

namespace MonopolXP {
    public class UseOutOfJailCardMessage : Message {
        public UseOutOfJailCardMessage()
            : base(eMessageType.mtUseOutOfJailCard) {
        }
        public UseOutOfJailCardMessage( ByteStream a_Stream )
            : base(eMessageType.mtUseOutOfJailCard, a_Stream) {
        }

    }
}
