/*
 * Payload-free notice sent under the too-many-connections type; only the base message type is
 * written.
 */
using General;

namespace MonopolXP {
    public class TooManyConnectionsMessage : Message {
        public TooManyConnectionsMessage()
            : base(eMessageType.mtTooManyConnections) {
        }
        public TooManyConnectionsMessage( ByteStream a_Stream )
            : base(eMessageType.mtTooManyConnections, a_Stream) {
        }
    }
}
