/*
 * Returns a list of integer die values for a jail roll, which is written and read as one integer
 * list.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class DropDiceOutOfJailAnswerMessage : Message {

        private List<int> m_Kubes;

        public DropDiceOutOfJailAnswerMessage( List<int> a_Kubes )
            : base(eMessageType.mtDropDiceOutOfJailAnswer) {
            // The caller's list is stored by reference, so later changes to it show up in Kubes
            // and in what gets written.
            m_Kubes = a_Kubes;
        }

        public DropDiceOutOfJailAnswerMessage( ByteStream a_Stream )
            : base(eMessageType.mtDropDiceOutOfJailAnswer, a_Stream) {
            m_Kubes = a_Stream.ReadIntegerList();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteIntegerList(m_Kubes);
        }

        public List<int> Kubes { get { return m_Kubes; } }
    }
}
