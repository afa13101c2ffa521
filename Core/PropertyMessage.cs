/*
 * Shared base for messages about one property, carrying its id as a single byte after the base
 * part.
 */
using General;

namespace MonopolXP {
    public class PropertyMessage : Message {
        private int m_PropertyID;

        public PropertyMessage( int a_PropertyID, eMessageType a_MessageType ) 
            : base(a_MessageType) {
            m_PropertyID = a_PropertyID;
        }

        public PropertyMessage( eMessageType a_MessageType, ByteStream a_Stream )
            : base(a_MessageType, a_Stream) {
            m_PropertyID = a_Stream.ReadByte();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            // The cast keeps only the low 8 bits, so ids must be 0 to 255; for example, 300 would
            // arrive as 44.
            a_Stream.WriteByte((byte)m_PropertyID);
        }

        public int PropertyID { get { return m_PropertyID; } }
    }
}
