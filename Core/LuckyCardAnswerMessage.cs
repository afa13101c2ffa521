/*
 * Reports a drawn lucky card: its type, the card's index and the player id, each sent as a full
 * integer.
 */
using General;

namespace MonopolXP {
    public class LuckyCardAnswerMessage : Message {
        private int m_LuckyCardType;
        private int m_CardIndex;
        private int m_PlayerID;

        public LuckyCardAnswerMessage( int a_LuckyCardType, int a_CardIndex, int a_PlayerID )
            : base(eMessageType.mtLuckyCardAnswer) {

            m_LuckyCardType = a_LuckyCardType;
            m_CardIndex = a_CardIndex;
            m_PlayerID = a_PlayerID;
        }

        /// <summary>
        /// Reads type, index, then player, mirroring the write order in MessageToStream. Swapping
        /// any pair would silently exchange the values, because all three are integers of the same
        /// width.
        /// </summary>
        public LuckyCardAnswerMessage( ByteStream a_Stream )
            : base(eMessageType.mtLuckyCardAnswer, a_Stream) {

            m_LuckyCardType = a_Stream.ReadInteger();
            m_CardIndex = a_Stream.ReadInteger();
            m_PlayerID = a_Stream.ReadInteger();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_LuckyCardType);
            a_Stream.WriteInteger(m_CardIndex);
            a_Stream.WriteInteger(m_PlayerID);
        }

        public int LuckyCardType { get { return m_LuckyCardType; } }
        public int CardIndex { get { return m_CardIndex; } }
        public int PlayerID { get { return m_PlayerID; } }
    }
}
