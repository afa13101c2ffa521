/*
 * Carries the data for creating a user: name, password, mail, ICQ, messenger text, and a captcha
 * answer identified by its captcha id. All seven values are plain fields with getters and setters,
 * and the type is fixed to mtCreateNewUser. Serialization writes them after the Message header in
 * the order of the sending constructor's parameters, and the reading constructor mirrors that
 * order.
 */
using System;
using General;

namespace MonopolXP
{
    public class CreateNewUserMessage: Message
    {
        private string m_UserName;
        private string m_UserPassword;
        private string m_UserMail;
        private string m_Messanger;
        private int m_CaptchaId;
        private string m_CaptchaText;
        private string m_ICQ;

        /// <summary>
        /// Parameter order is the wire order: name, password, mail, ICQ, messenger, captcha id,
        /// captcha text. Swapping two string arguments still compiles but puts data in the wrong
        /// field.
        /// </summary>
        public CreateNewUserMessage(String a_UserName, String a_UserPassword, String a_UserMail, string a_ICQ, String a_Messanger, int a_CaptchaId, String a_CaptchaText ):base(Message.eMessageType.mtCreateNewUser)
        {
            m_UserName = a_UserName;
            m_UserPassword = a_UserPassword;
            m_UserMail = a_UserMail;
            m_ICQ = a_ICQ;
            m_Messanger = a_Messanger;
            m_CaptchaId = a_CaptchaId;
            m_CaptchaText = a_CaptchaText;            
        }

        public CreateNewUserMessage(ByteStream a_Stream): base(Message.eMessageType.mtCreateNewUser, a_Stream)
        {
            m_UserName = a_Stream.ReadString();
            m_UserPassword = a_Stream.ReadString();
            m_UserMail = a_Stream.ReadString();
            m_ICQ = a_Stream.ReadString();
            m_Messanger = a_Stream.ReadString();
            // The captcha id is the only integer in the payload and sits between the messenger
            // string and the captcha text; reading it at any other position would shift every
            // later value.
            m_CaptchaId = a_Stream.ReadInteger();
            m_CaptchaText = a_Stream.ReadString();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteString(m_UserName);
            a_Stream.WriteString(m_UserPassword);
            a_Stream.WriteString(m_UserMail);
            a_Stream.WriteString(m_ICQ);
            a_Stream.WriteString(m_Messanger);
            a_Stream.WriteInteger(m_CaptchaId);
            a_Stream.WriteString(m_CaptchaText);
        }

        public int CaptchaId
        {
            get { return m_CaptchaId; }
            set { m_CaptchaId = value; }
        }

        public string CaptchaText
        {
            get { return m_CaptchaText; }
            set { m_CaptchaText = value; }
        }

        public string Messanger
        {
            get { return m_Messanger; }
            set { m_Messanger = value; } 
        }
         
        public string ICQ
        {
            get { return m_ICQ; }
            set { m_ICQ = value; }       
        }

        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        public string UserPassword
        {
            get { return m_UserPassword; }
            set  { m_UserPassword = value; }
        }

        public string UserMail
        {
            get  { return m_UserMail; }
            set  { m_UserMail = value; }
        }
       
    }
}
