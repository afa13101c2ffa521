/*
 * Payload-free notice that an observer has joined; only the base message type travels.
 */
using General;

namespace MonopolXP {
    public class ObserverJoinedMessage : Message {
        public ObserverJoinedMessage()
            : base(eMessageType.mtObserverJoined) {
        }

        public ObserverJoinedMessage( ByteStream a_Stream )
            : base(eMessageType.mtObserverJoined, a_Stream) {
        }

    }
}
