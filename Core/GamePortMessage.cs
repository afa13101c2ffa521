/*
 * Port message of type mtGamePort that extends BasePortMessage with a game-started flag.
 */
using General;

namespace MonopolXP
{
    public class GamePortMessage : BasePortMessage
    {
        bool m_GameStarted;

        public GamePortMessage(int a_Port, int a_GivenUserID, bool a_GameStarted, bool a_IsGameFull)
            : base(a_Port, a_GivenUserID, a_IsGameFull, eMessageType.mtGamePort)
        {
            m_GameStarted = a_GameStarted;
        }


        public GamePortMessage(ByteStream a_Stream) : base(eMessageType.mtGamePort, a_Stream)
        {
            // This is read after the base constructor has consumed the port, the user id and the
            // full flag, matching MessageToStream, where the flag follows the base fields.
            m_GameStarted = a_Stream.ReadBoolean();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteBoolean(m_GameStarted);
        }

        public bool GameStarted
        {
            get { return m_GameStarted; }            
        }
    }
}
