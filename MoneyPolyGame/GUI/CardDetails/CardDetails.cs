/*
 * A user control that stacks three card-detail panels, one per card kind, and shows only the one
 * matching the selected card. Construction builds the panels, and InitCardDetails must then run to
 * store the GUI module and players, optionally subscribe to turn, property and house events, and
 * map each card type to its panel. Each panel receives the shared module, game logic, players and
 * the first card of its type. The event handlers forward only to the panel currently shown, and
 * SetRelatedCard switches that panel by the card's runtime type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    internal class CardDetails : UserControl
    {
        private HostPlaceCardDetails hostPlaceCardDetails;
        private TransportStationCardDetails transportStationCardDetails;
        private PublicCompanyCardDetails publicCompanyCardDetails;
        private PlayersList m_Players;
        private GUIModule m_GUIModule;
        /// <summary>
        /// The panel that receives every forwarded event; it starts as the host place panel until
        /// SetRelatedCard picks another.
        /// </summary>
        private BaseCardDetails m_CurrentCardDetails;
        /// <summary>
        /// Keyed by exact runtime type, so a card whose type is a subclass of a key finds no panel.
        /// </summary>
        private Dictionary<Type, BaseCardDetails> m_CardDetails;
        private Container components = null;

        /// <summary>
        /// Leaves the panels without module, logic, players or card until InitCardDetails is
        /// called.
        /// </summary>
        internal CardDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes in the normal, non-watch-only mode, so game events are subscribed.
        /// </summary>
        internal CardDetails(GUIModule a_GUIModule,GameBusinessLogic a_GameBusinessLogic)
        {
            InitializeComponent();

            InitCardDetails(a_GUIModule,a_GameBusinessLogic, false);
        }

        internal void InitCardDetails(GUIModule a_GUIModule,GameBusinessLogic a_GameBusinessLogic, bool a_WatchOnly)
        {
            m_GUIModule = a_GUIModule;
            m_Players = a_GUIModule.GetPlayersList();

            // In watch-only mode no handlers are attached, so the panels get no turn, property or
            // house updates from the module.
            if (!a_WatchOnly)
            {
                m_GUIModule.OnTurnEnd +=new EventHandler(GUIModule_OnTurnEnd);
                m_GUIModule.OnTurnStart +=new EventHandler(GUIModule_OnTurnStart);

                m_GUIModule.OnPropertyBought += new EventHandler<PropertyEventArgs>(GUIModule_OnPropertyBought);
                m_GUIModule.OnPropertySold += new EventHandler<PropertyEventArgs>(GUIModule_OnPropertySold);

                m_GUIModule.OnHouseBought += new EventHandler<PropertyEventArgs>(GUIModule_OnHouseBought);
                m_GUIModule.OnHouseSold += new EventHandler<PropertyEventArgs>(GUIModule_OnHouseSold);
            }

            // Set before any card is selected, so events arriving early go to the host place
            // panel.
            m_CurrentCardDetails = hostPlaceCardDetails;

            InitCardDetailsList(a_GameBusinessLogic);

        }

        /// <summary>
        /// This and the next three handlers forward only to the visible panel; hidden panels do not
        /// see these changes.
        /// </summary>
        private void GUIModule_OnHouseSold(object sender, PropertyEventArgs e)
        {
            m_CurrentCardDetails.HouseSold(e.PropertyId);
        }

        private void GUIModule_OnHouseBought(object sender, PropertyEventArgs e)
        {
            m_CurrentCardDetails.HouseBought(e.PropertyId);
        }

        private void GUIModule_OnPropertySold(object sender, PropertyEventArgs e)
        {
            m_CurrentCardDetails.PropertySold(e.PropertyId);
        }

        private void GUIModule_OnPropertyBought(object sender, PropertyEventArgs e)
        {
            m_CurrentCardDetails.PropertyBought(e.PropertyId);
        }

        private void InitCardDetailsList(GameBusinessLogic a_GameBusinessLogic)
        {
            m_CardDetails = new Dictionary<Type, BaseCardDetails>();
            m_CardDetails.Add(typeof(HostPlace), hostPlaceCardDetails);
            m_CardDetails.Add(typeof(TransportStation), transportStationCardDetails);
            m_CardDetails.Add(typeof(PublicCompany), publicCompanyCardDetails);

            foreach (KeyValuePair<Type, BaseCardDetails> pair in m_CardDetails)
            {
                pair.Value.GUIModule = m_GUIModule;
                pair.Value.GameBusinessLogic = a_GameBusinessLogic;
                pair.Value.Players = m_Players;
                // Card stays null when the module holds no card of that exact type.
                pair.Value.Card = GetFirstCardByType(pair.Key);
            }
        }

        /// <summary>
        /// Returns the first card of the given type
        /// </summary>
        private Card GetFirstCardByType(Type a_CardType)
        {
            List<Card> cards = m_GUIModule.GetCards();
            foreach (Card card in cards)
            {
                // Compares exact types, so cards of derived types are skipped.
                if (card.GetType() == a_CardType) { return card; }
            }
            return null;
        }

        private void GUIModule_OnTurnStart(object sender, EventArgs e)
        {
            m_CurrentCardDetails.TurnStart();
        }

        private void GUIModule_OnTurnEnd(object sender, EventArgs e)
        {
            m_CurrentCardDetails.TurnEnd();
        }

        internal void SetRelatedCard(Card a_Card)
        {
            this.Visible = true;
            //Remove old details:
            BaseCardDetails lastDetailsControl = m_CurrentCardDetails;

            Type newCardType = a_Card.GetType();
            // For an unmapped card type the control is still made visible, but the shown panel and
            // its card stay unchanged.
            if (m_CardDetails.ContainsKey(newCardType))
            {
                m_CurrentCardDetails = m_CardDetails[newCardType];
                foreach (BaseCardDetails cardDetails in m_CardDetails.Values)
                {
                    // Exactly one panel stays visible, since all three fill the same area.
                    cardDetails.Visible = cardDetails == m_CurrentCardDetails;
                }
                

                //Set the new details:
                if ((m_CurrentCardDetails.Card.CardIndex !=  a_Card.CardIndex) || (m_CurrentCardDetails != lastDetailsControl)) //not the same card
                {
                    // Runs when the card index differs or the panel changed; selecting the same
                    // card again on the same panel skips the reload.
                    m_CurrentCardDetails.SetCard(a_Card);
                    TransparentLabel.RefreshControl(m_CurrentCardDetails);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies to all three panels, independent of the flag passed to InitCardDetails.
        /// </summary>
        internal void SetWatchOnly()
        {
            hostPlaceCardDetails.WatchOnly = true;
            transportStationCardDetails.WatchOnly = true;
            publicCompanyCardDetails.WatchOnly = true;
        }

        /// <summary>
        /// All three panels are docked to fill the same 154 by 283 area, so only their Visible
        /// flags decide which one is seen.
        /// </summary>
        private void InitializeComponent()
        {
            this.publicCompanyCardDetails = new PublicCompanyCardDetails();
            this.transportStationCardDetails = new TransportStationCardDetails();
            this.hostPlaceCardDetails = new HostPlaceCardDetails();
            this.SuspendLayout();
            // 
            // publicCompanyCardDetails
            // 
            this.publicCompanyCardDetails.Card = null;
            this.publicCompanyCardDetails.Dock = DockStyle.Fill;
            this.publicCompanyCardDetails.GameBusinessLogic = null;
            this.publicCompanyCardDetails.GUIModule = null;
            this.publicCompanyCardDetails.Location = new Point(0, 0);
            this.publicCompanyCardDetails.Name = "publicCompanyCardDetails";
            this.publicCompanyCardDetails.Players = null;
            this.publicCompanyCardDetails.Size = new Size(154, 283);
            this.publicCompanyCardDetails.TabIndex = 23;
            this.publicCompanyCardDetails.WatchOnly = false;
            // 
            // transportStationCardDetails
            // 
            this.transportStationCardDetails.Card = null;
            this.transportStationCardDetails.Dock = DockStyle.Fill;
            this.transportStationCardDetails.GameBusinessLogic = null;
            this.transportStationCardDetails.GUIModule = null;
            this.transportStationCardDetails.Location = new Point(0, 0);
            this.transportStationCardDetails.Name = "transportStationCardDetails";
            this.transportStationCardDetails.Players = null;
            this.transportStationCardDetails.Size = new Size(154, 283);
            this.transportStationCardDetails.TabIndex = 22;
            this.transportStationCardDetails.WatchOnly = false;
            // 
            // hostPlaceCardDetails
            // 
            this.hostPlaceCardDetails.Card = null;
            this.hostPlaceCardDetails.Dock = DockStyle.Fill;
            this.hostPlaceCardDetails.GameBusinessLogic = null;
            this.hostPlaceCardDetails.GUIModule = null;
            this.hostPlaceCardDetails.Location = new Point(0, 0);
            this.hostPlaceCardDetails.Name = "hostPlaceCardDetails";
            this.hostPlaceCardDetails.Players = null;
            this.hostPlaceCardDetails.Size = new Size(154, 283);
            this.hostPlaceCardDetails.TabIndex = 21;
            this.hostPlaceCardDetails.WatchOnly = false;
            // 
            // CardDetails
            // 
            this.Controls.Add(this.publicCompanyCardDetails);
            this.Controls.Add(this.transportStationCardDetails);
            this.Controls.Add(this.hostPlaceCardDetails);
            this.Name = "CardDetails";
            this.Size = new Size(154, 283);
            this.ResumeLayout(false);
        }
    }
}
