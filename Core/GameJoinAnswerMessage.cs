/*
 * Answers a join with the full game snapshot from GameSyncMessage plus one trailing flag named
 * SameNet.
 */
using General;

namespace MonopolXP {
    public class GameJoinAnswerMessage : GameSyncMessage {
        private bool m_SameNet;

        public GameJoinAnswerMessage( GameModule a_GameModule, bool a_SameNet )
            : base(a_GameModule, eMessageType.mtGameJoinAnswer) {

            m_SameNet = a_SameNet;

        }

        /// <summary>
        /// The base constructor has already loaded the snapshot into a_GameModule, so the flag is
        /// the last value in the stream, matching its position after the base write.
        /// </summary>
        public GameJoinAnswerMessage( ByteStream a_Stream, GameModule a_GameModule ) 
            : base(a_Stream, a_GameModule, eMessageType.mtGameJoinAnswer) {

                m_SameNet = a_Stream.ReadBoolean();

        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteBoolean(m_SameNet);
        }

        public bool SameNet { get { return m_SameNet; } }

    }
}
