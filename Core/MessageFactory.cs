/*
 * Converts game messages to and from the byte form sent over the network. On send, a message
 * writes its own fields into the stream; a checksum is appended, the shared encode/decode routine
 * is applied, and a length is added. On receive, the encoding is undone and the checksum verified.
 * A one-byte type code after the two-byte header then picks the message constructor that reads the
 * rest. Two message types also need a GameModule, which the factory gets through a delegate keyed
 * by a user id peeked from the stream.
 */
namespace MonopolXP
{
    /// <summary>
    /// Supplies the GameModule for a user id; the factory passes a text naming the message type
    /// that asked, such as "eMessageType.mtPlayersList".
    /// </summary>
    public delegate GameModule GetGameModuleForUserId(int a_UserId, string a_LogMessage);
    public class MessageFactory
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, while the mtPlayersList and
        /// mtGameJoinAnswer cases invoke it directly, so decoding those two types needs an instance
        /// built with the second constructor.
        /// </summary>
        private GetGameModuleForUserId m_GetGameModuleDelegate = null;

        public MessageFactory()
        {
        }

        public MessageFactory(GetGameModuleForUserId a_GetGameModuleDelegate)
        {
            m_GetGameModuleDelegate = a_GetGameModuleDelegate;
        }

        /// <summary>
        /// The steps run in a fixed order that ByteStreamToMessage reverses: the checksum is taken
        /// over the plain message bytes, the bytes are then encoded, and the length is added last,
        /// after encoding.
        /// </summary>
        public void MessageToByteStream(Message a_Message, General.ByteStream a_MessageByteStream)
        {
            a_Message.MessageToStream(a_MessageByteStream);

            a_MessageByteStream.AddCheckSum();

            a_MessageByteStream.EncodeDecodeByteStream();
            
            a_MessageByteStream.AddLength();
        }

		public Message ByteStreamToMessage(General.ByteStream a_MessageStream)
		{
			// The same routine that encoded on send decodes here, and it must run before the
			// checksum or any field is read.
			a_MessageStream.EncodeDecodeByteStream();

			// Check if check sum is ok.
			a_MessageStream.ResetPosition();
			// Writes zero over the first two bytes, so the checksum check sees them as zero
			// whatever value arrived there.
			a_MessageStream.WriteUshort(0);

			// The logger is optional, so a bad checksum is only logged when one has been set.
			if (a_MessageStream.CheckSum() == false)
			{
				if(General.SystemLogger.Logger != null)
				{ 
					General.SystemLogger.Logger.AddLog("! ! ! Invalid Check sum ! ! !", true);
				}

				// A failed checksum returns null, the same result as an unknown type code, so
				// callers cannot tell the two apart from the return value alone.
				return null;
			}

			a_MessageStream.Position = 2; // The first 2 bytes are the header.

			// The type byte at offset 2 is consumed here, so each message constructor continues
			// reading from offset 3.
			switch ((Message.eMessageType)a_MessageStream.ReadByte())
			{
                case Message.eMessageType.mtHelloIAmServer:
                    return new HelloIAmServerMessage(a_MessageStream);

				case Message.eMessageType.mtUpdateMonopolServer:
					return new UpdateMonopolServerMessage(a_MessageStream);

				case Message.eMessageType.mtCreateGameAnswer:
					return new CreateGameAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtGameTableChanged:
					return new GameTableChangedMessage(a_MessageStream);

				case Message.eMessageType.mtCreateGameRequest:
					return new CreateGameRequestMessage(a_MessageStream);

				case Message.eMessageType.mtGamesList:
					return new GamesListMessage(a_MessageStream);

				case Message.eMessageType.mtPort:
					return new PortMessage(a_MessageStream);

				case Message.eMessageType.mtGamePort:
					return new GamePortMessage(a_MessageStream);

				case Message.eMessageType.mtChat:
					return new ChatMessage(a_MessageStream);

				case Message.eMessageType.mtObserverJoined:
					return new ObserverJoinedMessage(a_MessageStream);

				case Message.eMessageType.mtObserverLeft:
					return new ObserverLeftMessage(a_MessageStream);

				case Message.eMessageType.mtHello:
					return new HelloMessage(a_MessageStream);

				case Message.eMessageType.mtKeepAlive:
					return new KeepAliveMessage(a_MessageStream);

				case Message.eMessageType.mtPlayerKick:
					return new PlayerKickMessage(a_MessageStream);

				case Message.eMessageType.mtBankRub:
					return new BankRubMessage(a_MessageStream);

				case Message.eMessageType.mtQuitMessage:
					return new QuitMessage(a_MessageStream);

				case Message.eMessageType.mtUserDisconnect:
					return new UserDisconnectMessage(a_MessageStream);

				case Message.eMessageType.mtPlayersList:

					// GetUserId peeks the ushort at offset 3 without moving the position, so
					// PlayersListMessage still starts reading at offset 3 with the looked-up
					// GameModule alongside.
					return new PlayersListMessage(a_MessageStream, m_GetGameModuleDelegate(GetUserId(a_MessageStream), "eMessageType.mtPlayersList"));

				case Message.eMessageType.mtStartGameRequest:
					return new StartGameRequestMessage(a_MessageStream);

				case Message.eMessageType.mtStartGame:
					return new StartGameMessage(a_MessageStream);

				case Message.eMessageType.mtEndTurn:
					return new EndTurnMessage(a_MessageStream);

				case Message.eMessageType.mtNextTurn:
					return new NextTurnMessage(a_MessageStream);

				case Message.eMessageType.mtDropDiceRequest:
					return new DropDiceRequestMessage(a_MessageStream);

				case Message.eMessageType.mtDropDiceAnswer:
					return new DropDiceAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtBuyProperty:
					return new BuyPropertyMessage(a_MessageStream);

				case Message.eMessageType.mtBuyHouse:
					return new BuyHouseMessage(a_MessageStream);

				case Message.eMessageType.mtSellHouse:
					return new SellHouseMessage(a_MessageStream);

				case Message.eMessageType.mtChangePlayerPicture:
					return new ChangePlayerPictureMessage(a_MessageStream);

				case Message.eMessageType.mtUserConnected:
					return new UserConnectedMessage(a_MessageStream);

				case Message.eMessageType.mtLuckyCardAnswer:
					return new LuckyCardAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtProposalRequest:
					return new ProposalRequestMessage(a_MessageStream);

				case Message.eMessageType.mtProposalReject:
					return new ProposalRejectMessage(a_MessageStream);

				case Message.eMessageType.mtProposalCancel:
					return new ProposalCancelMessage(a_MessageStream);

				case Message.eMessageType.mtProposalAccept:
					return new ProposalAcceptMessage(a_MessageStream);

				case Message.eMessageType.mtDropDiceOutOfJailRequest:
					return new DropDiceOutOfJailRequestMessage(a_MessageStream);

				case Message.eMessageType.mtPayOutOfJail:
					return new PayOutOfJailMessage(a_MessageStream);

				case Message.eMessageType.mtDropDiceOutOfJailAnswer:
					return new DropDiceOutOfJailAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtUseOutOfJailCard:
					return new UseOutOfJailCardMessage(a_MessageStream);

				case Message.eMessageType.mtSellProperty:
					return new SellPropertyMessage(a_MessageStream);

				case Message.eMessageType.mtGameJoinAnswer:

					// Same peek-then-construct pattern as mtPlayersList; the text passed to the
					// delegate names this message type instead.
					return new GameJoinAnswerMessage(a_MessageStream, m_GetGameModuleDelegate(GetUserId(a_MessageStream), "eMessageType.mtGameJoinAnswer"));

				case Message.eMessageType.mtGameOver:
					return new GameOverMessage(a_MessageStream);

				case Message.eMessageType.mtPlayerLost:
					return new PlayerLostMessage(a_MessageStream);	
								
				case Message.eMessageType.mtGameTableDeleted:
					return new GameTableDeletedMessage(a_MessageStream);

				case Message.eMessageType.mtTotalSell:
					return new TotalSellScreenMessage(a_MessageStream);

				case Message.eMessageType.mtTotalSellAnswer:
					return new TotalSellAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtPasswordIncorrect:
					return new PasswordIncorrectMessage(a_MessageStream);

				case Message.eMessageType.mtTooManyConnections:
					return new TooManyConnectionsMessage(a_MessageStream);

				case Message.eMessageType.mtYourDetails:
					return new YourDetailsMessage(a_MessageStream);

				case Message.eMessageType.mtCreateNewUser:
					return new CreateNewUserMessage(a_MessageStream);

				case Message.eMessageType.mtUserCreatedResult:
					return new UserCreatedAnswerMessage(a_MessageStream);

				case Message.eMessageType.mtSyncRequest:
					return new SyncRequestMessage(a_MessageStream);

				case Message.eMessageType.mtBanPlayerMessage:
					return new BanPlayerMessage(a_MessageStream);

				case Message.eMessageType.mtBannedMessage:
					return new YouAreBannedMessage(a_MessageStream);

                case Message.eMessageType.mtCaptchaRequest:
					return new CaptchaRequestMessage(a_MessageStream);

				case Message.eMessageType.mtCaptchaAnswer:
					return new CaptchaAnswerMessage(a_MessageStream);

                case Message.eMessageType.mtJumpToNextTransportStation:
					return new JumpToNextTransportStationMessage(a_MessageStream);

			}

			// Any type code without a case above ends here with null rather than an exception.
			return null;
		}

		/// <summary>
		/// Reads a ushort at the current position and restores the position afterwards, so the id
		/// can only range from 0 to 65535 even though it is returned as an int.
		/// </summary>
		private int GetUserId(General.ByteStream a_MessageStream)
		{
			long l_Position = a_MessageStream.Position;
			int l_UserId = a_MessageStream.ReadUshort();
			// Without this restore the message constructor would start two bytes late and misread
			// every following field.
			a_MessageStream.Position = l_Position;
			return l_UserId;
		}		
	}
}
