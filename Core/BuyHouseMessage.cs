/*
 * Requests a house purchase on one property; PropertyMessage supplies the property id and its
 * serialization.
 */
using General;

namespace MonopolXP {
    public class BuyHouseMessage : PropertyMessage {
        public BuyHouseMessage( int a_PropertyID )
            : base(a_PropertyID, eMessageType.mtBuyHouse) {
        }
        public BuyHouseMessage( ByteStream a_Stream )
            : base(eMessageType.mtBuyHouse, a_Stream) {
        }
    }
}
