using System.Windows.Forms;

namespace MonopolXP.GUI
{
    /// <summary>
    /// A button that clicks itself when its count down reaches zero (see GUIModule.AddTimer).
    /// </summary>
    internal class TimerObject
    {
        private IButtonControl m_Button;
        private string m_OriginalText;
        private int m_Seconds;

        /// <summary>
        /// Built by GUIModule.AddTimer for a button to click itself once its count down runs out.
        /// </summary>
        internal TimerObject(IButtonControl a_Button, string a_OriginalText, int a_Seconds)
        {
            m_Button = a_Button;
            // The button's text without the count down. TotalSellScreen passes its translated Sell
            // caption.
            m_OriginalText = a_OriginalText;
            m_Seconds = a_Seconds;
        }

        internal IButtonControl Button
        {
            get
            {
                return m_Button;
            }
        }

        internal string OriginalText
        {
            get
            {
                return m_OriginalText;
            }
        }

        /// <summary>
        /// Seconds left. TotalSellScreen takes zero or less to mean the time ran out.
        /// </summary>
        internal int Seconds
        {
            get
            {
                return m_Seconds;
            }
            set
            {
                m_Seconds = value;
            }
        }
    }
}
