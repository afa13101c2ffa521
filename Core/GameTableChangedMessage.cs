/*
 * Describes one game table: its id, the players' keys, names and picture ids as lists, and whether
 * the game has started. The sending constructor keeps the caller's lists by reference, so whatever
 * those lists hold when MessageToStream runs is what gets written. Only PlayerPictureIDs can be
 * replaced after construction.
 */
using System;
using System.Collections.Generic;
using General;

namespace MonopolXP
{
    public class GameTableChangedMessage : Message
    {
        private int m_GameId;
        private List<int> m_PlayersPKs;
        private List<int> m_PlayerPictureIDs;
        private List<String> m_PlayersNames;
        private bool m_IsStarted;

        public GameTableChangedMessage(int a_GameId, List<int> a_PlayersPKs, List<String> a_PlayersNames, List<int> a_PlayerPictureIDs, bool a_IsStarted)            
            : base(Message.eMessageType.mtGameTableChanged)
        {
            m_GameId = a_GameId;
            // The parameter order is keys, names, pictures, which matches the stream order even
            // though the assignments here run in a different sequence.
            m_PlayersPKs = a_PlayersPKs;
            m_IsStarted = a_IsStarted;
            m_PlayersNames = a_PlayersNames;
            m_PlayerPictureIDs = a_PlayerPictureIDs;
            
        }

        public GameTableChangedMessage(ByteStream a_Stream) : base(Message.eMessageType.mtGameTableChanged, a_Stream)
        {
            m_GameId = a_Stream.ReadInteger();
            // The lists are read in the order MessageToStream writes them (keys, names, picture
            // ids), followed by the started flag.
            m_PlayersPKs = a_Stream.ReadIntegerList();
            m_PlayersNames = a_Stream.ReadStringList();
            m_PlayerPictureIDs = a_Stream.ReadIntegerList();
            m_IsStarted = a_Stream.ReadBoolean();
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteIntegerList(m_PlayersPKs);
            a_Stream.WriteStringList(m_PlayersNames);
            a_Stream.WriteIntegerList(m_PlayerPictureIDs);
            a_Stream.WriteBoolean(m_IsStarted);
        }


        public int GameId
        {
            get { return m_GameId; }            
        }

        public List<int> PlayersPKs
        {
            get { return m_PlayersPKs; }
        }

        public List<string> PlayersNames
        {
            get { return m_PlayersNames; }           
        }

        public bool IsStarted
        {
            get { return m_IsStarted; }            
        }

        public List<int> PlayerPictureIDs
        {
            get { return m_PlayerPictureIDs; }
            set { m_PlayerPictureIDs = value; }
        }
    }
}
