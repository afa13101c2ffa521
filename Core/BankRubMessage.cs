/*
 * Message of type mtBankRub with no payload; it carries only the type and user id header that
 * Message writes.
 */
using General;

namespace MonopolXP
{
    public class BankRubMessage : Message
    {
        public BankRubMessage()
            : base(Message.eMessageType.mtBankRub)
        {
        }

        public BankRubMessage(ByteStream a_Stream) : base(Message.eMessageType.mtBankRub, a_Stream)
        {
           
        }
    }
}
