/*
 * Payload-free signal to end the turn; only the base message type travels.
 */
using General;

namespace MonopolXP {
    public class EndTurnMessage : Message {
        public EndTurnMessage()
            : base(eMessageType.mtEndTurn) {
        }
        public EndTurnMessage( ByteStream a_Stream )
            : base(eMessageType.mtEndTurn, a_Stream) {
        }
    }
}
