/*
 * Payload-free command to move to the next transport station; only the base message type is sent.
 */
using General;

namespace MonopolXP {
    public class JumpToNextTransportStationMessage : Message {
        public JumpToNextTransportStationMessage()
            : base(eMessageType.mtJumpToNextTransportStation) {
        }
        public JumpToNextTransportStationMessage( ByteStream a_Stream )
            : base(eMessageType.mtJumpToNextTransportStation, a_Stream) {
        }
    }
}
