/*
 * Carries an endpoint, a game id and a ranked flag, written in that order after the Message
 * header. The endpoint and the ranked flag can be changed after construction; the game id cannot.
 */
using General;
using System.Net;

namespace MonopolXP
{
    public class CreateGameAnswerMessage : Message
    {
        private int m_GameId;
        private IPEndPoint m_EndPoint;
        private bool m_RankedGame;

        public CreateGameAnswerMessage(IPEndPoint a_EndPoint, int a_GameId, bool a_RankedGame)
            : base(Message.eMessageType.mtCreateGameAnswer)
        {
            m_GameId = a_GameId;
            m_EndPoint = a_EndPoint;
            m_RankedGame = a_RankedGame;
        }

        public CreateGameAnswerMessage(ByteStream a_Stream) : base(Message.eMessageType.mtCreateGameAnswer, a_Stream)
        {
            // The endpoint comes first on the wire even though the game id is stored first in the
            // sending constructor; reads follow MessageToStream, not the field order.
            m_EndPoint = a_Stream.ReadIPEndPoint();
            m_GameId = a_Stream.ReadInteger();
            m_RankedGame = a_Stream.ReadBoolean();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteIPEndPoint(m_EndPoint);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteBoolean(m_RankedGame);
        }

        public IPEndPoint EndPoint
        {
            get { return m_EndPoint; }
            set { m_EndPoint = value; }
        }

        public int GameId
        {
            get { return m_GameId; }
        }

        public bool RankedGame
        {
            get { return m_RankedGame; }
            set { m_RankedGame = value; }
        }
    }
}
