/*
 * Empty keep-alive message; nothing beyond the base message type goes on the stream.
 */
using General;

namespace MonopolXP {
    public class KeepAliveMessage : Message {
        public KeepAliveMessage()
            : base(eMessageType.mtKeepAlive) {
        }
        public KeepAliveMessage( ByteStream a_Stream )
            : base(eMessageType.mtKeepAlive, a_Stream) {
        }

    }
}
