/*
 * Requests buying one property; the id and its one-byte encoding are handled entirely by
 * PropertyMessage.
 */
using General;

namespace MonopolXP {
    public class BuyPropertyMessage : PropertyMessage {
        public BuyPropertyMessage( int a_PropertyID )
            : base(a_PropertyID, eMessageType.mtBuyProperty) {
        }
        public BuyPropertyMessage( ByteStream a_Stream )
            : base(eMessageType.mtBuyProperty, a_Stream) {
        }
    }
}
