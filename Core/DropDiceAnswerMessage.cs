/*
 * Reports a dice roll for one player, sending the player id as an integer and each die value as a
 * single byte.
 */
using General;

namespace MonopolXP {
    public class DropDiceAnswerMessage : Message {
        private int m_PlayerID;
        private int m_FirstDice;
        private int m_SecondDice;

        public DropDiceAnswerMessage( int a_PlayerID, int a_FirstDice, int a_SecondDice )
            : base(eMessageType.mtDropDiceAnswer) {
            m_PlayerID = a_PlayerID;
            m_FirstDice = a_FirstDice;
            m_SecondDice = a_SecondDice;
        }

        /// <summary>
        /// Each die is read as one byte, so the values arrive in the range 0 to 255.
        /// </summary>
        public DropDiceAnswerMessage( ByteStream a_Stream )
            : base(eMessageType.mtDropDiceAnswer, a_Stream) {

            m_PlayerID = a_Stream.ReadInteger();
            m_FirstDice = a_Stream.ReadByte();
            m_SecondDice = a_Stream.ReadByte();

        }

        /// <summary>
        /// The byte casts keep only the low 8 bits, so a die value must stay within 0 to 255; for
        /// example, 257 would be sent as 1.
        /// </summary>
        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_PlayerID);
            a_Stream.WriteByte((byte)m_FirstDice);
            a_Stream.WriteByte((byte)m_SecondDice);
        }

        public int PlayerID { get { return m_PlayerID; } }
        public int FirstDice { get { return m_FirstDice; } }
        public int SecondDice { get { return m_SecondDice; } }
    }
}
