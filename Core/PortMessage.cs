/*
 * BasePortMessage sent with type mtPort; it adds no fields to the port, user id and full-flag
 * payload.
 */
using General;


namespace MonopolXP
{
    public class PortMessage : BasePortMessage
    {
        

        public PortMessage(int a_Port, int a_GivenUserID, bool a_IsGameFull):base (a_Port, a_GivenUserID, a_IsGameFull, eMessageType.mtPort)
        {
        }
        

        public PortMessage(ByteStream a_Stream): base(eMessageType.mtPort, a_Stream)
        {
        }
    }
}
