/*
 * Shows a countdown in the side label of one player at a time. SetTime chooses the player and the
 * starting count, and each timer_Tick lowers the count by one and writes it as "(n)".
 */
using System;
using System.Windows.Forms;

namespace MonopolXP.GUI
{
    class TimingClass : SideLabelClass
    {
        int m_CurrentPlayerId;
        int m_CurrentTime;

        internal TimingClass(GUIModule a_GUIModule)
            :base(a_GUIModule)
        {
            // -1 means no player is being timed.
            m_CurrentPlayerId = -1;
        }

        internal void SetTime(int a_PlayerId, int a_Time)
        {
            // Switching players clears the previous player's countdown; calling again for the same
            // player only resets the count.
            if (a_PlayerId != m_CurrentPlayerId && m_PlayerIdToLabel.ContainsKey(m_CurrentPlayerId))
            {
                m_PlayerIdToLabel[m_CurrentPlayerId].Text = "";
            }
            m_CurrentPlayerId = a_PlayerId;
            m_CurrentTime = a_Time;
        }

        internal void timer_Tick(object sender, EventArgs e)
        {
            // For example, SetTime(p, 3) followed by ticks shows (2), (1) and (0), and later ticks
            // change nothing.
            if (m_CurrentPlayerId != -1 && m_CurrentTime > 0)
            {
                m_CurrentTime--;
                
                if (m_PlayerIdToLabel.ContainsKey(m_CurrentPlayerId))
                {
                    m_PlayerIdToLabel[m_CurrentPlayerId].Text = "(" + m_CurrentTime + ")";
                }
            }
        }
    }
}
