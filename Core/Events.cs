/*
 * Defines three EventArgs subclasses, each holding one value that its constructor sets and a
 * public property lets handlers read or replace.
 */
using System;

namespace MonopolXP
{
    public class PlayerIdEventArgs : EventArgs
    {
        private int m_PlayerId;
        public PlayerIdEventArgs(int a_PlayerId)
        {
            m_PlayerId = a_PlayerId;
        }

        public int PlayerId
        {
            get
            {
                return m_PlayerId;
            }
            set
            {
                m_PlayerId = value;
            }
        }
    }

    public class LuckCardEventArgs : EventArgs
    {
        /// <summary>
        /// The card is held by reference exactly as passed, and null is accepted because neither
        /// the constructor nor the setter checks it.
        /// </summary>
        private LuckCard m_LuckCard;
        public LuckCardEventArgs(LuckCard a_LuckCard)
        {
            m_LuckCard = a_LuckCard;
        }

        public LuckCard LuckCard
        {
            get { return m_LuckCard; }
            set { m_LuckCard = value; }
        }
    }

    public class TurnChangedEventArgs :EventArgs
    {
        /// <summary>
        /// Stored as given, with no rule applied here, so what true means is decided by the code
        /// raising and handling the event.
        /// </summary>
        private bool m_PlayerCanOnlyEndTurn;

        public TurnChangedEventArgs(bool a_PlayerCanOnlyEndTurn)
        {
            m_PlayerCanOnlyEndTurn = a_PlayerCanOnlyEndTurn;
        }

        public bool PlayerCanOnlyEndTurn
        {
            get { return m_PlayerCanOnlyEndTurn; }
            set { m_PlayerCanOnlyEndTurn = value; }
        }
    }
}
