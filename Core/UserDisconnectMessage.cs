/*
 * Payload-free notice of a user disconnect; only the base message type is written.
 */
using General;

namespace MonopolXP {
    public class UserDisconnectMessage : Message {
        public UserDisconnectMessage()
            : base(eMessageType.mtUserDisconnect) {
        }
        public UserDisconnectMessage( ByteStream a_Stream )
            : base(eMessageType.mtUserDisconnect, a_Stream) {
        }
    }
}
