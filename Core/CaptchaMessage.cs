/*
 * Carries a captcha id and a memory stream after the Message header, with the type chosen by the
 * caller so subclasses can reuse the layout. Both values stay settable until MessageToStream
 * writes them.
 */
using General;
using System.IO;

namespace MonopolXP
{
    public class CaptchaMessage : Message
    {
        private int m_CaptchaId;
        private MemoryStream m_Captcha;

        public CaptchaMessage(int a_CaptchaId, MemoryStream a_Captcha, eMessageType a_Type)
            : base(a_Type)
        {
            m_CaptchaId = a_CaptchaId;
            // The stream is stored by reference, so anything the caller writes to it before
            // sending changes what is serialized.
            m_Captcha = a_Captcha;
        }

        public CaptchaMessage(ByteStream a_Stream, eMessageType a_Type) : base(a_Type, a_Stream)
        {
            m_CaptchaId = a_Stream.ReadInteger();
            m_Captcha = a_Stream.ReadStream();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_CaptchaId);
            a_Stream.WriteStream(m_Captcha);
        }

        public int CaptchaId
        {
            get { return m_CaptchaId; }
            set { m_CaptchaId = value; }
        }

        public MemoryStream Captcha
        {
            get { return m_Captcha; }
            set { m_Captcha = value; }
        }
    }
}
