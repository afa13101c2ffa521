/*
 * Carries one player id as an integer under the mtTotalSell message type, which is shared by name
 * with no screen-specific value.
 */
using General;

namespace MonopolXP {
    public class TotalSellScreenMessage : Message {
        private int m_PlayerId;

        public TotalSellScreenMessage( int a_PlayerId )
            : base(eMessageType.mtTotalSell) {
            m_PlayerId = a_PlayerId;
        }

        /// <summary>
        /// Reads that id back right after the base part, matching MessageToStream.
        /// </summary>
        public TotalSellScreenMessage( ByteStream a_Stream )
            : base(eMessageType.mtTotalSell, a_Stream) {
            m_PlayerId = a_Stream.ReadInteger();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_PlayerId);
        }

        public int PlayerId { get { return m_PlayerId; } }
    }
}
