/*
 * Event argument classes for chat and player events: one carries message text, an everybody flag
 * and a user ID, the other a single player ID. Both keep constructor values in fields exposed
 * through settable properties, so handlers can change them after construction.
 */
using System;

namespace MonopolXP
{
    internal class ChatMessageEventArgs : EventArgs
    {
        string m_Text;
        bool m_IsForEveryBody;
        int m_UserID;

        internal ChatMessageEventArgs(string a_Text, bool a_IsForEveryBody, int a_UserID)
        {
            m_Text = a_Text;
            m_IsForEveryBody = a_IsForEveryBody;
            m_UserID = a_UserID;
        }
        
        internal int UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }
        
        internal bool IsForEveryBody
        {
            get { return m_IsForEveryBody; }
            set { m_IsForEveryBody = value; }
        }
        
        internal string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }    

    internal class AddRemoveUserEventArgs : EventArgs
    {
        /// <summary>
        /// Holds no flag telling an addition from a removal.
        /// </summary>
        int m_PlayerID;
       
        internal AddRemoveUserEventArgs(int a_PlayerID)
        {
            m_PlayerID = a_PlayerID;
        }

        internal int PlayerID
        {
            get { return m_PlayerID; }
            set { m_PlayerID = value; }
        }
                
    }
}
