/*
 * Keeps a four-state mode and three lists of cards picked on the board: the own player's, the
 * partner's, and foreign cards owned by neither. Card layouts report each selection through
 * CardAdded and CardRemoved. The flags m_IgnoreSelection and m_DiscardIncoming drop those calls
 * while this control changes the board itself, or while the cards of a rejected incoming offer are
 * being selected. RefreshView redraws every label, list and button from that state, and
 * m_RefreshingView keeps the value-changed handlers from calling it again. The buttons send
 * requests, accepts and rejects through GameBusinessLogic, and SetDealWith tells GUIModule which
 * player the current deal is with.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The deal panel. As proposer the player picks the other player, selects the cards of both on the board
    /// (the card layouts report them through ICardSelctionListenerInterface), adds money and the out-of-jail card
    /// and sends the proposal. As receiver it shows the offer with Accept, Reject and, when allowed, a counter-offer.
    /// </summary>
    internal class ProposalControl : UserControl, ICardSelctionListenerInterface
    {
        /// <summary>
        /// Closed means hidden with no deal. ChoosePlayer means no partner yet. Propose means
        /// building an offer or counter-offer. Receive means an incoming offer is shown.
        /// </summary>
        private enum eMode
        {
            Closed,
            ChoosePlayer,
            Propose,
            Receive
        }

        #region Variables
        private static readonly Color m_ThemeColor = Color.FromArgb(180, 39, 37);
        private const int FRAME_WIDTH = 2;

        private GUIModule m_GUIModule;
        private GameBusinessLogic m_GameBusinessLogic;
        private Player m_OwnPlayer;
        private Player m_OtherPlayer;
        /// <summary>
        /// Set when a received offer is turned into a counter-offer. While it is set, Open(player)
        /// does nothing and Cancel sends a reject to this player.
        /// </summary>
        private Player m_CounterOfferTo;
        /// <summary>
        /// Set when a proposal is sent. ClearDeal does not reset it, so the busy checks also test
        /// whether GUIModule's cancel-proposal button is visible.
        /// </summary>
        private Player m_WaitingForPlayer;
        private eMode m_Mode;
        /// <summary>
        /// Set while this control changes the board, so that the selection callbacks this may raise
        /// are ignored.
        /// </summary>
        private bool m_IgnoreSelection;
        /// <summary>
        /// Set after an offer was rejected as busy, until the posted EndDiscardIncoming runs.
        /// </summary>
        private bool m_DiscardIncoming;
        /// <summary>
        /// Set while the code sets control values, so that MoneyChanged and the out-of-jail handler
        /// ignore the change.
        /// </summary>
        private bool m_RefreshingView;
        private bool m_AllowNegotiation;
        private bool m_OutOfJailInDeal;
        /// <summary>
        /// Signed from the proposer's side. A positive amount means the proposer gives it; in
        /// Receive mode that means the other player pays us.
        /// </summary>
        private int m_ReceivedMoney;
        private List<PropertyCard> m_OwnCards;
        private List<PropertyCard> m_OtherCards;
        /// <summary>
        /// Selected cards whose owner is neither party. They are never sent, and any of them makes
        /// a received offer count as no longer valid.
        /// </summary>
        private List<PropertyCard> m_ForeignCards;

        private Label m_TitleLabel;
        private Label m_InfoLabel;
        private FlowLayoutPanel m_PlayersPanel;
        private Label m_GiveLabel;
        private Label m_GetLabel;
        private ListBox m_GiveList;
        private ListBox m_GetList;
        private CheckBox m_OutOfJailCheckBox;
        private Label m_MoneyLabel;
        private NumericUpDown m_MoneyUpDown;
        private RadioButton m_GiveMoneyRadio;
        private RadioButton m_GetMoneyRadio;
        private Label m_MoneyTextLabel;
        private CheckBox m_AllowNegotiationCheckBox;
        private MoneypolyButton m_SendButton;
        private MoneypolyButton m_CancelButton;
        private MoneypolyButton m_AcceptButton;
        private MoneypolyButton m_RejectButton;
        private MoneypolyButton m_CounterOfferButton;
        #endregion

        #region Construction
        /// <summary>
        /// The lists must exist before anything calls ClearDeal. BuildControls creates the money
        /// controls that ClearDeal resets.
        /// </summary>
        internal ProposalControl(GUIModule a_GUIModule, GameBusinessLogic a_GameBusinessLogic)
        {
            m_GUIModule = a_GUIModule;
            m_GameBusinessLogic = a_GameBusinessLogic;
            m_Mode = eMode.Closed;
            m_OwnCards = new List<PropertyCard>();
            m_OtherCards = new List<PropertyCard>();
            m_ForeignCards = new List<PropertyCard>();

            BuildControls();
            Translator.Translate(this);
            m_GUIModule.OnUserRemoved += OnUserRemoved;
        }

        private void BuildControls()
        {
            SuspendLayout();
            BackColor = Color.FromArgb(163, 201, 214);
            Size = new Size(498, 428);
            Font = new Font("Arial", 9F, FontStyle.Bold);
            ForeColor = Color.FromArgb(5, 11, 99);

            m_TitleLabel = new Label();
            m_TitleLabel.Name = "TitleLabel";
            m_TitleLabel.BackColor = m_ThemeColor;
            m_TitleLabel.ForeColor = Color.White;
            m_TitleLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            m_TitleLabel.TextAlign = ContentAlignment.MiddleCenter;
            // The title spans the width between the two frame edges: 498-2*2=494 pixels.
            m_TitleLabel.Bounds = new Rectangle(FRAME_WIDTH, FRAME_WIDTH, 498 - 2 * FRAME_WIDTH, 24);

            m_InfoLabel = CreateLabel("InfoLabel", new Rectangle(10, 30, 478, 36));
            m_InfoLabel.TextAlign = ContentAlignment.MiddleCenter;

            m_PlayersPanel = new FlowLayoutPanel();
            m_PlayersPanel.Name = "PlayersPanel";
            m_PlayersPanel.Bounds = new Rectangle(10, 68, 478, 36);
            m_PlayersPanel.BackColor = Color.Transparent;

            m_GiveLabel = CreateLabel("GiveLabel", new Rectangle(10, 108, 230, 18));
            m_GetLabel = CreateLabel("GetLabel", new Rectangle(258, 108, 230, 18));
            // The lists only display the deal; cards are picked on the board, not in these lists.
            m_GiveList = CreateList("GiveList", new Rectangle(10, 128, 230, 150));
            m_GetList = CreateList("GetList", new Rectangle(258, 128, 230, 150));

            m_OutOfJailCheckBox = new CheckBox();
            m_OutOfJailCheckBox.Name = "OutOfJailCheckBox";
            m_OutOfJailCheckBox.Bounds = new Rectangle(10, 284, 478, 20);
            m_OutOfJailCheckBox.CheckedChanged += OutOfJailCheckBox_CheckedChanged;

            m_MoneyLabel = CreateLabel("MoneyLabel", new Rectangle(10, 310, 60, 22));
            m_MoneyLabel.Text = "@Money";
            m_MoneyUpDown = new NumericUpDown();
            m_MoneyUpDown.Name = "MoneyUpDown";
            m_MoneyUpDown.Bounds = new Rectangle(72, 308, 100, 22);
            // The amount is never negative here; its direction comes from the two radio buttons.
            m_MoneyUpDown.Minimum = 0;
            m_MoneyUpDown.Maximum = 1000000;
            m_MoneyUpDown.Increment = 10;
            m_MoneyUpDown.ValueChanged += MoneyChanged;

            m_GiveMoneyRadio = new RadioButton();
            m_GiveMoneyRadio.Name = "GiveMoneyRadio";
            m_GiveMoneyRadio.Text = "@I give";
            m_GiveMoneyRadio.Bounds = new Rectangle(185, 308, 140, 22);
            // Both radio buttons sit directly in this control, so checking one unchecks the other,
            // and both raise MoneyChanged.
            m_GiveMoneyRadio.Checked = true;
            m_GiveMoneyRadio.CheckedChanged += MoneyChanged;

            m_GetMoneyRadio = new RadioButton();
            m_GetMoneyRadio.Name = "GetMoneyRadio";
            m_GetMoneyRadio.Text = "@I get";
            m_GetMoneyRadio.Bounds = new Rectangle(330, 308, 150, 22);
            m_GetMoneyRadio.CheckedChanged += MoneyChanged;

            m_MoneyTextLabel = CreateLabel("MoneyTextLabel", new Rectangle(10, 336, 478, 20));

            m_AllowNegotiationCheckBox = new CheckBox();
            m_AllowNegotiationCheckBox.Name = "AllowNegotiationCheckBox";
            m_AllowNegotiationCheckBox.Text = "@Allow a counter-offer";
            m_AllowNegotiationCheckBox.Bounds = new Rectangle(10, 358, 478, 20);
            m_AllowNegotiationCheckBox.Checked = true;

            // Send shares its bounds with Accept, and Cancel shares with Reject. RefreshView shows
            // only one of each pair for the current mode.
            m_SendButton = CreateButton("SendButton", "@Send", new Rectangle(10, 388, 110, 30), SendButton_Click);
            m_CancelButton = CreateButton("CancelButton", "@Cancel", new Rectangle(130, 388, 110, 30), CancelButton_Click);
            m_AcceptButton = CreateButton("AcceptButton", "@Accept", new Rectangle(10, 388, 110, 30), AcceptButton_Click);
            m_RejectButton = CreateButton("RejectButton", "@Reject", new Rectangle(130, 388, 110, 30), RejectButton_Click);
            m_CounterOfferButton = CreateButton("CounterOfferButton", "@Counter-offer", new Rectangle(250, 388, 130, 30), CounterOfferButton_Click);

            Controls.AddRange(new Control[] { m_TitleLabel, m_InfoLabel, m_PlayersPanel, m_GiveLabel, m_GetLabel, m_GiveList,
                m_GetList, m_OutOfJailCheckBox, m_MoneyLabel, m_MoneyUpDown, m_GiveMoneyRadio, m_GetMoneyRadio, m_MoneyTextLabel,
                m_AllowNegotiationCheckBox, m_SendButton, m_CancelButton, m_AcceptButton, m_RejectButton, m_CounterOfferButton });
            ResumeLayout(false);
        }

        private Label CreateLabel(string a_Name, Rectangle a_Bounds)
        {
            Label label = new Label();
            label.Name = a_Name;
            label.Bounds = a_Bounds;
            label.BackColor = Color.Transparent;
            return label;
        }

        private ListBox CreateList(string a_Name, Rectangle a_Bounds)
        {
            ListBox list = new ListBox();
            list.Name = a_Name;
            list.Bounds = a_Bounds;
            list.IntegralHeight = false;
            list.SelectionMode = SelectionMode.None;
            return list;
        }

        private MoneypolyButton CreateButton(string a_Name, string a_Text, Rectangle a_Bounds, EventHandler a_Click)
        {
            MoneypolyButton button = new MoneypolyButton();
            button.Name = a_Name;
            button.Text = a_Text;
            button.Bounds = a_Bounds;
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            button.ThemeColor = m_ThemeColor;
            button.Click += a_Click;
            return button;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, FRAME_WIDTH);
        }
        #endregion

        #region Opening and closing
        /// <summary>
        /// A player set here overrides the lookup through GUIModule in GetOwnPlayer.
        /// </summary>
        internal Player OwnPlayer
        {
            set
            {
                m_OwnPlayer = value;
            }
        }

        /// <summary>
        /// Opens the panel to propose a deal: the player picks the other player (a button, or one of that player's cards).
        /// </summary>
        internal void Open()
        {
            // An offer on screen is never replaced by a new proposal, and nothing opens without a
            // local player.
            if (m_Mode == eMode.Receive || GetOwnPlayer() == null)
            {
                return;
            }

            // The deal is cleared before the mode changes, so its board changes run while the old
            // mode still holds.
            ClearDeal();
            m_Mode = eMode.ChoosePlayer;
            BuildPlayersButtons();
            ApplyBoardMode();
            ShowPanel();
        }

        /// <summary>
        /// Opens the panel to propose a deal to the given player.
        /// </summary>
        internal void Open(Player a_Player)
        {
            // The order of the checks matters. Receive and a missing own player block everything,
            // a null or own target falls back to choosing, and the same partner only brings the
            // panel back.
            Player ownPlayer = GetOwnPlayer();
            if (m_Mode == eMode.Receive || ownPlayer == null)
            {
                return;
            }

            if (a_Player == null || a_Player.PlayerID == ownPlayer.PlayerID)
            {
                Open();
                return;
            }

            // This compares references, so the same partner keeps the cards already selected
            // instead of clearing them.
            if (m_Mode == eMode.Propose && m_OtherPlayer == a_Player)
            {
                ShowPanel();
                return;
            }

            // a counter-offer answers an offer, as the Receive mode does: it is sent or cancelled first
            if (m_CounterOfferTo != null)
            {
                return;
            }

            // From Closed or from a deal with someone else, the deal is cleared and every player's
            // cards are made selectable first; StartProposingTo then locks the cards of third
            // players. From ChoosePlayer, the selections made so far are kept and sorted again.
            if (m_Mode != eMode.ChoosePlayer)
            {
                ClearDeal();
                m_Mode = eMode.ChoosePlayer;
                ApplyBoardMode();
            }
            StartProposingTo(a_Player);
            ShowPanel();
        }

        /// <summary>
        /// Shows an offer that another player sent; GUIModule.GetProposalRequest then selects its cards on the board.
        /// A player who is already in a deal rejects it as busy.
        /// </summary>
        internal void OpenInReceiverMode(Player a_From, bool a_AllowNegotiation, int a_Money)
        {
            // A null sender is ignored without any reply.
            if (a_From == null)
            {
                return;
            }

            // The busy reply goes straight to the sender, and the current deal or wait stays
            // untouched.
            if (IsBusyFor(a_From))
            {
                RejectAsBusy(a_From);
                return;
            }

            // The sender is kept as m_OtherPlayer before ApplyBoardMode, which reads it in Receive
            // mode.
            ClearDeal();
            m_Mode = eMode.Receive;
            m_OtherPlayer = a_From;
            m_AllowNegotiation = a_AllowNegotiation;
            m_ReceivedMoney = a_Money;
            ApplyBoardMode();
            ShowPanel();
        }

        /// <summary>
        /// Puts the out-of-jail card in the received deal.
        /// </summary>
        internal void AddTakeOutOfJailToDeal()
        {
            // It is ignored while the control changes the board, or while the items of a rejected
            // offer are being dropped.
            if (m_IgnoreSelection || m_DiscardIncoming)
            {
                return;
            }

            m_OutOfJailInDeal = true;
            RefreshView();
        }

        /// <summary>
        /// Adds the out-of-jail card to the deal being proposed, or takes it out.
        /// </summary>
        internal void ChangeOutOfJailStatus(OutOfJailCard a_Card)
        {
            // Each call flips the flag, so two calls bring it back to where it was.
            m_OutOfJailInDeal = !m_OutOfJailInDeal;
            RefreshView();
        }

        /// <summary>
        /// Hides the panel and clears the selection and emphasis of the board.
        /// </summary>
        internal void Close()
        {
            // Clearing the deal before the mode becomes Closed lets the board changes run under
            // the ignore flag, and the setter RefreshView then does nothing.
            ClearDeal();
            m_Mode = eMode.Closed;
            Hide();
        }

        private void ClearDeal()
        {
            // The try/finally puts the flag back even if a board call throws, so later selections
            // are not lost.
            m_IgnoreSelection = true;
            try
            {
                m_GUIModule.UnEmphasisAllCards();
                m_GUIModule.MakeAllCardLayoutUnselectable();
            }
            finally
            {
                m_IgnoreSelection = false;
            }

            m_OwnCards.Clear();
            m_OtherCards.Clear();
            m_ForeignCards.Clear();
            m_OtherPlayer = null;
            m_CounterOfferTo = null;
            m_OutOfJailInDeal = false;
            m_AllowNegotiation = false;
            m_ReceivedMoney = 0;
            // Resetting the money controls raises MoneyChanged, and this flag keeps those events
            // from redrawing halfway through the reset.
            m_RefreshingView = true;
            m_MoneyUpDown.Value = 0;
            m_GiveMoneyRadio.Checked = true;
            m_AllowNegotiationCheckBox.Checked = true;
            m_RefreshingView = false;
        }

        private void ShowPanel()
        {
            // The view is refreshed before Show, so the panel never appears with the state of the
            // previous deal.
            RefreshView();
            Show();
            BringToFront();
        }

        /// <summary>
        /// The partner is set before the cards are sorted again, so AddCard files them against the
        /// new partner.
        /// </summary>
        private void StartProposingTo(Player a_Player)
        {
            Player ownPlayer = GetOwnPlayer();
            m_OtherPlayer = a_Player;
            m_Mode = eMode.Propose;

            // Every player who is neither the own player nor the new partner has card selection
            // turned off.
            foreach (Player player in m_GUIModule.Players.CopyPlayers())
            {
                if (player.PlayerID != ownPlayer.PlayerID && player.PlayerID != a_Player.PlayerID)
                {
                    m_GUIModule.ChangeCardSelectionMode(player.PlayerID, false);
                }
            }

            // Cards picked earlier are sorted again. For example, a foreign card owned by the new
            // partner moves into m_OtherCards, while cards of third players stay foreign. Own
            // cards keep their place.
            List<PropertyCard> foreignCards = new List<PropertyCard>(m_OtherCards);
            foreignCards.AddRange(m_ForeignCards);
            m_OtherCards.Clear();
            m_ForeignCards.Clear();
            foreach (PropertyCard card in foreignCards)
            {
                AddCard(card);
            }

            ApplyBoardMode();
        }

        private void BuildPlayersButtons()
        {
            // The buttons are disposed in reverse order, because disposing a control removes it
            // from the collection.
            for (int i = m_PlayersPanel.Controls.Count - 1; i >= 0; i--)
            {
                m_PlayersPanel.Controls[i].Click -= PlayerButton_Click;
                m_PlayersPanel.Controls[i].Dispose();
            }
            m_PlayersPanel.Controls.Clear();

            Player ownPlayer = GetOwnPlayer();
            foreach (Player player in m_GUIModule.Players.CopyPlayers())
            {
                // The own player gets no button; a dispose-and-rebuild leaves one button for each
                // other player.
                if (player.PlayerID != ownPlayer.PlayerID)
                {
                    MoneypolyButton button = CreateButton("PlayerButton" + player.PlayerID, player.PlayerName,
                        new Rectangle(0, 0, 110, 30), PlayerButton_Click);
                    button.Tag = player;
                    m_PlayersPanel.Controls.Add(button);
                }
            }
        }

        /// <summary>
        /// Sets which cards of the board are emphasised and which can be selected, for the current mode.
        /// </summary>
        private void ApplyBoardMode()
        {
            // Propose and Receive need m_OtherPlayer to be set. Closed changes nothing.
            Player ownPlayer = GetOwnPlayer();
            m_IgnoreSelection = true;
            try
            {
                switch (m_Mode)
                {
                    // While choosing, the cards of every player can be selected, so that clicking
                    // a card can choose its owner.
                    case eMode.ChoosePlayer:
                        m_GUIModule.MakeBankCardBooring();
                        foreach (Player player in m_GUIModule.Players.CopyPlayers())
                        {
                            m_GUIModule.ChangeCardSelectionMode(player.PlayerID, true);
                        }
                        break;
                    case eMode.Propose:
                        m_GUIModule.MakeCardBooring(ownPlayer.PlayerID, m_OtherPlayer.PlayerID);
                        m_GUIModule.ChangeCardSelectionMode(ownPlayer.PlayerID, true);
                        m_GUIModule.ChangeCardSelectionMode(m_OtherPlayer.PlayerID, true);
                        break;
                    // In Receive mode no cards are made selectable; the offer's cards are only
                    // emphasised.
                    case eMode.Receive:
                        m_GUIModule.MakeCardBooring(ownPlayer.PlayerID, m_OtherPlayer.PlayerID);
                        break;
                }
            }
            finally
            {
                m_IgnoreSelection = false;
            }
        }

        /// <summary>
        /// Selects again on the board the cards of this deal (after the board was changed from outside).
        /// </summary>
        private void RestoreBoard()
        {
            // The board is reset, then the mode is applied again and this deal's own and partner
            // cards are reselected. Foreign cards are not reselected.
            m_IgnoreSelection = true;
            try
            {
                m_GUIModule.UnEmphasisAllCards();
                m_GUIModule.MakeAllCardLayoutUnselectable();
                if (m_Mode != eMode.Closed)
                {
                    ApplyBoardMode();
                    // ApplyBoardMode sets the flag back to false in its finally block, so it is
                    // set again here. Otherwise each SelectCard would add its card to the deal a
                    // second time.
                    m_IgnoreSelection = true;
                    // Only the direct children of the main form are searched for card layouts.
                    foreach (Control control in m_GUIModule.MainForm.Controls)
                    {
                        CardLayout cardLayout = control as CardLayout;
                        if (cardLayout != null && (m_OwnCards.Contains(cardLayout.RelatedCard as PropertyCard) ||
                            m_OtherCards.Contains(cardLayout.RelatedCard as PropertyCard)))
                        {
                            cardLayout.SelectCard();
                        }
                    }
                }
            }
            finally
            {
                m_IgnoreSelection = false;
            }
        }

        /// <summary>
        /// The deal closes when the removed user is the partner or the own player, or when no own
        /// player remains. While choosing, the buttons are rebuilt without the removed player.
        /// </summary>
        private void OnUserRemoved(object sender, AddRemoveUserEventArgs e)
        {
            if (m_Mode == eMode.Closed)
            {
                return;
            }

            Player ownPlayer = GetOwnPlayer();
            if ((m_OtherPlayer != null && m_OtherPlayer.PlayerID == e.PlayerID) || ownPlayer == null || ownPlayer.PlayerID == e.PlayerID ||
                m_GUIModule.Players.GetOwnPlayer() == null)
            {
                Close();
            }
            else if (m_Mode == eMode.ChoosePlayer)
            {
                BuildPlayersButtons();
            }
        }
        #endregion

        #region Busy
        /// <summary>
        /// This player is in a deal with someone other than a_From: it puts a proposal together, looks at another
        /// offer, waits for the answer to its own proposal, or sells its properties to get out of minus.
        /// </summary>
        private bool IsBusyFor(Player a_From)
        {
            // Any open mode counts as busy, even when the offer comes from the current partner.
            if (m_Mode != eMode.Closed)
            {
                return true;
            }

            // A sent proposal that waits on another player counts as busy only while GUIModule
            // still shows its cancel button.
            if (m_WaitingForPlayer != null && m_WaitingForPlayer.PlayerID != a_From.PlayerID && IsWaitingForAnswer())
            {
                return true;
            }

            // A visible TotalSellScreen on the main form also counts as busy.
            foreach (Control control in m_GUIModule.MainForm.Controls)
            {
                if (control is TotalSellScreen && control.Visible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// GUIModule shows its cancel button while the own proposal waits for an answer (SetDealWith).
        /// </summary>
        private bool IsWaitingForAnswer()
        {
            // The search covers only the direct children of the main form (searchAllChildren is
            // false) and looks at the first match.
            Control[] cancelButtons = m_GUIModule.MainForm.Controls.Find("CancelProposeButton", false);
            return cancelButtons.Length > 0 && cancelButtons[0].Visible;
        }

        private void RejectAsBusy(Player a_From)
        {
            // Picks the deal that goes on after the busy reply: the offer being viewed, the player
            // being counter-offered, or the player whose answer is awaited. Otherwise it is null.
            Player dealWith = null;
            if (m_Mode == eMode.Receive)
            {
                dealWith = m_OtherPlayer;
            }
            else if (m_Mode == eMode.Propose && m_CounterOfferTo != null)
            {
                dealWith = m_CounterOfferTo;
            }
            else if (m_Mode == eMode.Closed && m_WaitingForPlayer != null && IsWaitingForAnswer())
            {
                dealWith = m_WaitingForPlayer;
            }

            m_GameBusinessLogic.SendProposalReject(a_From.PlayerID, true, true, false);
            m_GUIModule.SetDealWith(dealWith);

            // GUIModule.GetProposalRequest goes on to select the rejected offer's cards: drop them afterwards.
            m_DiscardIncoming = true;
            if (IsHandleCreated)
            {
                BeginInvoke(new EmptyDelegate(EndDiscardIncoming));
            }
            else
            {
                m_DiscardIncoming = false;
            }
        }

        private void EndDiscardIncoming()
        {
            // The board goes back to this control's own state before incoming selections count
            // again.
            RestoreBoard();
            m_DiscardIncoming = false;
        }
        #endregion

        #region ICardSelctionListenerInterface
        public void CardAdded(PropertyCard a_Card)
        {
            // Calls are ignored while the board is changed by this control, while discarding, when
            // closed, or for a null card.
            if (m_IgnoreSelection || m_DiscardIncoming || m_Mode == eMode.Closed || a_Card == null)
            {
                return;
            }

            Player ownPlayer = GetOwnPlayer();
            // While choosing, a click on another player's card picks that player as partner and
            // adds the card. A card whose owner is not found is ignored, and an own card is added
            // with the mode unchanged.
            if (m_Mode == eMode.ChoosePlayer && a_Card.OwnerID != ownPlayer.PlayerID)
            {
                Player owner = m_GUIModule.Players.GetPlayerByID(a_Card.OwnerID);
                if (owner != null)
                {
                    AddCard(a_Card);
                    StartProposingTo(owner);
                    RefreshView();
                }
                return;
            }

            AddCard(a_Card);
            RefreshView();
        }

        public void CardRemoved(PropertyCard a_Card)
        {
            if (m_IgnoreSelection || m_DiscardIncoming || m_Mode == eMode.Closed || a_Card == null)
            {
                return;
            }

            // The card is removed from whichever list holds it; a card in none of them changes
            // nothing.
            m_OwnCards.Remove(a_Card);
            m_OtherCards.Remove(a_Card);
            m_ForeignCards.Remove(a_Card);
            RefreshView();
        }

        private void AddCard(PropertyCard a_Card)
        {
            // A card is never listed twice. It goes to the own list, the partner list or the
            // foreign list by its OwnerID.
            if (m_OwnCards.Contains(a_Card) || m_OtherCards.Contains(a_Card) || m_ForeignCards.Contains(a_Card))
            {
                return;
            }

            if (a_Card.OwnerID == GetOwnPlayer().PlayerID)
            {
                m_OwnCards.Add(a_Card);
            }
            else if (m_OtherPlayer != null && a_Card.OwnerID == m_OtherPlayer.PlayerID)
            {
                m_OtherCards.Add(a_Card);
            }
            else
            {
                m_ForeignCards.Add(a_Card);
            }
        }
        #endregion

        #region View
        private void RefreshView()
        {
            Player ownPlayer = GetOwnPlayer();
            // Nothing is redrawn while closed or without a local player.
            if (ownPlayer == null || m_Mode == eMode.Closed)
            {
                return;
            }

            m_RefreshingView = true;
            // ChoosePlayer and Propose share the proposer's layout, and the controls are enabled
            // only in Propose.
            bool proposing = m_Mode == eMode.ChoosePlayer || m_Mode == eMode.Propose;
            string otherName = m_OtherPlayer != null ? m_OtherPlayer.PlayerName : string.Empty;

            switch (m_Mode)
            {
                case eMode.ChoosePlayer:
                    m_TitleLabel.Text = Translator.Translate("@Propose a deal");
                    m_InfoLabel.Text = Translator.Translate("@Choose the player to trade with, or click one of his cards");
                    break;
                case eMode.Propose:
                    m_TitleLabel.Text = string.Format(Translator.Translate("@Deal with {0}"), otherName);
                    m_InfoLabel.Text = Translator.Translate("@Click the cards on the board to add them to the deal or take them out");
                    break;
                case eMode.Receive:
                    m_TitleLabel.Text = string.Format(Translator.Translate("@{0} offers you a deal"), otherName);
                    m_InfoLabel.Text = Translator.Translate("@Accept or reject the offer");
                    break;
            }

            m_PlayersPanel.Visible = m_Mode == eMode.ChoosePlayer;
            m_GiveLabel.Text = Translator.Translate("@You give");
            m_GetLabel.Text = m_OtherPlayer != null ? string.Format(Translator.Translate("@{0} gives"), otherName) : string.Empty;
            // Each side's list gets the out-of-jail card only when it is in the deal and belongs
            // to that side.
            FillList(m_GiveList, m_OwnCards, IsOutOfJailCardOf(ownPlayer));
            FillList(m_GetList, m_OtherCards, m_OtherPlayer != null && IsOutOfJailCardOf(m_OtherPlayer));

            OutOfJailCard outOfJailCard = m_GUIModule.GetOutOfJailCard();
            // The checkbox shows only while proposing, and only when the card belongs to one of
            // the two parties. It is set here under m_RefreshingView, so its handler does not run.
            m_OutOfJailCheckBox.Visible = proposing && IsDealParty(outOfJailCard.OwnerID);
            m_OutOfJailCheckBox.Checked = m_OutOfJailInDeal;
            // While choosing, there is no partner yet, so the text for taking the card is filled
            // with an empty name.
            m_OutOfJailCheckBox.Text = outOfJailCard.OwnerID == ownPlayer.PlayerID ?
                Translator.Translate("@Give my get out of jail card") :
                string.Format(Translator.Translate("@Take the get out of jail card of {0}"), otherName);

            m_MoneyLabel.Visible = proposing;
            m_MoneyUpDown.Visible = proposing;
            m_GiveMoneyRadio.Visible = proposing;
            m_GetMoneyRadio.Visible = proposing;
            // While choosing, the money and send controls show but stay disabled until a partner
            // is picked.
            m_MoneyUpDown.Enabled = m_Mode == eMode.Propose;
            m_GiveMoneyRadio.Enabled = m_Mode == eMode.Propose;
            m_GetMoneyRadio.Enabled = m_Mode == eMode.Propose;
            // The proposer's amount comes from the controls, and a received offer's amount is
            // fixed.
            m_MoneyTextLabel.Text = GetMoneyText(proposing ? GetProposedMoney() : m_ReceivedMoney, otherName);

            m_AllowNegotiationCheckBox.Visible = proposing;
            m_AllowNegotiationCheckBox.Enabled = m_Mode == eMode.Propose;
            m_SendButton.Visible = proposing;
            m_SendButton.Enabled = m_Mode == eMode.Propose;
            m_CancelButton.Visible = proposing;
            m_AcceptButton.Visible = m_Mode == eMode.Receive;
            m_RejectButton.Visible = m_Mode == eMode.Receive;
            // A counter-offer is possible only if the sender allowed one.
            m_CounterOfferButton.Visible = m_Mode == eMode.Receive && m_AllowNegotiation;
            m_RefreshingView = false;
        }

        private void FillList(ListBox a_List, List<PropertyCard> a_Cards, bool a_AddOutOfJailCard)
        {
            a_List.BeginUpdate();
            a_List.Items.Clear();
            foreach (PropertyCard card in a_Cards)
            {
                a_List.Items.Add(GetCardText(card));
            }
            if (m_OutOfJailInDeal && a_AddOutOfJailCard)
            {
                a_List.Items.Add(m_GUIModule.GetOutOfJailCard().ToString());
            }
            a_List.EndUpdate();
        }

        private string GetCardText(PropertyCard a_Card)
        {
            HostPlace hostPlace = a_Card as HostPlace;
            // Only a HostPlace with at least one house shows its house count.
            if (hostPlace != null && hostPlace.NumberOfHouses > 0)
            {
                return string.Format(Translator.Translate("@{0} ({1} houses)"), hostPlace, hostPlace.NumberOfHouses);
            }
            return a_Card.ToString();
        }

        private string GetMoneyText(int a_Money, string a_OtherName)
        {
            string moneyType = Translator.Translate("@MoneyType");
            if (a_Money > 0)
            {
                string format = m_Mode == eMode.Receive ? "@{0} gives you {1} {2}" : "@You give {0} {1} {2}";
                return string.Format(Translator.Translate(format), a_OtherName, a_Money, moneyType);
            }
            if (a_Money < 0)
            {
                string format = m_Mode == eMode.Receive ? "@You give {0} {1} {2}" : "@{0} gives you {1} {2}";
                return string.Format(Translator.Translate(format), a_OtherName, -a_Money, moneyType);
            }
            return Translator.Translate("@No money in this deal");
        }

        private int GetProposedMoney()
        {
            int amount = (int)m_MoneyUpDown.Value;
            return m_GiveMoneyRadio.Checked ? amount : -amount;
        }

        private void MoneyChanged(object sender, EventArgs e)
        {
            // Changes made by code under m_RefreshingView do not trigger a redraw.
            if (!m_RefreshingView)
            {
                RefreshView();
            }
        }

        private void OutOfJailCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_RefreshingView)
            {
                // The flag is not changed here. The click selects the out-of-jail card on the
                // board through GUIModule.
                m_GUIModule.SelectCard(m_GUIModule.GetOutOfJailCard());
            }
        }
        #endregion

        #region Buttons
        private void PlayerButton_Click(object sender, EventArgs e)
        {
            // Buttons work only while choosing. The button's Tag holds the player it was built
            // for.
            Player player = (sender as Control).Tag as Player;
            if (m_Mode == eMode.ChoosePlayer && player != null)
            {
                StartProposingTo(player);
                RefreshView();
            }
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            Player ownPlayer = GetOwnPlayer();
            if (m_Mode != eMode.Propose || ownPlayer == null)
            {
                return;
            }

            // The out-of-jail card is counted through GetCardIndexes, so a deal made only of that
            // card is not empty.
            List<int> sendCards = GetCardIndexes(m_OwnCards, ownPlayer);
            List<int> getCards = GetCardIndexes(m_OtherCards, m_OtherPlayer);
            int money = GetProposedMoney();

            // The checks run in order: something in the deal, then the own money for a positive
            // amount (300 with 250 in hand is refused), then the partner's money for a negative
            // one, then the DepartAnyMonopol check on both sides.
            if (sendCards.Count == 0 && getCards.Count == 0 && money == 0)
            {
                MoneypolyBox.Show(Translator.Translate("@Put something in the deal first"));
                return;
            }
            if (money > 0 && ownPlayer.Money < money)
            {
                MoneypolyBox.Show(Translator.Translate("@You don't have enough money for this deal"));
                return;
            }
            if (money < 0 && m_OtherPlayer.Money < -money)
            {
                MoneypolyBox.Show(string.Format(Translator.Translate("@{0} doesn't have enough money for this deal"), m_OtherPlayer.PlayerName));
                return;
            }
            if (m_GUIModule.DepartAnyMonopol(sendCards, ownPlayer.PlayerID) || m_GUIModule.DepartAnyMonopol(getCards, m_OtherPlayer.PlayerID))
            {
                MoneypolyBox.Show(Translator.Translate("@A street of a city with houses can be traded only with all the streets of its owner"));
                return;
            }

            // The partner is copied before Close, because ClearDeal sets m_OtherPlayer to null.
            // m_WaitingForPlayer is set before Close and survives it.
            Player otherPlayer = m_OtherPlayer;
            m_GameBusinessLogic.SendProposalRequest(sendCards, getCards, otherPlayer.PlayerID, money, m_AllowNegotiationCheckBox.Checked);
            m_WaitingForPlayer = otherPlayer;
            Close();
            m_GUIModule.SetDealWith(otherPlayer);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // The counter-offer target is read before Close clears it. Cancelling a counter-offer
            // rejects the original offer, while cancelling a plain proposal sends nothing.
            Player counterOfferTo = m_CounterOfferTo;
            Close();
            if (counterOfferTo != null)
            {
                m_GameBusinessLogic.SendProposalReject(counterOfferTo.PlayerID, true, false, false);
                m_GUIModule.SetDealWith(null);
            }
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            Player ownPlayer = GetOwnPlayer();
            if (m_Mode != eMode.Receive || ownPlayer == null)
            {
                return;
            }

            Player otherPlayer = m_OtherPlayer;
            // An offer that is no longer valid is rejected, the panel closes and a message tells
            // the user.
            if (!IsDealActual())
            {
                m_GameBusinessLogic.SendProposalReject(otherPlayer.PlayerID, false, false, false);
                Close();
                m_GUIModule.SetDealWith(null);
                MoneypolyBox.Show(Translator.Translate("@Proposal Not actual"));
                return;
            }
            // A negative received amount means we pay; without enough money the panel stays open.
            if (m_ReceivedMoney < 0 && ownPlayer.Money < -m_ReceivedMoney)
            {
                MoneypolyBox.Show(Translator.Translate("@You don't have enough money for this deal"));
                return;
            }

            // The lists are named from the proposer's side: the partner's cards are its send list
            // and ours its get list. The signed amount is passed on unchanged.
            List<int> sendCards = GetCardIndexes(m_OtherCards, otherPlayer);
            List<int> getCards = GetCardIndexes(m_OwnCards, ownPlayer);
            int money = m_ReceivedMoney;
            // Every value is copied before Close, since ClearDeal empties the lists and resets the
            // amount.
            Close();
            m_GameBusinessLogic.SendProposalAccept(sendCards, getCards, otherPlayer.PlayerID, money);
        }

        private void RejectButton_Click(object sender, EventArgs e)
        {
            if (m_Mode != eMode.Receive)
            {
                return;
            }

            Player otherPlayer = m_OtherPlayer;
            // The validity check must run before Close, which empties the lists it reads.
            bool isActual = IsDealActual();
            Close();
            m_GameBusinessLogic.SendProposalReject(otherPlayer.PlayerID, isActual, false, false);
            m_GUIModule.SetDealWith(null);
        }

        private void CounterOfferButton_Click(object sender, EventArgs e)
        {
            if (m_Mode != eMode.Receive || !m_AllowNegotiation)
            {
                return;
            }

            m_CounterOfferTo = m_OtherPlayer;
            m_Mode = eMode.Propose;
            m_ForeignCards.Clear();

            m_RefreshingView = true;
            m_MoneyUpDown.Value = Math.Min(m_MoneyUpDown.Maximum, Math.Abs(m_ReceivedMoney));
            m_GetMoneyRadio.Checked = m_ReceivedMoney > 0;
            m_GiveMoneyRadio.Checked = m_ReceivedMoney <= 0;
            m_AllowNegotiationCheckBox.Checked = true;
            m_RefreshingView = false;

            // RestoreBoard applies Propose mode, which makes both parties' cards selectable, and
            // reselects the offer's cards.
            RestoreBoard();
            RefreshView();
        }
        #endregion

        #region Functions
        private Player GetOwnPlayer()
        {
            // The player set through OwnPlayer wins; otherwise the players list is asked each
            // time.
            if (m_OwnPlayer != null)
            {
                return m_OwnPlayer;
            }
            return m_GUIModule.Players.GetOwnPlayer();
        }

        private bool IsDealParty(int a_PlayerId)
        {
            Player ownPlayer = GetOwnPlayer();
            // Null-safe: with no partner, only the own id matches.
            return (ownPlayer != null && ownPlayer.PlayerID == a_PlayerId) || (m_OtherPlayer != null && m_OtherPlayer.PlayerID == a_PlayerId);
        }

        private bool IsOutOfJailCardOf(Player a_Player)
        {
            // a_Player must not be null.
            return m_GUIModule.GetOutOfJailCard().OwnerID == a_Player.PlayerID;
        }

        /// <summary>
        /// The indexes of the cards that a player gives, with the out-of-jail card when it is in the deal and his.
        /// </summary>
        private List<int> GetCardIndexes(List<PropertyCard> a_Cards, Player a_Owner)
        {
            // The board index of each listed card, plus the out-of-jail card when it is in the
            // deal and owned by this player.
            List<int> indexes = new List<int>();
            foreach (PropertyCard card in a_Cards)
            {
                indexes.Add(card.CardIndex);
            }
            if (m_OutOfJailInDeal && IsOutOfJailCardOf(a_Owner))
            {
                indexes.Add(m_GUIModule.GetOutOfJailCard().CardIndex);
            }
            return indexes;
        }

        /// <summary>
        /// Whether every card of the received offer still belongs to the player who gives it.
        /// </summary>
        private bool IsDealActual()
        {
            // The offer is also invalid if the partner has left, if any foreign card was selected,
            // or if the out-of-jail card no longer belongs to either party.
            Player ownPlayer = GetOwnPlayer();
            if (m_OtherPlayer == null || m_GUIModule.Players.GetPlayerByID(m_OtherPlayer.PlayerID) == null || m_ForeignCards.Count > 0)
            {
                return false;
            }

            foreach (PropertyCard card in m_OwnCards)
            {
                if (card.OwnerID != ownPlayer.PlayerID)
                {
                    return false;
                }
            }
            foreach (PropertyCard card in m_OtherCards)
            {
                if (card.OwnerID != m_OtherPlayer.PlayerID)
                {
                    return false;
                }
            }
            return !m_OutOfJailInDeal || IsDealParty(m_GUIModule.GetOutOfJailCard().OwnerID);
        }
        #endregion
    }
}
