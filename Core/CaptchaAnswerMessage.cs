using General;
using System.IO;

namespace MonopolXP
{
    public class CaptchaAnswerMessage : CaptchaMessage
    {
        public CaptchaAnswerMessage(int a_CaptchaId, MemoryStream a_Stream)
            : base(a_CaptchaId, a_Stream, Message.eMessageType.mtCaptchaAnswer)
        {
        }

        public CaptchaAnswerMessage(ByteStream a_Stream) : base(a_Stream, Message.eMessageType.mtCaptchaAnswer)
        {
        }
    }
}
