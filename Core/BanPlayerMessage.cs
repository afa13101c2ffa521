/*
 * Carries a request to ban one player, holding the game, inspector and target keys, a reason, an
 * hours and a points count, a kick flag and a host name, and moves them to and from a ByteStream.
 * One constructor builds the message from values for sending. The other rebuilds it from a stream,
 * reading the fields in exactly the order MessageToStream writes them after the base part.
 */
using System;
using General;

namespace MonopolXP {
    public class BanPlayerMessage : Message {
        private int m_InspectorPK;
        private int m_PlayerPKToBan;
        private int m_GameId;
        private bool m_KickFromGame;
        private string m_HostName;
        private string m_Reason;
        /// <summary>
        /// Both counts are 16-bit unsigned, so each can hold only 0 to 65535.
        /// </summary>
        private UInt16 m_Hours;
        private UInt16 m_Points;

        public BanPlayerMessage( int a_GameId, int a_InspectorPK, int a_PlayerPKToBan, string a_Reason, UInt16 a_Hours, UInt16 a_Points, bool a_KickFromGame, string a_HostName )
            : base(eMessageType.mtBanPlayerMessage) {
            m_GameId = a_GameId;
            m_InspectorPK = a_InspectorPK;
            m_PlayerPKToBan = a_PlayerPKToBan;
            m_Reason = a_Reason;
            m_Hours = a_Hours;
            m_Points = a_Points;
            m_KickFromGame = a_KickFromGame;
            m_HostName = a_HostName;
        }

        /// <summary>
        /// Fields come off the stream in wire order (game, inspector, target, reason, hours,
        /// points, kick flag, host), which differs from declaration order. Reordering any read here
        /// without changing the matching write misaligns every later field.
        /// </summary>
        public BanPlayerMessage( ByteStream a_Stream )
            : base(eMessageType.mtBanPlayerMessage, a_Stream) {
            m_GameId = a_Stream.ReadInteger();
            m_InspectorPK = a_Stream.ReadInteger();
            m_PlayerPKToBan = a_Stream.ReadInteger();
            m_Reason = a_Stream.ReadString();
            m_Hours = a_Stream.ReadUshort();
            m_Points = a_Stream.ReadUshort();
            m_KickFromGame = a_Stream.ReadBoolean();
            m_HostName = a_Stream.ReadString();
        }

        public override void MessageToStream( ByteStream a_Stream ) {
            base.MessageToStream(a_Stream);
            a_Stream.WriteInteger(m_GameId);
            a_Stream.WriteInteger(m_InspectorPK);
            a_Stream.WriteInteger(m_PlayerPKToBan);
            a_Stream.WriteString(m_Reason);
            a_Stream.WriteUshort(m_Hours);
            a_Stream.WriteUshort(m_Points);
            a_Stream.WriteBoolean(m_KickFromGame);
            a_Stream.WriteString(m_HostName);
        }

        /// <summary>
        /// KickFromGame and HostName have no setters, so they stay fixed once the message is built
        /// or read; the other fields can still be changed before the message is written.
        /// </summary>
        public bool KickFromGame { get { return m_KickFromGame; } }

        public int GameId { get { return m_GameId; } set { m_GameId = value; } }

        public int PlayerPKToBan { get { return m_PlayerPKToBan; } set { m_PlayerPKToBan = value; } }

        public int InspectorPK { get { return m_InspectorPK; } set { m_InspectorPK = value; } }

        public string Reason { get { return m_Reason; } set { m_Reason = value; } }

        public UInt16 Points { get { return m_Points; } set { m_Points = value; } }

        public UInt16 Hours { get { return m_Hours; } set { m_Hours = value; } }

        public string HostName { get { return m_HostName; } }
    }
}
