/*
 * Chat line for everyone or for a single user: after the header it writes an everybody flag, a
 * target user id and the text.
 */
using General;

namespace MonopolXP
{
    public class ChatMessage : Message
    {
        bool m_IsForEveryBody;

        int m_ToUserID;
        string m_MessageText;

        public ChatMessage(bool a_IsForEveryBody, int a_ToUserID, string a_MessageText)
            : base(Message.eMessageType.mtChat)
        {
            m_IsForEveryBody = a_IsForEveryBody;
            m_ToUserID = a_ToUserID;
            m_MessageText = a_MessageText;            
        }


        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);

            a_Stream.WriteBoolean(m_IsForEveryBody);
            a_Stream.WriteInteger(m_ToUserID);
            a_Stream.WriteString(m_MessageText);
        }

        public ChatMessage(ByteStream a_Stream) : base(Message.eMessageType.mtChat, a_Stream)
        {
            m_IsForEveryBody = a_Stream.ReadBoolean();
            m_ToUserID = a_Stream.ReadInteger();
            m_MessageText = a_Stream.ReadString();
        }


        public bool IsForEveryBody
        {
            get { return m_IsForEveryBody; }
            set { m_IsForEveryBody = value; }
        }
        /// <summary>
        /// ToUserID is fixed at construction; only the flag and the text can be changed afterwards.
        /// </summary>
        public int ToUserID
        {
            get { return m_ToUserID;  }
        }

        public string MessageText
        {
            get { return m_MessageText; }
            set { m_MessageText = value; }
        }
    }
}
