/*
 * Carries a MaxGames integer and a set of game tables: after the Message header it writes
 * MaxGames, then the tables through GameTables with the flag set to true.
 */
using General;
using GameTable;

namespace MonopolXP
{
    public class HelloIAmServerMessage : Message
    {
        private int m_MaxGames;
        private GameTables m_GameTables;

        public HelloIAmServerMessage(int a_MaxGames, GameTables a_GameTables)
            : base(Message.eMessageType.mtHelloIAmServer)
        {
            m_MaxGames = a_MaxGames;
            m_GameTables = a_GameTables;
        }

        public HelloIAmServerMessage(ByteStream a_Stream) : base(Message.eMessageType.mtHelloIAmServer, a_Stream)
        {
            m_MaxGames = a_Stream.ReadInteger();
            m_GameTables = new GameTables();            
            m_GameTables.FromBuffer(a_Stream, true);
        }

        public override void MessageToStream(ByteStream a_Stream)
        {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_MaxGames);            
            // int.MaxValue is passed as the count here, while GamesListMessage passes its own
            // count and a false flag.
            m_GameTables.ToBuffer(a_Stream, true, int.MaxValue);            

        }
       

        public GameTables GameTables
        {
            // There is no setter; the instance passed in or built while reading is the one
            // serialized.
            get { return m_GameTables; }
        }

        public int MaxGames
        {
            get { return m_MaxGames; }
            set { m_MaxGames = value; }
        }
    }
}
