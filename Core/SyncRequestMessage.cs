/*
 * Payload-free request for a game sync; only the base message type is written.
 */
using General;

namespace MonopolXP {
    public class SyncRequestMessage : Message {
        public SyncRequestMessage()
            : base(eMessageType.mtSyncRequest) {
        }

        public SyncRequestMessage( ByteStream a_Stream )
            : base(eMessageType.mtSyncRequest, a_Stream) {
        }
    }
}
