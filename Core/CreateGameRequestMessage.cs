/*
 * Sends an integer game id and a ranked flag after the Message header under mtCreateGameRequest;
 * both stay writable through properties until the message is serialized.
 */
using General;

namespace MonopolXP
{
    public class CreateGameRequestMessage: Message
    {
        private int m_GameId;
        private bool m_RankedGame;

        public CreateGameRequestMessage(int a_GameId, bool a_RankedGame)
            : base(Message.eMessageType.mtCreateGameRequest)
        {
            m_GameId = a_GameId;
            m_RankedGame = a_RankedGame;
        }

        public CreateGameRequestMessage(ByteStream a_Stream) : base(Message.eMessageType.mtCreateGameRequest, a_Stream)
        {
            // The read order matches MessageToStream: game id, then ranked flag. A new field has
            // to be added at the same position in both places.
            m_GameId = a_Stream.ReadInteger();
            m_RankedGame = a_Stream.ReadBoolean();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteBoolean(m_RankedGame);
        }

        public int GameId
        {
            get { return m_GameId; }
            set { m_GameId = value; }
        }

        public bool RankedGame
        {
            get { return m_RankedGame; }
            set { m_RankedGame = value; }
        }
    }
}
