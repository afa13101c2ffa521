/*
 * Base of every message: it holds a message type and a sender user id and writes them as the
 * header that each subclass's MessageToStream extends. Outgoing messages take their user id from
 * the static m_OwnPlayerID, while received ones read it from the stream. The type is never read
 * here, so the caller must already have read the type byte to pick the subclass constructor.
 */
using General;
using GameTable;

namespace MonopolXP
{
    public class Message
    {
        /// <summary>
        /// Its value is copied into each message at construction, so a change affects only messages
        /// created afterwards; it starts at 0.
        /// </summary>
        public static int m_OwnPlayerID = 0;

        private Message.eMessageType m_MessageType;
        private int m_UserID;

        /// <summary>
        /// The wire value of each type is its position, from mtGamePort = 0 to
        /// mtJumpToNextTransportStation = 57. Inserting or reordering members changes the byte
        /// every peer sends and expects.
        /// </summary>
        public enum eMessageType : int
        { 
            mtGamePort,
            mtPort, 
            mtHello,
            mtUserConnected,
            mtGameTableChanged,            
            mtKeepAlive,
            mtUserDisconnect,
            mtChat,
            mtPlayersList,
            mtStartGameRequest,
            mtStartGame,
            mtEndTurn, 
            mtNextTurn,
            mtDropDiceRequest,
            mtPlayerKick,
            mtDropDiceAnswer,
            mtBuyProperty,
            mtBuyHouse,
            mtSellHouse,
            mtSellProperty,
            mtChangePlayerPicture,
            mtChangePlayerColor,
            mtChangePlayerDetailsRequest,
            mtLuckyCardAnswer,
            mtProposalRequest,
            mtProposalReject,
            mtProposalCancel,
            mtProposalAccept,
            mtUseOutOfJailCard,
            mtDropDiceOutOfJailRequest,
            mtPayOutOfJail,
            mtDropDiceOutOfJailAnswer,
            mtGameJoinAnswer,
            mtGamesList,        
            mtCreateGameRequest,
            mtCreateGameAnswer,
            mtHelloIAmServer,
            mtGameOver,
            mtPlayerLost,
            mtGameTableDeleted,
            mtTotalSell,
            mtTotalSellAnswer,
            mtUpdateMonopolServer,
            mtPasswordIncorrect,
            mtTooManyConnections,
            mtYourDetails,
            mtCreateNewUser,
            mtUserCreatedResult,
            mtBankRub,
            mtSyncRequest,
            mtObserverJoined,
            mtObserverLeft,
            mtQuitMessage,
            mtBanPlayerMessage,
            mtBannedMessage,
            mtCaptchaRequest,
            mtCaptchaAnswer,
            mtJumpToNextTransportStation
           
        }


        public Message(eMessageType a_MessageType)
        {
            m_MessageType = a_MessageType;
            m_UserID = m_OwnPlayerID;
        }


        public Message(eMessageType a_MessageType, ByteStream a_Stream)
        {
            m_MessageType = a_MessageType;
            m_UserID = a_Stream.ReadUshort();
        }


        public virtual void MessageToStream(ByteStream a_Stream)
        {
            a_Stream.WriteByte((byte)m_MessageType);
            // The id is cast to ushort, so only its low 16 bits are sent: 70000 goes out as 4464,
            // and -1 as 65535.
            a_Stream.WriteUshort((ushort)m_UserID);
        }

        public Message.eMessageType MessageType
        {
            get { return m_MessageType; }
        }


        public int UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        
    }
}
