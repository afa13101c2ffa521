using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;

namespace MonopolXP.GUI.CardDetails
{
    /// <summary>
    /// The base of the card details controls: the background picture, the card shown and what it needs to show it.
    /// </summary>
    internal class BaseCardDetails : UserControl
    {
        /// <summary>
        /// Protected so the derived details controls can read these fields. The GameBusinessLogic
        /// and WatchOnly properties only write them.
        /// </summary>
        protected PictureBox BackGroundPicture;
        protected PlayersList m_Players;
        protected bool m_WatchOnly;
        protected GameBusinessLogic m_GameBusinessLogic;
        protected XPathNavigator m_CardDetails;

        private GUIModule m_GUIModule;
        private Card m_Card;

        internal BaseCardDetails()
        {
            BackGroundPicture = new PictureBox();
            ((ISupportInitialize)BackGroundPicture).BeginInit();
            SuspendLayout();
            // 
            // BackGroundPicture
            // 
            BackGroundPicture.Location = new Point(0, 0);
            BackGroundPicture.Name = "BackGroundPicture";
            BackGroundPicture.Size = new Size(150, 300);
            BackGroundPicture.SizeMode = PictureBoxSizeMode.StretchImage;
            BackGroundPicture.TabIndex = 0;
            BackGroundPicture.TabStop = false;
            // 
            // BaseCardDetails
            // 
            Controls.Add(BackGroundPicture);
            Name = "BaseCardDetails";
            Size = new Size(150, 300);
            ((ISupportInitialize)BackGroundPicture).EndInit();
            ResumeLayout(false);
        }

        #region Properties

        internal GUIModule GUIModule
        {
            get
            {
                return m_GUIModule;
            }
            set
            {
                m_GUIModule = value;
            }
        }

        internal GameBusinessLogic GameBusinessLogic
        {
            set
            {
                m_GameBusinessLogic = value;
            }
        }

        internal PlayersList Players
        {
            get
            {
                return m_Players;
            }
            set
            {
                m_Players = value;
            }
        }

        /// <summary>
        /// The card shown. Setting a card shows it (SetCard); set GUIModule and Players first.
        /// </summary>
        internal Card Card
        {
            get
            {
                return m_Card;
            }
            set
            {
                // Clearing does not call SetCard, so m_CardDetails keeps the last loaded layout.
                if (value == null)
                {
                    m_Card = null;
                }
                else
                {
                    SetCard(value);
                }
            }
        }

        internal bool WatchOnly
        {
            set
            {
                m_WatchOnly = value;
            }
        }

        #endregion

        #region Hooks the details extend

        /// <summary>
        /// Keeps the card and loads its own layout (m_CardDetails, null if it has none).
        /// </summary>
        internal virtual void SetCard(Card a_Card)
        {
            m_Card = a_Card;
            // a_Card must not be null, because its CardIndex is read here.
            m_CardDetails = MetaData.Instance.GetSpecificCardDetails(a_Card.CardIndex);
        }

        /// <summary>
        /// The own player's turn started: the card is shown again, as what may be done with it changed.
        /// </summary>
        internal virtual void TurnStart()
        {
            ShowCardAgain();
        }

        /// <summary>
        /// Another player's turn started: the card is shown again, as what may be done with it changed.
        /// </summary>
        internal virtual void TurnEnd()
        {
            ShowCardAgain();
        }

        internal virtual void PropertySold(int a_PropertyId)
        {
            ShowCardAgainIfShown(a_PropertyId);
        }

        internal virtual void PropertyBought(int a_PropertyId)
        {
            ShowCardAgainIfShown(a_PropertyId);
        }

        internal virtual void HouseBought(int a_PropertyId)
        {
            ShowCardAgainIfShown(a_PropertyId);
        }

        internal virtual void HouseSold(int a_PropertyId)
        {
            ShowCardAgainIfShown(a_PropertyId);
        }

        #endregion

        private void ShowCardAgainIfShown(int a_PropertyId)
        {
            // The property id is compared with CardIndex, so both must use the same numbering.
            // Events about other cards leave this control as it is.
            if (m_Card != null && m_Card.CardIndex == a_PropertyId)
            {
                ShowCardAgain();
            }
        }

        private void ShowCardAgain()
        {
            // With no card, turn and property events do nothing.
            if (m_Card != null)
            {
                // Re-running SetCard with the same card lets a derived SetCard recompute what it
                // shows from the current game state.
                SetCard(m_Card);
            }
        }
    }
}
