/*
 * Requests selling one property; the id and its one-byte encoding are handled by PropertyMessage.
 */
using General;

namespace MonopolXP {
    public class SellPropertyMessage : PropertyMessage {
        public SellPropertyMessage( int a_PropertyID )
            : base(a_PropertyID, eMessageType.mtSellProperty) {
        }
        public SellPropertyMessage( ByteStream a_Stream )
            : base(eMessageType.mtSellProperty, a_Stream) {
        }

    }
}
