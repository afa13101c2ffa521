/*
 * Carries two integer lists, the properties and a selling list, both serialized through the
 * byte-list helpers.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class TotalSellAnswerMessage : Message {
        private List<int> m_Properties;
        private List<int> m_SellingList;

        /// <summary>
        /// Both lists are stored by reference and have setters, so either can be replaced before
        /// writing. On the wire, the properties list comes first, then the selling list.
        /// </summary>
        public TotalSellAnswerMessage( List<int> a_Properties, List<int> a_SellingList )
            : base(eMessageType.mtTotalSellAnswer) {
            m_Properties = a_Properties;
            m_SellingList = a_SellingList;
        }

        public TotalSellAnswerMessage( ByteStream a_Stream )
            : base(eMessageType.mtTotalSellAnswer, a_Stream) {
            m_Properties = a_Stream.ReadByteList();
            m_SellingList = a_Stream.ReadByteList();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteByteList(m_Properties);
            a_Stream.WriteByteList(m_SellingList);
        }

        public List<int> Properties { get { return m_Properties; } set { m_Properties = value; } }
        public List<int> SellingList { get { return m_SellingList; } set { m_SellingList = value; } }

    }
}
