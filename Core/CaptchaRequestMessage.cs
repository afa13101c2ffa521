/*
 * Request of type mtCaptchaRequest with no payload beyond the type and user id header.
 */
using General;

namespace MonopolXP
{
    public class CaptchaRequestMessage : Message
    {
        public CaptchaRequestMessage() : base(Message.eMessageType.mtCaptchaRequest)
        {            
        }

        public CaptchaRequestMessage(ByteStream a_Stream) : base(Message.eMessageType.mtCaptchaRequest, a_Stream)
        { }
    }
}
