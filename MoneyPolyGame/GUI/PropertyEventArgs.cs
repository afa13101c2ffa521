/*
 * Carries one property id with an event; the constructor sets it and it is only read afterwards.
 */
using System;

namespace MonopolXP.GUI
{
    internal class PropertyEventArgs : EventArgs
    {
        private int m_PropertyId;

        internal PropertyEventArgs(int a_PropertyId)
        {
            m_PropertyId = a_PropertyId;
        }

        internal int PropertyId
        {
            get
            {
                return m_PropertyId;
            }
        }
    }
}
