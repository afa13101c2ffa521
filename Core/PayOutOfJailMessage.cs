/*
 * Payload-free request to pay out of jail; nothing beyond the base type is sent.
 */
using General;

namespace MonopolXP {
    public class PayOutOfJailMessage : Message {
        public PayOutOfJailMessage()
            : base(eMessageType.mtPayOutOfJail) {
        }
        public PayOutOfJailMessage( ByteStream a_Stream )
            : base(eMessageType.mtPayOutOfJail, a_Stream) {
        }

    }
}
