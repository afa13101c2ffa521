/*
 * Abstract base that writes a game's players, cards, current turn, started and dice flags and
 * elapsed play time into a stream. On reading, it pours those values back into a supplied
 * GameModule. Writes take the module's values at the moment of serialization, not at construction.
 */
using System;
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public abstract class GameSyncMessage : Message {
        private GameModule m_GameModule;

        public GameSyncMessage( GameModule a_GameModule, eMessageType a_MessageType )
            : base(a_MessageType) {
            m_GameModule = a_GameModule;
        }

        /// <summary>
        /// Reading changes a_GameModule in place rather than building new state. The
        /// elapsed-seconds integer is present only when the started flag just read is true.
        /// </summary>
        public GameSyncMessage( ByteStream a_Stream, GameModule a_GameModule, eMessageType a_MessageType ) 
            : base(a_MessageType, a_Stream) {

            a_GameModule.ReadPlayerList(a_Stream);
            a_GameModule.ReadCardsList(a_Stream);

            a_GameModule.CurrentTurn = a_Stream.ReadByte();
            a_GameModule.IsGameStarted = a_Stream.ReadBoolean();
            a_GameModule.KubesDropped = a_Stream.ReadBoolean();
            if( a_GameModule.IsGameStarted){
                // Start time is rebuilt against the local clock: if 90 seconds were sent,
                // GameStartedTime becomes now minus 90 seconds.
                a_GameModule.GameStartedTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 0, a_Stream.ReadInteger())); 
            }
				
            m_GameModule = a_GameModule;
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            m_GameModule.WritePlayerList(a_Stream);
            m_GameModule.WriteCardsList(a_Stream);

            a_Stream.WriteByte((byte)m_GameModule.CurrentTurn);
            a_Stream.WriteBoolean(m_GameModule.IsGameStarted);
            a_Stream.WriteBoolean(m_GameModule.KubesDropped);
            if (m_GameModule.IsGameStarted) {
                // Elapsed time is truncated to whole seconds, so 90.7 s is sent as 90.
                a_Stream.WriteInteger((int)(DateTime.Now.Subtract(m_GameModule.GameStartedTime).TotalSeconds));
            }
        }

        public List<Player> Players { get { return m_GameModule.Players; } }
    }
}
