/*
 * Sends a MaxGames value as the only payload after the Message header; unlike
 * HelloIAmServerMessage, it carries no game tables.
 */
using General;
using GameTable;

namespace MonopolXP
{
    public class UpdateMonopolServerMessage : Message
    {
        private int m_MaxGames;

        public UpdateMonopolServerMessage(int a_MaxGames)
            : base(Message.eMessageType.mtUpdateMonopolServer)
        {
            m_MaxGames = a_MaxGames;
        }

        public UpdateMonopolServerMessage(ByteStream a_Stream) : base(Message.eMessageType.mtUpdateMonopolServer, a_Stream)
        {
            // This reads the single integer that MessageToStream writes; MaxGames stays settable
            // afterwards.
            m_MaxGames = a_Stream.ReadInteger();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_MaxGames);
                      
        }
       
        public int MaxGames
        {
            get { return m_MaxGames; }
            set { m_MaxGames = value; }
        }
    }
}
