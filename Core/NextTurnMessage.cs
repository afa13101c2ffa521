/*
 * Announces whose turn comes next, together with a list of players' money amounts.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class NextTurnMessage : Message {
        private int m_PlayerID;
        private List<int> m_PlayersMoney;

        /// <summary>
        /// The money list is kept by reference. It is written as an integer list right after the
        /// player id and read back in that same order.
        /// </summary>
        public NextTurnMessage( int a_PlayerID, List<int> a_PlayersMoney )
            : base(eMessageType.mtNextTurn) {
            m_PlayerID = a_PlayerID;
            m_PlayersMoney = a_PlayersMoney;
        }

        public NextTurnMessage( ByteStream a_Stream )
            : base(eMessageType.mtNextTurn, a_Stream) {

            m_PlayerID = a_Stream.ReadInteger();
            m_PlayersMoney = a_Stream.ReadIntegerList();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_PlayerID);
            a_Stream.WriteIntegerList(m_PlayersMoney);
        }

        public int PlayerID { get { return m_PlayerID; } }

        public List<int> PlayersMoney { get { return m_PlayersMoney; } }

    }
}
