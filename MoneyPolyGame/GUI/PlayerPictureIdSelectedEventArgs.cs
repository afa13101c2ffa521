/*
 * Carries one player picture id with an event; the constructor sets it and the class only reads it
 * back afterwards.
 */
using System;

namespace MonopolXP.GUI
{
    internal class PlayerPictureIdSelectedEventArgs : EventArgs
    {
        private int m_PlayerPictureId;

        internal PlayerPictureIdSelectedEventArgs(int a_PictureId)
        {
            m_PlayerPictureId = a_PictureId;
        }

        internal int PlayerPictureId
        {
            get
            {
                return m_PlayerPictureId;
            }
        }
    }
}
