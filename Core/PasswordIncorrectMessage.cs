/*
 * Payload-free reply signalling a wrong password; only the base message type is written.
 */
using General;

namespace MonopolXP {
    public class PasswordIncorrectMessage : Message {
        public PasswordIncorrectMessage()
            : base(eMessageType.mtPasswordIncorrect) {
        }
        public PasswordIncorrectMessage( ByteStream a_Stream )
            : base(eMessageType.mtPasswordIncorrect, a_Stream) {
        }
    }
}
