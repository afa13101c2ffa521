/*
 * Requests selling a house on one property; the id and its one-byte encoding come from
 * PropertyMessage.
 */
using General;

namespace MonopolXP {
    public class SellHouseMessage: PropertyMessage {
        public SellHouseMessage( int a_PropertyID )
            : base(a_PropertyID, eMessageType.mtSellHouse) {
        }
        public SellHouseMessage( ByteStream a_Stream )
            : base(eMessageType.mtSellHouse, a_Stream) {
        }
    }
}
