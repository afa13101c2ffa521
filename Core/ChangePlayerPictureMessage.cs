/*
 * Tells which picture a player now uses, sending the player id and then the picture id as two
 * integers.
 */
using General;

namespace MonopolXP {
    public class ChangePlayerPictureMessage : Message {
        private int m_PlayerID;
        private int m_PlayerPictureID;

        public ChangePlayerPictureMessage( int a_PlayerID, int a_PlayerPictureID )
            : base(eMessageType.mtChangePlayerPicture) {
            m_PlayerID = a_PlayerID;
            m_PlayerPictureID = a_PlayerPictureID;
        }

        /// <summary>
        /// Reads the player id before the picture id, matching the write order in MessageToStream;
        /// both values are read-only afterwards.
        /// </summary>
        public ChangePlayerPictureMessage( ByteStream a_Stream )
            : base(eMessageType.mtChangePlayerPicture, a_Stream) {
            m_PlayerID = a_Stream.ReadInteger();
            m_PlayerPictureID = a_Stream.ReadInteger();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_PlayerID);
            a_Stream.WriteInteger(m_PlayerPictureID);
        }

        public int PlayerID { get { return m_PlayerID; } }
        public int PlayerPictureID { get { return m_PlayerPictureID; } }
    }
}
