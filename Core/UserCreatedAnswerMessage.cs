/*
 * Answers a user-creation attempt with an already-exists flag, layered on CaptchaMessage, which
 * receives the captcha id and the MemoryStream.
 */
using System.IO;
using General;

namespace MonopolXP {

    public class UserCreatedAnswerMessage : CaptchaMessage {
        private bool m_AlreadyExist;

        public UserCreatedAnswerMessage( bool a_AlreadyExist, int a_CaptchaId, MemoryStream a_Captcha )
            : base(a_CaptchaId, a_Captcha, eMessageType.mtUserCreatedResult) {
            AlreadyExist = a_AlreadyExist;
        }

        /// <summary>
        /// The flag is read after the base constructor has handled its part, matching its last
        /// position in MessageToStream.
        /// </summary>
        public UserCreatedAnswerMessage( ByteStream a_Stream )
            : base(a_Stream, eMessageType.mtUserCreatedResult) {
            m_AlreadyExist = a_Stream.ReadBoolean();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteBoolean(m_AlreadyExist);
        }

        public bool AlreadyExist { get { return m_AlreadyExist; } set { m_AlreadyExist = value; } }
    }
}
