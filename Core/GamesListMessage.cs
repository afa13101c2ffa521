/*
 * Sends a set of game tables, handing their encoding to GameTables.ToBuffer and FromBuffer with
 * the flag argument set to false.
 */
using General;
using GameTable;

namespace MonopolXP
{
    public class GamesListMessage : Message
    {
        private GameTables m_GameTables;
        /// <summary>
        /// This is the count passed to ToBuffer when serializing. The reading constructor leaves it
        /// at 0, so writing a received instance again passes 0.
        /// </summary>
        private int m_SendGamesCount;

        public GamesListMessage(GameTables a_GameTables, int a_SendGamesCount)
            : base(Message.eMessageType.mtGamesList)
        {
            m_GameTables = a_GameTables;
            m_SendGamesCount = a_SendGamesCount;
        }

        public GamesListMessage(ByteStream a_Stream) : base(Message.eMessageType.mtGamesList, a_Stream)
        {
            m_GameTables = new GameTables();          
            m_GameTables.FromBuffer(a_Stream, false);            
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
         
            m_GameTables.ToBuffer(a_Stream, false,m_SendGamesCount);
        }
       

        public GameTables GameTables
        {
            get { return m_GameTables; }
            set { m_GameTables = value; }
        }
    }
}
