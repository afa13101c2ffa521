/*
 * Announces the game start, carrying the id of the starting player as one integer.
 */
using General;

namespace MonopolXP {
    public class StartGameMessage : Message {
        private int m_StartPlayerID;

        public StartGameMessage( int a_StartPlayerID )
            : base(eMessageType.mtStartGame) {

            m_StartPlayerID = a_StartPlayerID;
        }

        /// <summary>
        /// The single integer is read back right after the base part, mirroring MessageToStream.
        /// </summary>
        public StartGameMessage( ByteStream a_Stream ) 
            : base(eMessageType.mtStartGame, a_Stream) {

            m_StartPlayerID = a_Stream.ReadInteger();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_StartPlayerID);
        }

        public int StartPlayerID { get { return m_StartPlayerID; } }
    }
}
