/*
 * Defines the trade messages. ProposalMessage holds a target player, two property lists and a
 * money amount, and its request and accept subclasses reuse that payload under different message
 * types. The request variant appends one negotiation flag after the shared fields. The cancel and
 * reject messages derive straight from Message and carry only a player id and, for reject, three
 * flags. Every reading constructor consumes fields in the same order its MessageToStream writes
 * them, with base-class fields first.
 */
using System.Collections.Generic;
using General;

namespace MonopolXP {
    public class ProposalMessage : Message {
        private List<int> m_SendProperties;
        private List<int> m_GetProperties;
        private int m_ProposeToPlayerID;
        private int m_MoneyGiven;

        /// <summary>
        /// The message type is passed in so subclasses can share this payload. The argument order
        /// (send, get, player, money) differs from the wire order (player, send, get, money).
        /// </summary>
        public ProposalMessage( List<int> a_SendProperties, List<int> a_GetProperties, int a_PlayerID, int a_MoneyGiven, eMessageType a_MessageType )
            : base(a_MessageType) {

            m_MoneyGiven = a_MoneyGiven;
            m_SendProperties = a_SendProperties;
            m_GetProperties = a_GetProperties;
            m_ProposeToPlayerID = a_PlayerID;
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_ProposeToPlayerID);
            // Property lists are written with WriteByteList and read with ReadByteList, so both
            // ends must use that same pair.
            a_Stream.WriteByteList(m_SendProperties);
            a_Stream.WriteByteList(m_GetProperties);
            a_Stream.WriteInteger(m_MoneyGiven);
        }

        /// <summary>
        /// Reads the target player first, then the two property lists and the money, matching
        /// MessageToStream above.
        /// </summary>
        public ProposalMessage( eMessageType a_MessageType, ByteStream a_Stream )
            : base(a_MessageType, a_Stream) {
            m_ProposeToPlayerID = a_Stream.ReadInteger();
            m_SendProperties = a_Stream.ReadByteList();
            m_GetProperties = a_Stream.ReadByteList();
            m_MoneyGiven = a_Stream.ReadInteger();
        }

        public int ProposeToPlayerID {
            get { return m_ProposeToPlayerID; }
        }
        public List<int> SendProperties {
            get { return m_SendProperties; }
        }
        public List<int> GetProperties {
            get { return m_GetProperties; }
        }
        public int MoneyGiven {
            get { return m_MoneyGiven; }
        }    
    }

    public class ProposalRequestMessage : ProposalMessage {
        private bool m_AllowNegotiation;

        public ProposalRequestMessage( List<int> a_SendProperties, List<int> a_GetProperties, int a_PlayerID, int a_Money, bool a_AllowNegotiation )
            : base(a_SendProperties, a_GetProperties, a_PlayerID, a_Money, eMessageType.mtProposalRequest) {

            m_AllowNegotiation = a_AllowNegotiation;
        }

        /// <summary>
        /// The flag is written after every base field. The stream constructor reads it only after
        /// the base constructor has consumed those fields, so both sides stay aligned.
        /// </summary>
        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteBoolean(m_AllowNegotiation);
        }

        public ProposalRequestMessage( ByteStream a_Stream )
            : base(eMessageType.mtProposalRequest, a_Stream) {
            m_AllowNegotiation = a_Stream.ReadBoolean();
        }

        public bool AllowNegotiation {
            get { return m_AllowNegotiation; }
        }
    }

    /// <summary>
    /// Accept has no fields of its own; it resends the same payload under the accept message type.
    /// </summary>
    public class ProposalAcceptMessage : ProposalMessage {
        public ProposalAcceptMessage( List<int> a_SendProperties, List<int> a_GetProperties, int a_PlayerID, int a_Money )
            : base(a_SendProperties, a_GetProperties, a_PlayerID, a_Money, eMessageType.mtProposalAccept) {
        }

        public ProposalAcceptMessage( ByteStream a_Stream )
            : base(eMessageType.mtProposalAccept, a_Stream) {
        }

    }

    /// <summary>
    /// Cancel carries a single integer player id and no property data.
    /// </summary>
    public class ProposalCancelMessage : Message {
        private int m_PlayerToCancel;

        public ProposalCancelMessage( int a_PlayerToCancel )
            : base(eMessageType.mtProposalCancel) {
            m_PlayerToCancel = a_PlayerToCancel;
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_PlayerToCancel);
        }


        public ProposalCancelMessage( ByteStream a_Stream )
            : base(eMessageType.mtProposalCancel, a_Stream) {

            m_PlayerToCancel = a_Stream.ReadInteger();
        }

        public int PlayerToCancel {
            get { return m_PlayerToCancel; }
        }
    }

    public class ProposalRejectMessage : Message {
        private int m_RejectedPlayer;
        private bool m_IsActual;
        private bool m_IsBusy;
        private bool m_YouAreBusy;

        /// <summary>
        /// Reject sends the player id followed by three flags in this constructor's order, and the
        /// stream constructor reads them back the same way.
        /// </summary>
        public ProposalRejectMessage( int a_RejectedPlayer, bool a_IsActual, bool a_IsBusy, bool a_YouAreBusy )
            : base(eMessageType.mtProposalReject) {

            m_RejectedPlayer = a_RejectedPlayer;
            m_IsActual = a_IsActual;
            m_IsBusy = a_IsBusy;
            m_YouAreBusy = a_YouAreBusy;
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);

            a_Stream.WriteInteger(m_RejectedPlayer);
            a_Stream.WriteBoolean(m_IsActual);
            a_Stream.WriteBoolean(m_IsBusy);
            a_Stream.WriteBoolean(m_YouAreBusy);
        }


        public ProposalRejectMessage( ByteStream a_Stream ) 
            : base(eMessageType.mtProposalReject,a_Stream) {
            m_RejectedPlayer = a_Stream.ReadInteger();
            m_IsActual = a_Stream.ReadBoolean();
            m_IsBusy = a_Stream.ReadBoolean();
            m_YouAreBusy = a_Stream.ReadBoolean();
        }

        public int RejectedPlayer { get { return m_RejectedPlayer; } }
        public bool IsActual { get { return m_IsActual; } }
        public bool IsBusy { get { return m_IsBusy; } }
        public bool YouAreBusy { get { return m_YouAreBusy; } }
    }
}
