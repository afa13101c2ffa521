/*
 * CaptchaMessage under the mtCaptchaAnswer type; it adds no fields, so its wire layout is the
 * captcha id followed by the image stream.
 */
using General;
using System.IO;

namespace MonopolXP
{
    public class CaptchaAnswerMessage : CaptchaMessage
    {
        public CaptchaAnswerMessage(int a_CaptchaId, MemoryStream a_Captcha)
            : base(a_CaptchaId, a_Captcha, Message.eMessageType.mtCaptchaAnswer)
        {
        }

        public CaptchaAnswerMessage(ByteStream a_Stream) : base(a_Stream, Message.eMessageType.mtCaptchaAnswer)
        {
        }
    }
}
