/*
 * Sends a game's player list by delegating to GameModule's WritePlayerList and ReadPlayerList.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class PlayersListMessage : Message {
        private GameModule m_GameModule;
        public PlayersListMessage( GameModule a_GameModule )
            : base(eMessageType.mtPlayersList) {
            m_GameModule = a_GameModule;
        }

        /// <summary>
        /// Reading loads the players into the supplied module in place. Players then returns that
        /// module's own list, not a copy.
        /// </summary>
        public PlayersListMessage( ByteStream a_Stream, GameModule a_GameModule )
            : base(eMessageType.mtPlayersList, a_Stream) {

            a_GameModule.ReadPlayerList(a_Stream);
            m_GameModule = a_GameModule;
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            m_GameModule.WritePlayerList(a_Stream);
        }

        public List<Player> Players { get { return m_GameModule.Players; } }
    }
}
