/*
 * Payload-free notice that an observer has left; only the base message type travels.
 */
using General;

namespace MonopolXP {
    public class ObserverLeftMessage : Message {
        public ObserverLeftMessage()
            : base(eMessageType.mtObserverLeft) {
        }

        public ObserverLeftMessage( ByteStream a_Stream )
            : base(eMessageType.mtObserverLeft, a_Stream) {
        }

    }
}
