/*
 * Carries the game table a user picked from the games list, together with whether they join it
 * only to watch. Both values are fixed at construction and exposed read-only.
 */
using System;

namespace MonopolXP.GUI.GamesList
{
    internal class JoinGameEventArgs : EventArgs
    {
        private GameTable.GameTable m_GameTable;
        private bool m_IsWatch;

        internal JoinGameEventArgs(GameTable.GameTable a_GameTable, bool a_IsWatch)
        {
            m_GameTable = a_GameTable;
            m_IsWatch = a_IsWatch;
        }

        internal GameTable.GameTable GameTable
        {
            get
            {
                return m_GameTable;
            }
        }

        /// <summary>
        /// True when the user joins as a spectator rather than as a player.
        /// </summary>
        internal bool IsWatch
        {
            get
            {
                return m_IsWatch;
            }
        }

    }
}
