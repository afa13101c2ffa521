/*
 * Shows the detail card for a host place, a property that can carry houses and a hotel. SetCard
 * fills the price, rent and cost labels from the card, bolds the rent that currently applies, and
 * shows the buy and sell buttons only to the local player who owns it. Every other method casts
 * Card to HostPlace, so SetCard must run first. Game events (turn start and end, property and
 * house bought or sold) then re-derive button visibility, images and enabled state. TurnStart
 * subscribes to the local player's money changes and TurnEnd removes that subscription, so
 * affordability is rechecked whenever money moves during the player's own turn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    partial class HostPlaceCardDetails : PropertyCardDetails
    {
        #region Private Members

        /// <summary>
        /// Value labels for the rent at one to four houses and with a hotel, plus the house and
        /// hotel build costs. SetCard fills them, and BoldCurrentPayment restyles the rent labels.
        /// </summary>
        private TransparentLabel OneHouseRent;
        private TransparentLabel HotelCost;
        private TransparentLabel HouseCost;
        private TransparentLabel HotelRent;
        private TransparentLabel FourHousesRent;
        private TransparentLabel ThreeHousesRent;
        private TransparentLabel TwoHousesRent;
        
        /// <summary>
        /// Given the card's color as background in SetCard, together with PropertyNameLabel.
        /// </summary>
        private TransparentLabel StreetNameLabel;
        /// <summary>
        /// BuyButton and SellButton are the only build and sell controls the user clicks.
        /// ChangeSellBuyButtonsTexts swaps their images to match the current house count.
        /// </summary>
        private StateButton BuyButton;
        private StateButton SellButton;
        /// <summary>
        /// These four buttons stay hidden and serve as image holders: their MouseOverImage and
        /// RegularImage are copied onto SellButton or BuyButton.
        /// </summary>
        private StateButton SellHotelButton;
        private StateButton SellHouseButton;
        private StateButton BuyHouseButton;
        private StateButton BuyHotelButton;
        /// <summary>
        /// Translated once in the constructor. m_PriceText and m_NotEnoughMoneyText build the
        /// BuyButton tooltips in SetBuySellButtonsEnableState.
        /// </summary>
        private string m_PriceText;
        private string m_NotEnoughMoneyText;
        private string m_SellHotelText;
        private string m_SellHouseText;
        private string m_BuyHotelText;
        private string m_BuyHouseText;

        #endregion

        #region C'tor

        internal HostPlaceCardDetails()
            : base()
        {
            // Creates the labels and buttons, so it must run before anything below touches them.
            InitializeComponent();

            m_PriceText = Translator.Translate("@Price");
            m_NotEnoughMoneyText = Translator.Translate("@NotEnoughtMoney");
            m_SellHotelText = Translator.Translate("@SellHotel");
            m_SellHouseText = Translator.Translate("@SellHouse");
            m_BuyHotelText = Translator.Translate("@BuyHotel");
            m_BuyHouseText = Translator.Translate("@BuyHouse");
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the card to work with.
        /// </summary>
        internal override void SetCard(Card a_Card)
        {
            base.SetCard(a_Card);

            // The generic host-place layout is applied first and the card-specific node, when
            // present, second, so the card's own positions override the shared ones.
            GUIUtilities.ArrangeComponents(MetaData.Instance.GetHostPlaceDetailsNode(), this);
            if (m_CardDetails != null)
            {
                GUIUtilities.ArrangeComponents(m_CardDetails, this);
            }

            // Throws InvalidCastException for any other card type, so this class must only receive
            // host places.
            HostPlace hostPlace = (HostPlace)a_Card;
            Price.Text = GetText(hostPlace.Price);
            PropertyNameLabel.Text = MetaData.Instance.GetCity(hostPlace.Classification);
            StreetNameLabel.Text = MetaData.Instance.GetStreet(hostPlace.HostPlaceIndex);
            // The argument to GetRent is the building level: 0 for a bare street, 1 to 4 for
            // houses, 5 for a hotel. The labels follow the same order that BoldCurrentPayment
            // uses.
            Rent.Text = GetText(hostPlace.GetRent(0));
            OneHouseRent.Text = GetText(hostPlace.GetRent(1));
            TwoHousesRent.Text = GetText(hostPlace.GetRent(2));
            ThreeHousesRent.Text = GetText(hostPlace.GetRent(3));
            FourHousesRent.Text = GetText(hostPlace.GetRent(4));
            HotelRent.Text = GetText(hostPlace.GetRent(5));
            HouseCost.Text = GetText(hostPlace.HouseCost);
            HotelCost.Text = GetText(hostPlace.HotelCost);

            BoldCurrentPayment();

            PropertyNameLabel.BackColor = hostPlace.Color;
            StreetNameLabel.BackColor = hostPlace.Color;

            // Building controls appear only when the local player owns this card. A null own
            // player, for example a spectator, falls through to the else branch.
            Player player = m_Players.GetOwnPlayer();
            if (player != null && hostPlace.OwnerID == player.PlayerID)
            {
                ChangeSellBuyButtonsTexts();
                // Building on this card requires owning every card of its classification.
                bool userOwnAllCity = GUIModule.UserOwnAllCity(hostPlace.Classification, Players.GetOwnPlayerID());
                
                // For example, an owner of the whole city with 3 houses who is not in watch-only
                // mode sees Buy, because 3 is not 5. Sell is also shown because the count is not
                // 0, which hides SellPropertyButton. With 0 houses, SellPropertyButton shows
                // instead of Sell, so the two are never visible at the same time.
                BuyButton.Visible= !m_WatchOnly && userOwnAllCity && hostPlace.NumberOfHouses != 5;
                SellButton.Visible = !m_WatchOnly && hostPlace.NumberOfHouses != 0;
                SellPropertyButton.Visible = !m_WatchOnly && !SellButton.Visible;

                SetBuySellButtonsEnableState(GUIModule.IsYourTurn());
            }
            else
            {
                // Non-owners lose both building buttons. SellPropertyButton is left as the base
                // class set it.
                SellButton.Visible = false;
                BuyButton.Visible = false;
            }
        }

        #region Game Commands from GameGui

        internal override void TurnStart()
        {
            base.TurnStart();
            SetBuySellButtonsEnableState(true);
            Player ownPlayer = m_Players.GetOwnPlayer();
            if (ownPlayer != null)
            {
                // TurnEnd removes this same handler. Start and end must stay paired, or the
                // handler runs once per extra subscription on every money change.
                ownPlayer.OnMoneyChanged += HostPlaceCardDetails_OnMoneyChanged;
            }
        }

        internal override void TurnEnd()
        {
            base.TurnEnd();
            SetBuySellButtonsEnableState(false);

            Player ownPlayer = m_Players.GetOwnPlayer();
            if (ownPlayer != null)
            {
                ownPlayer.OnMoneyChanged -= HostPlaceCardDetails_OnMoneyChanged;
            }
        }

        /// <summary>
        /// Sell always gives back half the cost of the top building level: HotelCost at 5,
        /// otherwise HouseCost. Integer division rounds down, so a HouseCost of 75 shows 37.
        /// </summary>
        private void SetBuySellButtonsEnableState(bool a_IsYourTurn)
        {
            HostPlace hostPlace = (HostPlace)Card;

            SellButton.Enabled = a_IsYourTurn;
            if (SellButton.Enabled)
            {
                int houseCost;
                if (hostPlace.NumberOfHouses == 5)
                {
                    houseCost = hostPlace.HotelCost;
                }
                else
                {
                    houseCost = hostPlace.HouseCost;
                }

                PropertyCardToolTip.SetToolTip
                    (SellButton, 
                    string.Format("{0}{1} {2}", m_SoldForText, houseCost / 2, m_MoneyTypeText));
            }
            else
            {
                PropertyCardToolTip.SetToolTip(SellButton, m_NotYourTurnText);
            }

            // Buy is enabled only on the player's turn and when their money covers
            // GetNextHouseCost. For example, 200 money and a next cost of 150 enables it, while
            // 100 disables it.
            BuyButton.Enabled = 
                a_IsYourTurn &&
                m_Players.GetOwnPlayer().Money >= hostPlace.GetNextHouseCost();

            if (BuyButton.Enabled)
            {
                PropertyCardToolTip.SetToolTip
                    (BuyButton,
                    string.Format("{0}: {1} {2}", m_PriceText, hostPlace.GetNextHouseCost(), m_MoneyTypeText));
            }
            else
            {
                // On the player's own turn a disabled Buy can only mean missing money, so the
                // tooltip shows the required amount. Off turn, it shows the not-your-turn text
                // instead.
                if (a_IsYourTurn)
                {
                    PropertyCardToolTip.SetToolTip
                        (BuyButton,
                        string.Format("{0} ){1} {2}(",m_NotEnoughMoneyText, hostPlace.GetNextHouseCost(), m_MoneyTypeText));
                }
                else
                {
                    PropertyCardToolTip.SetToolTip(BuyButton, m_NotYourTurnText);
                }
            }
        }

        /// <summary>
        /// While the owner still has houses anywhere in this classification, selling the property
        /// is blocked and the tooltip names the city. In every other case the base rules decide.
        /// </summary>
        protected override void ChangeSellPropertyButtonEnableState(bool a_IsYourTurn)
        {
            HostPlace hostPlace = (HostPlace)Card;
            bool playerHasHouses = GUIModule.PlayerHasHousesOnClassification(hostPlace.Classification, hostPlace.OwnerID);
            
            if (a_IsYourTurn && playerHasHouses)
            {
                SellPropertyButton.Enabled = false;

                string classification = MetaData.Instance.GetCity(hostPlace.Classification);
                PropertyCardToolTip.SetToolTip(SellPropertyButton, string.Format(Translator.Translate("@You have to sell all houses in {0}"), classification));
            }
            else
            {
                base.ChangeSellPropertyButtonEnableState(a_IsYourTurn);
            }
        }

        internal override void PropertySold(int a_PropertyId)
        {
            base.PropertySold(a_PropertyId);
            // The `as` cast yields null when the sold index is not a host place, which skips the
            // classification check below.
            HostPlace soldCard = GUIModule.GetCards()[a_PropertyId] as HostPlace;
                        
            if (a_PropertyId == Card.CardIndex)
            {                
                SellButton.Visible = false;
                BuyButton.Visible = false;
                BoldCurrentPayment();
                SetOwnerText(soldCard);
            }

            // Selling any card of this city ends full ownership, so building stops on every card
            // of that city.
            if (soldCard != null)
            {
                if (soldCard.Classification == ((HostPlace)Card).Classification)
                {
                    BuyButton.Visible = false;
                    SellButton.Visible = false;
                }
            }
        }

        internal override void PropertyBought(int a_PropertyId)
        {
            int ownPlayerID = Players.GetOwnPlayerID();
            if (a_PropertyId == Card.CardIndex)
            {
                PropertyCard propertyCard = (PropertyCard)Card;
                if (propertyCard.OwnerID == ownPlayerID)
                {
                    SellPropertyButton.Visible = ((HostPlace)Card).NumberOfHouses == 0;
                }

                // The bare rent is shown again with its " = " prefix once the card is owned.
                Rent.Text = " = " + ((HostPlace)Card).GetRent(0).ToString();

                if (propertyCard.OwnerID == Players.GetOwnPlayerID())
                {
                    SellPropertyButton.Visible = true;
                }

                SetOwnerText(propertyCard);
                BoldCurrentPayment();
            }

            // Every bought host place refreshes the button images, not only this card.
            HostPlace boughtCard = GUIModule.GetCards()[a_PropertyId] as HostPlace;

            if (boughtCard != null)
            {
                ChangeSellBuyButtonsTexts();
                // Building opens only when the purchase is in this card's city, completes the
                // local player's ownership of it, and this card belongs to that player. Sell then
                // shows exactly when SellPropertyButton does not.
                if (boughtCard.Classification == ((HostPlace)Card).Classification &&
                    GUIModule.UserOwnAllCity(boughtCard.Classification, ownPlayerID) &&
                    ((PropertyCard)Card).OwnerID == ownPlayerID)
                {
                    BuyButton.Visible = ((HostPlace)Card).NumberOfHouses != 5;
                    SellButton.Visible = !SellPropertyButton.Visible;
                }
            }
        }

        internal override void HouseBought(int a_PropertyId)
        {
            base.HouseBought(a_PropertyId);
            if (a_PropertyId == Card.CardIndex)
            {
                // A card carrying a house cannot be sold as a property.
                SellPropertyButton.Visible = false;
                
                if (((HostPlace)Card).OwnerID == Players.GetOwnPlayerID())
                {
                    // Reaching 5, the hotel level, hides Buy because nothing more can be built.
                    BuyButton.Visible = ((HostPlace)Card).NumberOfHouses != 5;
                    SellButton.Visible = true;

                }

                ChangeSellBuyButtonsTexts();
                BoldCurrentPayment();
            }
        }

        internal override void HouseSold(int a_PropertyId)
        {
            base.HouseSold(a_PropertyId);
            if (a_PropertyId == Card.CardIndex)
            {
                if (((HostPlace)Card).OwnerID == Players.GetOwnPlayerID())
                {
                    SellButton.Visible = false;
                    // At zero houses the property-sell button returns and the house-sell button
                    // goes. With 2 houses left, Sell stays and SellPropertyButton stays hidden.
                    SellPropertyButton.Visible = ((HostPlace)Card).NumberOfHouses == 0;
                    SellButton.Visible = ((HostPlace)Card).NumberOfHouses != 0;
                    // After any sale the count is below 5, so building is possible again.
                    BuyButton.Visible = true;
                }

                ChangeSellBuyButtonsTexts();
                BoldCurrentPayment();
            }
        }

        /// <summary>
        /// Images follow the next action. At 5 the sell image is the hotel one because selling
        /// removes the hotel; at 4 the buy image is the hotel one because the next build is the
        /// hotel. Any other count uses the house images.
        /// </summary>
        private void ChangeSellBuyButtonsTexts()
        {
            HostPlace hostPlace = (HostPlace)Card;
            if (hostPlace.NumberOfHouses == 5)
            {
                SellButton.MouseOverImage = SellHotelButton.MouseOverImage;
                SellButton.RegularImage = SellHotelButton.RegularImage;
            }
            else
            {
                SellButton.MouseOverImage = SellHouseButton.MouseOverImage;
                SellButton.RegularImage = SellHouseButton.RegularImage;
            }

            if (hostPlace.NumberOfHouses == 4)
            {
                BuyButton.MouseOverImage = BuyHotelButton.MouseOverImage;
                BuyButton.RegularImage = BuyHotelButton.RegularImage;
            }
            else
            {
                BuyButton.MouseOverImage = BuyHouseButton.MouseOverImage;
                BuyButton.RegularImage = BuyHouseButton.RegularImage;
            }
        }

        /// <summary>
        /// Resets all six rent labels to regular, then bolds the one for the current count. A
        /// bank-owned card keeps none bold, and the final else catches every count above 4.
        /// </summary>
        private void BoldCurrentPayment()
        {
            HostPlace propertyCard = (HostPlace)Card;
            Rent.Font = new Font(Rent.Font.FontFamily, Rent.Font.Size, FontStyle.Regular);
            OneHouseRent.Font = new Font(OneHouseRent.Font.FontFamily, OneHouseRent.Font.Size, FontStyle.Regular);
            TwoHousesRent.Font = new Font(TwoHousesRent.Font.FontFamily, TwoHousesRent.Font.Size, FontStyle.Regular);
            ThreeHousesRent.Font = new Font(ThreeHousesRent.Font.FontFamily, ThreeHousesRent.Font.Size, FontStyle.Regular);
            FourHousesRent.Font = new Font(FourHousesRent.Font.FontFamily, FourHousesRent.Font.Size, FontStyle.Regular);
            HotelRent.Font = new Font(HotelRent.Font.FontFamily, HotelRent.Font.Size, FontStyle.Regular);

            if (propertyCard.OwnerID != PropertyCard.BANK)
            {
                if (propertyCard.NumberOfHouses == 0)
                {
                    Rent.Font = new Font(Rent.Font.FontFamily, Rent.Font.Size, FontStyle.Bold);
                }
                else if (propertyCard.NumberOfHouses == 1)
                {
                    OneHouseRent.Font = new Font(OneHouseRent.Font.FontFamily, OneHouseRent.Font.Size, FontStyle.Bold);
                }
                else if (propertyCard.NumberOfHouses == 2)
                {
                    TwoHousesRent.Font = new Font(TwoHousesRent.Font.FontFamily, TwoHousesRent.Font.Size, FontStyle.Bold);
                }
                else if (propertyCard.NumberOfHouses == 3)
                {
                    ThreeHousesRent.Font = new Font(ThreeHousesRent.Font.FontFamily, ThreeHousesRent.Font.Size, FontStyle.Bold);
                }
                else if (propertyCard.NumberOfHouses == 4)
                {
                    FourHousesRent.Font = new Font(FourHousesRent.Font.FontFamily, FourHousesRent.Font.Size, FontStyle.Bold);
                }
                else
                {
                    HotelRent.Font = new Font(HotelRent.Font.FontFamily, HotelRent.Font.Size, FontStyle.Bold);
                }
            }
            
            // Redraws the transparent labels so the font changes become visible.
            TransparentLabel.RefreshControl(this, false);
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Fired when one of the player's money is changed.
        /// 
        /// If it's the player, the buy and sell buttons are enabled / disabled accordingly.
        /// </summary>
        private void HostPlaceCardDetails_OnMoneyChanged(object sender, EventArgs e)
        {
            // Rechecks both buy/sell affordability and whether the property can be sold, against
            // the current turn state.
            SetBuySellButtonsEnableState(GUIModule.IsYourTurn());
            ChangeSellPropertyButtonEnableState(GUIModule.IsYourTurn());
        }

        /// <summary>
        /// When the half-price warning is enabled, the form receives SellHouse as a callback.
        /// Otherwise the sale message goes out at once.
        /// </summary>
        private void SellButton_Click(object sender, EventArgs e)
        {
            if (WarningForm.ShowHalfPriceForm)
            {
                HalfPriceWarningForm warningForm = new HalfPriceWarningForm(SellButton, SellHouse);
                warningForm.Show();
            }
            else
            {
                SellHouse();
            }
        }   
     
        private void SellHouse()
        {
            m_GameBusinessLogic.SendSellHouseMessage(Card.CardIndex);
        }

        /// <summary>
        /// Selling a card while the owner holds its whole city ends that monopoly, so a warning
        /// form naming the street and city runs SellProperty on confirmation. Otherwise the base
        /// handler proceeds.
        /// </summary>
        protected override void SellPropertyButton_Click(object sender, EventArgs e)
        {
            HostPlace hostPlace = Card as HostPlace;
            if (GUIModule.UserOwnAllCity(hostPlace.Classification, hostPlace.OwnerID) && EndMonopolWarningForm.ShowEndMonopolForm)
            {
                EndMonopolWarningForm endMonopolForm = new EndMonopolWarningForm(SellPropertyButton, SellProperty, MetaData.Instance.GetStreet(hostPlace.HostPlaceIndex), MetaData.Instance.GetCity(hostPlace.Classification));
                endMonopolForm.Show();
            }
            else
            {
                base.SellPropertyButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Only sends the request. Labels and buttons change later, when HouseBought reports the
        /// result.
        /// </summary>
        private void BuyButton_Click(object sender, EventArgs e)
        {
            m_GameBusinessLogic.SendBuyHouseMessage(Card.CardIndex);
        }

        /// <summary>
        /// Reloads the metadata and re-applies the layout from detail node 31, then the generic
        /// host-place node. Note that this order is the reverse of the one in SetCard.
        /// </summary>
        private void HouseCost_Click(object sender, EventArgs e)
        {
            MetaData.Instance.LoadData();
            m_CardDetails = MetaData.Instance.GetSpecificCardDetails(31);
            GUIUtilities.ArrangeComponents(m_CardDetails, this);
            GUIUtilities.ArrangeComponents(MetaData.Instance.GetHostPlaceDetailsNode(), this);
        }
        #endregion
    }
}
