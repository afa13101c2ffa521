/*
 * Drives the game board's Windows Forms interface on top of the shared game rules: each overridden
 * rule method lets the base class change the game state first, then redraws cards and players,
 * writes a log entry, plays a sound and resets the turn countdown. Incoming server events arrive
 * through internal methods such as GetProposalRequest, PlayerDisconnect and BanPlayer, and user
 * actions go back out through GameBusinessLogic. The board is built once in the constructor, so
 * m_CardsLayout (one CardLayout per card index) and m_PlayersLayout (one PlayerLayout per player
 * ID) exist before any game event is handled. Piece movement and the turn blink run on worker
 * threads, and server messages are held back while a piece is animating. A one-second WinForms
 * timer drives both the turn countdown and the auto-click countdowns on buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using MonopolXP.GUI.General;
using GameTable;
using General;
using System.Threading;
using System.Runtime.InteropServices;

namespace MonopolXP.GUI
{
    /// <summary>
    /// GUI-side game module: overrides GameModule's rule handlers to mirror each state change on
    /// screen, and owns every board control, the proposal workflow and the button countdowns.
    /// </summary>
    internal class GUIModule : GameModule
    {
        #region Variables
        /// <summary>
        /// Kept only so the details form can be created on demand; ShowPlayerFullDetailsForm
        /// replaces it whenever no details form is open.
        /// </summary>
        private PlayersDetailsForm m_PlayersDetailsForm;
        /// <summary>
        /// Copy of the roster taken at game start and given to the log control, so log entries can
        /// still refer to players after they leave or lose.
        /// </summary>
        private PlayersList m_OriginalPlayers;

        /// <summary>
        /// Raised with the user's ID when a player joins; the chat frame and the user list
        /// subscribe in Layout.
        /// </summary>
        internal event AddRemoveUserEventHandler OnUserAdded;
        internal event AddRemoveUserEventHandler OnUserRemoved;
        /// <summary>
        /// OnTurnStart fires when the turn passes to this client's own player, and OnTurnEnd fires
        /// when it passes to anyone else; SetTurn raises exactly one of them per turn change.
        /// </summary>
        internal event EventHandler OnTurnStart;
        internal event EventHandler OnTurnEnd;
        /// <summary>
        /// The four property events carry the card index; ProposalAccept raises both bought and
        /// sold for every traded board card.
        /// </summary>
        internal event EventHandler<PropertyEventArgs> OnPropertySold;
        internal event EventHandler<PropertyEventArgs> OnPropertyBought;
        internal event EventHandler<PropertyEventArgs> OnHouseSold;
        internal event EventHandler<PropertyEventArgs> OnHouseBought;


        /// <summary>
        /// Handoff from MovePlayerByCount to the PlayerAnimation thread: which player moves and by
        /// how many squares. Both are read back when the animation ends and base.MovePlayerByCount
        /// is applied.
        /// </summary>
        private Player m_AnimatedPlayer;
        private int m_MoveCount;
        /// <summary>
        /// Indexed by card index: element i is the layout for m_Cards[i], because CardsLayout adds
        /// one layout per card in order. Code throughout indexes it with PlayerLocation and
        /// CardIndex.
        /// </summary>
        private List<CardLayout> m_CardsLayout;
        private CardDetails.CardDetails m_CardDetail;

        /// <summary>
        /// Keyed by player ID; an entry is added in AddPlayer and removed in RemovePlayer.
        /// </summary>
        private Dictionary<int, PlayerLayout> m_PlayersLayout;

        private GameBusinessLogic m_GameBusinessLogic;
        private ChatFrame m_ChatFrame;
        private SelectPlayerControl m_SelectPlayerControl;
        private UserList m_UsersList;
        private PlayPanelFrame m_PlayPanelFrame;
        private JailPlayPanelFrame m_JailPlayPanelFrame;
        private LuckyCardFrame m_LuckyCardFrame;
        private GameSettingsFrame m_GameSettings;
        /// <summary>
        /// Parent of every control this module creates; also used to centre pop-up frames and to
        /// marshal calls back onto the UI thread.
        /// </summary>
        private MainForm m_MainForm;
        private ProposalControl m_ProposalControl;
        private TotalSellScreen m_SellScreen;
        /// <summary>
        /// The propose and cancel-propose buttons share one position and one click handler;
        /// ShowProposeButton keeps exactly one of the two visible.
        /// </summary>
        private StateButton m_ProposeButton;
        private StateButton m_CancelProposeButton;
        private StateButton m_PlayersDetailsButton;

        private StateButton m_BankRubButton;
        /// <summary>
        /// Log filter button that is currently highlighted; button_Click swaps its focused and
        /// unfocused images.
        /// </summary>
        private StateButton m_LastSelectedLogButton;

        private LogControl m_LogControl;
        /// <summary>
        /// Card layout whose details are currently shown, so ShowCardDetail can clear its
        /// DetailsShown flag when another card is shown.
        /// </summary>
        private CardLayout m_LastCardDetailsShown;
        /// <summary>
        /// Set by UnInitialize; PlayerBlink polls it to end its loop, and once it is set the blink
        /// leaves the picture as it was.
        /// </summary>
        private bool m_GameEnd;
        /// <summary>
        /// True for spectators and for players who are out, disconnected or past game over; it
        /// hides the action controls and stops StartGame from showing the propose and bank-rub
        /// buttons.
        /// </summary>
        private bool m_Watch;
        /// <summary>
        /// Player with whom a proposal is currently pending; while it is non-null the cancel button
        /// replaces the propose button (see SetDealWith).
        /// </summary>
        private Player m_DealWithPlayer;

        /// <summary>
        /// Ticks once per second (Interval 1000 set in the constructor). It drives m_Timing and the
        /// per-button countdowns in m_TimerList.
        /// </summary>
        private System.Windows.Forms.Timer m_Timer;
        /// <summary>
        /// Buttons with a running auto-click countdown, at most one entry per button (AddTimer
        /// checks for duplicates).
        /// </summary>
        private List<TimerObject> m_TimerList;
        /// <summary>
        /// Turn countdown helper; it stays null until StartGame or InitTiming creates it, and
        /// Timer_Tick skips it while it is null.
        /// </summary>
        private TimingClass m_Timing;

        /// <summary>
        /// Created only for the game owner before the game starts; it raises OnKickClick when a
        /// player is chosen to be kicked.
        /// </summary>
        private KickingClass m_Kicking;

        private bool m_UseSound;
        private PictureBox m_UseSoundPictureBox;

        /// <summary>
        /// Translated once in the constructor. Texts containing {0} are formatted with a player
        /// name, and texts containing {1} are formatted with a street name.
        /// </summary>
        private string m_RejectedYourOfferText;
        private string m_VerdictText;
        private string m_VerdictMaxDoubleText;
        private string m_PlayerEnterParkingText;
        private string m_PlayerBoughtHotelText;
        private string m_PlayerBoughtHouseText;
        private string m_PlayerUsedOutOfJailCardText;
        private string m_PlayerGotOutOfJailMaximumTurnsText;
        private string m_PlayerPayedToGetOutOfJailText;
        private string m_PlayerDroppedToGetOutOfJailText;
        private string m_SoldHouseInText;
        private string m_SoldHotelInText;
        private string m_PlayerLostText;
        private string m_PlayerLeftText;
        private string m_PlayerInMinusText;
        private string m_CancelProposalText;
        private string m_ProposalNotActualText;
        private string m_PlayerIsBusyText;
        private string m_YouAreBusyText;
        private string m_AcceptedOfferText;
        private string m_MoneyTypeText;
        #endregion

        #region General
        /// <summary>
        /// Does nothing when the user has muted sound with the speaker icon; otherwise each call
        /// builds a new SoundPlayer for the path that MetaData maps to the sound.
        /// </summary>
        internal void PlaySound(MetaData.eSounds a_Sound)
        {
            if (m_UseSound)
            {
                string soundPath = MetaData.Instance.GetSoundPath(a_Sound); 

                System.Media.SoundPlayer player = new System.Media.SoundPlayer(soundPath);
                // SoundPlayer.Play returns immediately and plays on its own thread, so callers on
                // the UI thread are not held up by the sound.
                player.Play();             
            }
        }

        /// <summary>
        /// Stops the blink thread through UnInitialize, shows a centred notice on the main form and
        /// switches to watch mode so no further game actions can be taken.
        /// </summary>
        internal void ServerDisconnected()
        {
            UnInitialize();
            ServerDisconnectedFrame serverDisconnectedFrame = new ServerDisconnectedFrame();
            // Centring arithmetic: with a form width of 1024 and a frame width of 300, Left
            // becomes 512 - 150 = 362. The same pattern is used for the other pop-ups.
            serverDisconnectedFrame.Left = (m_MainForm.Width / 2) - (serverDisconnectedFrame.Width / 2);
            serverDisconnectedFrame.Top = (m_MainForm.Height / 2) - (serverDisconnectedFrame.Height / 2);
            serverDisconnectedFrame.Parent = m_MainForm;
            serverDisconnectedFrame.BringToFront();
            SetWatchMode(true);
        }

        /// <summary>
        /// Only sets m_GameEnd, which ends the PlayerBlink loop on its next check.
        /// </summary>
        internal void UnInitialize()
        {
            m_GameEnd = true;
        }

        /// <summary>
        /// Switches the client between watching and playing. The chat frame is told first, then the
        /// action controls are hidden when watching.
        /// </summary>
        internal void SetWatchMode(bool a_IsWatch)
        {
            m_ChatFrame.SetWatchMode(a_IsWatch);
            m_Watch = a_IsWatch; 
            if (m_Watch)
            {
                m_ProposeButton.Visible = false;
                m_CancelProposeButton.Visible = false;
                m_PlayersDetailsButton.Visible = false;

                m_PlayPanelFrame.Visible = false;
                m_JailPlayPanelFrame.Visible = false;
                m_GameSettings.Visible = false;
                m_BankRubButton.Visible = false;
            }
            // If its not watcher and didnt selected player yet, select player
            else if (!IsGameStarted && m_Players.GetOwnPlayer().PlayerPictureID == 0)
            {
                m_SelectPlayerControl = new SelectPlayerControl(m_Players);
                m_SelectPlayerControl.Left = (m_MainForm.Width / 2) - (m_SelectPlayerControl.Width / 2);
                m_SelectPlayerControl.Top = (m_MainForm.Height / 2) - (m_SelectPlayerControl.Height / 2);
                // When the user picks, the handler sends the chosen picture to the server and
                // detaches the chooser.
                m_SelectPlayerControl.OnPlayerSelected +=m_SelectPlayerControl_OnPlayerSelected;
                m_SelectPlayerControl.Parent = m_MainForm;
                m_SelectPlayerControl.BringToFront();               
            }

            // Runs in both modes, so any open proposal is closed whenever the watch mode is set.
            if (m_ProposalControl.Visible)
            {
                m_ProposalControl.Close();
            }
        }

        /// <summary>
        /// Sends the chosen picture ID for the own player; the local picture changes later, when
        /// the server's reply reaches UpdatePlayerPicture.
        /// </summary>
        void m_SelectPlayerControl_OnPlayerSelected(object sender, PlayerPictureIdSelectedEventArgs e)
        {
            m_GameBusinessLogic.SendPlayerPictureMessage(m_Players.GetOwnPlayer().PlayerID, e.PlayerPictureId);
            m_SelectPlayerControl.Parent = null;
            m_SelectPlayerControl.Visible = false;
        }

        /// <summary>
        /// Asks every card layout to redraw itself from its card's current state.
        /// </summary>
        internal void RefreshCards()
        {
            foreach (CardLayout layout in m_CardsLayout)
            {
                layout.UpdateLayout();
                m_UsersList.UpdateLayout();
            }
        }

        /// <summary>
        /// Places every player's piece back on the card layout that matches the player's stored
        /// location, for example after a bulk state change.
        /// </summary>
        internal void RefreshPlayers()
        {
            foreach (int playerId in m_PlayersLayout.Keys)
            {
                PlayerLayout playerLayout = m_PlayersLayout[playerId];
                m_CardsLayout[playerLayout.Player.PlayerLocation].MovePlayer(playerLayout);                
            }
        }

        /// <summary>
        /// Raises OnUserAdded only if there are subscribers; a null check stands in for the empty
        /// event.
        /// </summary>
        internal void FireUserAddedEvent(int a_UserId)
        {
            if (OnUserAdded != null)
            {
                OnUserAdded(this, new AddRemoveUserEventArgs(a_UserId));
            }
        }

        /// <summary>
        /// Enables Start Game only for the owner, before the game starts, and only with at least
        /// two players. Example: the owner alone gives false, and the owner plus one guest gives
        /// true.
        /// </summary>
        internal void RefreshStartGameButton()
        {
            m_GameSettings.SetStartGameButton(m_GameOwner && !IsGameStarted && m_Players.Count > 1);

            if (m_GameOwner)
            {
                // The kicking helper is created once, before the game starts, and is detached and
                // uninitialised once the game is running, so kicking is available only in the
                // lobby.
                if (m_Kicking == null)
                {
                    if (!IsGameStarted)
                    {
                        m_Kicking = new KickingClass(this);
                        m_Kicking.OnKickClick += OnPlayerKickedClick;                        
                    }
                }
                else if (IsGameStarted)
                {
                    m_Kicking.OnKickClick -= OnPlayerKickedClick;  
                    m_Kicking.Uninitialize();
                }
            }
        }

        /// <summary>
        /// Forwards the chosen player's ID to the server; the removal itself arrives later as a
        /// server event.
        /// </summary>
        private void OnPlayerKickedClick(object sender, PlayerIdEventArgs e)
        {            
            m_GameBusinessLogic.SendKickPlayerMessage(e.PlayerId);
        }

        /// <summary>
        /// Compares references: true only when the current-turn player is the very Player object
        /// returned as this client's own player.
        /// </summary>
        internal bool IsYourTurn()
        {
            return m_Players.GetOwnPlayer() == GetCurrentPlayer();
        }

        /// <summary>
        /// Only the client whose turn it is sees the drawn card. Every client logs it; ShortText
        /// takes the current player's name as {0}, and the card's LogItem, when present, picks the
        /// richer log overload.
        /// </summary>
        private void OnPreOpenLuckCard(object sender, LuckCardEventArgs e)
        {
            if (m_CurrentTurn == m_PlayerID)
            {
                m_LuckyCardFrame.ShowCard(e.LuckCard, this.GetCurrentPlayer());
            }

            if (e.LuckCard.LogItem != null)
            {
                m_LogControl.AddLog(this.GetCurrentPlayer(), string.Format(e.LuckCard.ShortText, this.GetCurrentPlayer().PlayerName), e.LuckCard.LogItem);
            }
            else
            {
                m_LogControl.AddLog(string.Format(e.LuckCard.ShortText, this.GetCurrentPlayer().PlayerName), this.GetCurrentPlayer());
            }
        }

        /// <summary>
        /// Runs after the card's effect has been applied. Go-to-jail and parking cards leave only
        /// the End Turn button, and the countdown is reset on every client so all clients show the
        /// same time.
        /// </summary>
        private void OnPostOpenLuckCard(object sender, LuckCardEventArgs e)
        {
            bool showOnlyEndTurn = e.LuckCard is GoToJailLuckCard || e.LuckCard is ParkLuckCard;

            if (IsYourTurn())
            {
                m_PlayPanelFrame.SetButtons(showOnlyEndTurn);
            }

            m_Timing.SetTime(m_CurrentTurn, m_PlayPanelFrame.GetSetButtonTime(showOnlyEndTurn));
        }

        /// <summary>
        /// The base moves the player and reports whether the player passed Good Speed; the piece is
        /// then redrawn at its new square and the bonus is logged when it was passed.
        /// </summary>
        protected override bool HandleChangeLocationLuckCard(ChangeLocationLuckCard a_LuckCard)
        {
            bool passedGoodSpeed = base.HandleChangeLocationLuckCard(a_LuckCard);

            LocationChangeUpdateLayout();

            if (passedGoodSpeed)
            {
                AddGoodSpeedLog();
            }

            return passedGoodSpeed;
        }

        /// <summary>
        /// Same pattern as the location card, plus a log entry about the jump. The Good Speed entry
        /// is added first, so it comes before the jump entry in the log.
        /// </summary>
        public override bool MoveCurrentPlayerToNextTransportStation(int a_UserID)
        {            
            bool passedGoodSpeed = base.MoveCurrentPlayerToNextTransportStation(a_UserID);

            LocationChangeUpdateLayout();

            if (passedGoodSpeed)
            {
                AddGoodSpeedLog();
            }

            AddJumpToNextTransportStationLog();


            return passedGoodSpeed;
        }

        /// <summary>
        /// Refreshes the money and status list, plays the arrival sound and places the current
        /// player's piece on the card at the player's new location, without a step-by-step
        /// animation.
        /// </summary>
        private void LocationChangeUpdateLayout()
        {
            m_UsersList.UpdateLayout();
            PlaySound(MetaData.eSounds.PlayerMoveFinish);

            Player currentPlayer = GetCurrentPlayer();
            PlayerLayout playerLayout = GetPlayerLayoutByPlayer(currentPlayer);
            playerLayout.SetLocation(m_CardsLayout[currentPlayer.PlayerLocation]);
        }


        /// <summary>
        /// The card moves money, so only the player list needs a refresh.
        /// </summary>
        protected override void HandleGiveOrTakeLuckCard(GiveOrTakeLuckCard a_GiveOrTakeLuckCard)
        {
            base.HandleGiveOrTakeLuckCard(a_GiveOrTakeLuckCard);
            UpdatePlayersListLayout();
        }

        /// <summary>
        /// Calls GetBitmapAsGrey once for every card image at start-up; the results are not kept
        /// here, and the calls are made only for what ImageUtils does with them.
        /// </summary>
        private void AddGreyCardsToCache()
        {            
            for (int i = 0; i < m_CardsCount; i++)
            {
                ImageUtils.Instance.GetBitmapAsGrey(MetaData.Instance.GetCardImage(i));
            }
        }
        #endregion

        #region Gui

        /// <summary>
        /// The constructor order matters: base event hooks, then Layout (which builds every control
        /// and m_CardsLayout), then the grey image cache, then the timer and the translated texts.
        /// Any handler that runs later can assume these exist.
        /// </summary>
        internal GUIModule(MainForm a_MainForm, GameBusinessLogic a_GameBusinessLogic, bool a_RankedGame):base(false, a_RankedGame)
        {
            m_UseSound = true;
            // OnTurnStarted shows the right action panel for the own player; the max-dice-drop
            // event only adds a log entry.
            base.OnTurnStarted += OnTurnStartedEventHandler;
            base.CurrentPlayerGotIntoJailByMaxDiceDrops += new EventHandler(GUIModule_CurrentPlayerGotIntoJailByMaxDiceDrops);
            m_Watch = false;
            m_DealWithPlayer = null;

            m_GameEnd = false;

            m_MainForm = a_MainForm;
            m_GameBusinessLogic = a_GameBusinessLogic;
            Layout();
            AddGreyCardsToCache();

            m_LastCardDetailsShown = null;

            // The timer is created but not enabled here; StartGame or InitTiming turns it on.
            m_TimerList = new List<TimerObject>();
            m_Timer = new System.Windows.Forms.Timer();
            m_Timer.Tick += Timer_Tick;
            m_Timer.Interval = 1000;

            // PostActionEvent fires after a landing action has been resolved; see OnPostAction for
            // how the panel buttons and the countdown are chosen.
            PostActionEvent += new EventHandler(OnPostAction);
            base.PreOpenLuckCard += new EventHandler<LuckCardEventArgs>(OnPreOpenLuckCard);
            base.PostOpenLuckCard += new EventHandler<LuckCardEventArgs>(OnPostOpenLuckCard);

            m_RejectedYourOfferText = Translator.Translate("@Rejected Your Offer");
            m_MoneyTypeText = Translator.Translate("@MoneyType");
            m_PlayerInMinusText = Translator.Translate("@{0} is in minus");
            m_CancelProposalText = Translator.Translate("@{0} Canceled the proposal");
            m_ProposalNotActualText = Translator.Translate("@Proposal Not actual");
            m_PlayerIsBusyText = Translator.Translate("@Player is busy");
            m_YouAreBusyText = Translator.Translate("@You are busy");
           
            m_PlayerLostText = Translator.Translate("@{0} Lost the game!");
            m_PlayerLeftText = Translator.Translate("@{0} Left the game!");
            m_PlayerEnterParkingText = Translator.Translate("@{0} Enter Parking");
            m_VerdictText = Translator.Translate("@Verdict: Go to jail!");
            m_VerdictMaxDoubleText = Translator.Translate("@Max doubles allowed: Go to jail!");
            m_PlayerBoughtHotelText = Translator.Translate("@{0} Bought Hotel In {1}");
            m_PlayerBoughtHouseText = Translator.Translate("@{0} Bought House In {1}");
            m_PlayerUsedOutOfJailCardText = Translator.Translate("@{0} Used get out of jail card");
            m_PlayerGotOutOfJailMaximumTurnsText = Translator.Translate("@{0} got out of jail because the maximum turn in jail passed");
            m_PlayerPayedToGetOutOfJailText = Translator.Translate("@{0} payed and got out of jail");
            m_PlayerDroppedToGetOutOfJailText = Translator.Translate("@{0} dropped dice and got out of jail");
            m_SoldHouseInText = Translator.Translate("@{0} sold house in {1}");
            m_SoldHotelInText = Translator.Translate("@{0} sold hotel in {1}");
            m_AcceptedOfferText = Translator.Translate("@{0} Accepted Your offer");
        }

        /// <summary>
        /// Logs, with the jail icon, that the current player went to jail through too many doubles;
        /// the text is translated on each call.
        /// </summary>
        void GUIModule_CurrentPlayerGotIntoJailByMaxDiceDrops(object sender, EventArgs e)
        {
            Player currentPlayer = GetCurrentPlayer();
            m_LogControl.AddLog(currentPlayer, string.Format(Translator.Translate("@{0} got into jail by max dice drops"), currentPlayer.PlayerName), "JailIcon");
        }

        /// <summary>
        /// Runs once per second on the UI thread. It advances the turn countdown, shows the elapsed
        /// game time, then counts down every timed button.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            if (m_Timing != null)
            {
                m_Timing.timer_Tick(sender, e);
                // Elapsed time is measured from GameStartedTime and formatted by SecondsToTime.
                // Example: 125 seconds is passed as 125.
                m_MainForm.TimeLabel.Text = StringUtilities.SecondsToTime((int)DateTime.Now.Subtract(GameStartedTime).TotalSeconds);
            }

            // Walks the list from the end so that removing the entry at index leaves the entries
            // still to visit at the same positions.
            int index = m_TimerList.Count - 1;
            while (index >= 0)
            {
                TimerObject timerObject = m_TimerList[index];
                // Example for a 3-second timer: the text reads "Roll (2)" and then "Roll (1)"; on
                // the third tick the plain text returns and the button is clicked.
                timerObject.Seconds--;
                if (timerObject.Seconds == 0)
                {
                    (timerObject.Button as Control).Click -= TimedButton_Click;
                    (timerObject.Button as Control).Text = timerObject.OriginalText;
                    timerObject.Button.PerformClick();
                    m_TimerList.Remove(timerObject);
                }
                else
                {
                    (timerObject.Button as Control).Text = timerObject.OriginalText + " (" + timerObject.Seconds + ")";
                }
                --index;
            }
        }

        /// <summary>
        /// Stops all per-second work, both the turn countdown and the button countdowns, without
        /// clearing m_TimerList.
        /// </summary>
        internal void StopTimer()
        {
            m_Timer.Enabled = false;
        }


        /// <summary>
        /// Starts an auto-click countdown on a button. If the process command line contains
        /// /TestMode, every countdown is shortened to 1 second.
        /// </summary>
        internal void AddTimer(IButtonControl a_Button, string a_OriginalText, int a_Seconds)
        {
            if (Environment.CommandLine.Contains("/TestMode"))
            {
                a_Seconds = 1;
            }

            // A button that already has a countdown keeps its existing one; the new seconds and
            // text are ignored.
            if (FindTimerObjectByButton(a_Button) == null)
            {
                TimerObject timerObject = new TimerObject(a_Button, a_OriginalText, a_Seconds);
                m_TimerList.Add(timerObject);
                (a_Button as Control).Text = a_OriginalText + " (" + a_Seconds + ")";
                (a_Button as Control).Click += TimedButton_Click;
            }
        }

        /// <summary>
        /// Cancels a button's countdown and unhooks its handler, but leaves the button's text as it
        /// is; callers that need the plain text set it themselves.
        /// </summary>
        internal void RemoveTimer(IButtonControl a_Button)
        {
            TimerObject timerObject = FindTimerObjectByButton(a_Button);
            if (timerObject != null)
            {
                m_TimerList.Remove(timerObject);
                (a_Button as Control).Click -= TimedButton_Click;
            }
        }

        /// <summary>
        /// Runs when the user clicks a counting-down button. A Tag value of 1 marks a click that
        /// should not cancel: the Tag is reset to 0 and the countdown keeps running. Otherwise the
        /// text is restored and the countdown is dropped.
        /// </summary>
        void TimedButton_Click(object sender, EventArgs e)
        {
            TimerObject timerObject = FindTimerObjectByButton(sender as IButtonControl);
            if (timerObject != null)
            {
                Control button = timerObject.Button as Control;
                // The cast assumes that any Tag set on these buttons is an int.
                if (button.Tag != null && (int)button.Tag == 1) //Dont remove, just unselect
                {
                    button.Tag = 0;                   
                }
                else
                {
                    button.Text = timerObject.OriginalText;
                    button.Click -= TimedButton_Click;
                    m_TimerList.Remove(timerObject);
                }
            }
        }

        /// <summary>
        /// Linear search by reference; returns null when the button has no running countdown.
        /// </summary>
        internal TimerObject FindTimerObjectByButton(IButtonControl a_Button)
        {
            foreach (TimerObject timerObject in m_TimerList)
            {
                if (timerObject.Button == a_Button)
                {
                    return timerObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a proposal from another player
        /// </summary>
        /// <param name="a_SendProperties"></param>
        /// <param name="a_GetProperties"></param>
        /// <param name="a_PlayerID"></param>
        /// <param name="a_Money"></param>
        internal void GetProposalRequest(List<int> a_SendProperties, List<int> a_GetProperties, int a_PlayerID, int a_Money, bool a_AllowNegotiation)
        {
            // Records who is proposing, so further proposals are blocked (see OpenProposalControl)
            // and the cancel button appears once SetDealWith runs.
            m_DealWithPlayer = m_Players.GetPlayerByID(a_PlayerID);
            PlaySound(MetaData.eSounds.GotOfferRequest);
            m_ProposalControl.OpenInReceiverMode(m_Players.GetPlayerByID(a_PlayerID), a_AllowNegotiation, a_Money);
            // Positions below the board size are cards to highlight. Any larger position stands
            // for the get-out-of-jail card, which is added to the deal instead; both lists are
            // treated the same way.
            foreach (int position in a_SendProperties)
            {
                if (m_CardsLayout.Count > position)
                {
                    m_CardsLayout[position].SelectCard();
                }
                else
                {
                    m_ProposalControl.AddTakeOutOfJailToDeal();
                }
            }
            
            foreach (int position in a_GetProperties)
            {
                if (m_CardsLayout.Count > position)
                {
                    m_CardsLayout[position].SelectCard();
                }
                else
                {
                    m_ProposalControl.AddTakeOutOfJailToDeal();
                }
            }
        }

        /// <summary>
        /// Every client clears its pending deal, but only the player the cancel was aimed at closes
        /// the proposal window and sees who cancelled.
        /// </summary>
        internal void ProposalCanceled(int a_CancelingPlayerID, int a_PlayerToCancel)
        {
            SetDealWith(null);
            if (a_PlayerToCancel == m_Players.GetOwnPlayer().PlayerID)
            {
                m_ProposalControl.Close();
                MoneypolyBox.Show(string.Format(m_CancelProposalText, m_Players.GetPlayerByID(a_CancelingPlayerID).PlayerName), Translator.Translate("@Proposal Canceled"));
            }
        }


        /// <summary>
        /// Reasons are checked in a fixed order: a stale proposal first, then a busy target, then
        /// this player being busy, and only then a plain rejection.
        /// </summary>
        internal void ProposalRejected(int a_PlayerID, bool a_IsActual, bool a_IsBusy, bool a_YouAreBusy)
        {
            PlaySound(MetaData.eSounds.ElseOfferRejected);
            SetDealWith(null);
            if (!a_IsActual)
            {
                MoneypolyBox.Show(m_ProposalNotActualText);
            }
            else if (a_IsBusy)
            {
                MoneypolyBox.Show(m_PlayerIsBusyText);
            }
            else if (a_YouAreBusy)
            {
                MoneypolyBox.Show(m_YouAreBusyText);
            }
            else
            {
                // The rejecting player may already have left; the name then stays empty, so the
                // message starts with a space before the rejection text.
                Player specificPlayer = base.Players.GetPlayerByID(a_PlayerID);
                string specificPlayerName = "";
                if (specificPlayer != null)
                {
                    specificPlayerName = base.Players.GetPlayerByID(a_PlayerID).PlayerName;
                }
                MoneypolyBox.Show(
                    string.Format("{0} {1}", specificPlayerName, m_RejectedYourOfferText),
                    Translator.Translate("@Proposal Rejected"));
            }
        }

        /// <summary>
        /// Runs the same open-or-cancel check as the overload below, then asks the control to open
        /// for the given player.
        /// </summary>
        internal void OpenProposalControl(Player a_Player)
        {
            OpenProposalControl();
            m_ProposalControl.Open(a_Player);
        }

        /// <summary>
        /// When no deal is pending it opens a blank proposal. When a deal is pending it sends a
        /// cancel for that deal instead, which is how the cancel-propose button, sharing this
        /// handler, does its job.
        /// </summary>
        internal void OpenProposalControl()
        {
            if (!m_ProposalControl.Visible)
            {
                if (m_DealWithPlayer == null)
                {
                    m_ProposalControl.Open();
                }
                else
                {
                    m_GameBusinessLogic.SendProposalCancel(m_DealWithPlayer.PlayerID);
                }
            }
        }

        /// <summary>
        /// Acts only when the current player's money is below zero. Only the indebted player, on
        /// their own turn, gets the sell screen; every other client only gives the turn the
        /// total-sell countdown.
        /// </summary>
        internal void OpenTotalSellControlIfNeeded(int a_PlayerId)
        {
            Player currentPlayer = GetCurrentPlayer();

            if (currentPlayer != null && currentPlayer.Money < 0)
            {
                if (IsYourTurn() && m_Players.GetOwnPlayerID() == a_PlayerId)
                {
                    OpenTotalSellControl();
                }
                else
                {
                    m_Timing.SetTime(m_CurrentTurn, MetaData.Instance.GetTotalSellTime());
                }
            }
        }

        /// <summary>
        /// Any open proposal is closed and the pending deal is dropped locally, without a cancel
        /// message, so the sell screen is the only thing the player can work with.
        /// </summary>
        internal void OpenTotalSellControl()
        {
            if (m_ProposalControl.Visible)
            {
                m_ProposalControl.Close();
            }

            if (m_DealWithPlayer != null)
            {
                ShowProposeButton(true);
                SetDealWith(null);
            }

            m_SellScreen.BringToFront();
            m_SellScreen.ShowScreen(m_Players.GetOwnPlayer(), m_GameBusinessLogic, this);
        }
        #endregion

        #region GameModul

        /// <summary>
        /// After the base moves the rent, the payer, if it is this client's turn, sees the card,
        /// the owner and the amount. Every client logs the payment with both players attached and
        /// plays the payment sound.
        /// </summary>
        protected override void TransferMoneyBetweenPlayers(Player a_Player, PropertyCard a_PropertyCard)
        {
            base.TransferMoneyBetweenPlayers(a_Player, a_PropertyCard);
            Player otherPlayer = m_Players.GetPlayerByID(a_PropertyCard.OwnerID);

            if (m_PlayerID == m_CurrentTurn)
            {
                m_PlayPanelFrame.ShowText(String.Format(Translator.Translate("@You stepped on {0}, You paid {1} {2} {3}"), a_PropertyCard, otherPlayer.PlayerName, a_PropertyCard.CalculatePayment(), m_MoneyTypeText));
            }
            m_LogControl.AddLog(String.Format(Translator.Translate("@{0} paid {1} {2} {3}"), a_Player.PlayerName, otherPlayer.PlayerName, a_PropertyCard.CalculatePayment(), m_MoneyTypeText), a_Player, otherPlayer);
            PlaySound(MetaData.eSounds.GotMoneyFromPlayer);
        }

        /// <summary>
        /// Runs after a landing has been resolved. It refreshes money, logs a negative balance,
        /// then picks the buttons and the countdown for the square the player is on.
        /// </summary>
        private void OnPostAction(object sender, EventArgs e)
        {
            UpdatePlayersListLayout();

            Player currentPlayer = GetCurrentPlayer();
            if (currentPlayer.Money < 0)
            {
                m_LogControl.AddLog(currentPlayer, string.Format(m_PlayerInMinusText, currentPlayer.PlayerName), "MinusIcon");
            }

            Card card = m_Cards[currentPlayer.PlayerLocation];
            // Lucky-card squares are skipped because OnPostOpenLuckCard sets the buttons and the
            // time for them.
            if (!(card is LuckyCard))
            {
                // Only End Turn remains on a jail square the player is held on, or on the parking
                // lot.
                bool showOnlyEndTurn = (card is JailCard && currentPlayer.IsInJail) || card is ParkingLotCard;
                
                if (IsYourTurn())
                {
                    m_PlayPanelFrame.SetButtons(showOnlyEndTurn);
                }

                // Countdown choice: a player who is free gets the button time. A jailed player who
                // holds the out-of-jail card gets the after-jail time. Any other jailed player
                // gets a shorter time when there is nothing to do and the normal end-turn time
                // otherwise.
                if (!currentPlayer.IsInJail)
                {
                    m_Timing.SetTime(currentPlayer.PlayerID, m_PlayPanelFrame.GetSetButtonTime(showOnlyEndTurn));
                }
                else
                {
                    if (m_OutOfJailCard.OwnerID == currentPlayer.PlayerID)
                    {
                        m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime());
                    }
                    else
                    {
                        if (PlayerHasNothingToDo(currentPlayer))
                        {
                            m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnNothingToDoTime());
                        }
                        else
                        {
                            m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnTime());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a player to jail. Whether the player was already jailed is read before the base
        /// call changes it, because that flag picks both the verdict text and what the jail panel
        /// shows.
        /// </summary>
        public override void HandleGotoJailCard(Player a_Player, bool a_ShowLog)
        {
            bool InJailAlready = a_Player.IsInJail;
            base.HandleGotoJailCard(a_Player, a_ShowLog);
            PlaySound(MetaData.eSounds.PlayerGoToJail);

            CardLayout cardLayout = m_CardsLayout[a_Player.PlayerLocation];
            // The piece jumps straight to the player's new location without an animation.
            GetPlayerLayoutForPlayer(a_Player).SetLocation(cardLayout);

            if (a_Player.OwnPlayer)
            {                
                // An own player holding the out-of-jail card gets the jail panel with only the
                // get-out button. Without the card, the player sees a verdict: the max-doubles
                // text if already jailed, otherwise the normal verdict.
                if (PlayerHasOutOfJailCard(a_Player))
                {
                    m_PlayPanelFrame.Visible = false;
                    m_JailPlayPanelFrame.Visible = true;
                    m_JailPlayPanelFrame.ShowOnlyGetOutOfJailButton(InJailAlready);                    
                }
                else
                {
                    if (InJailAlready)
                    {
                        m_PlayPanelFrame.ShowText(m_VerdictMaxDoubleText);
                    }
                    else
                    {
                        m_PlayPanelFrame.ShowText(m_VerdictText);
                    }
                }                
            }

            // The countdown is reset here only when the card is held; otherwise the countdown is
            // left to OnPostAction.
            if (PlayerHasOutOfJailCard(a_Player))
            {
                m_Timing.SetTime(a_Player.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime());
            }

            if (a_ShowLog)
            {
                m_LogControl.AddLog(a_Player, string.Format(Translator.Translate("@{0} entered jail"), a_Player.PlayerName), "JailIcon");
            }
        }

        /// <summary>
        /// Logs the parking stop for everyone and shows the one-turn wait notice to the own player
        /// only.
        /// </summary>
        protected override void HandleParkingLotCard(Player a_Player)
        {
            base.HandleParkingLotCard(a_Player);
            m_LogControl.AddLog(a_Player, string.Format(m_PlayerEnterParkingText, a_Player.PlayerName), "ParkingLotIcon");
            if (a_Player.OwnPlayer)
            {
                m_PlayPanelFrame.ShowText(Translator.Translate("@Parking, wait here 1 turn"));
            }
        }

        /// <summary>
        /// After the base applies rent or other effects, only the client whose player landed
        /// reacts. The card is read again from m_Cards, so the owner checks see the state after the
        /// base call.
        /// </summary>
        protected override void HandlePropertyCard(Player a_Player, PropertyCard a_PropertyCard)
        {
            base.HandlePropertyCard(a_Player, a_PropertyCard);

            if (a_Player.PlayerID == m_PlayerID)
            {
                PropertyCard newCard = (PropertyCard)m_Cards[a_PropertyCard.CardIndex];
                if (newCard.OwnerID == PropertyCard.BANK)
                {
                    // Bank ownership means the property is for sale; the buy question is shown
                    // with the card's details.
                    AskPlayerToBuy(newCard); 
                }

                // Landing on an own transport station while holding all stations offers the jump
                // to the next one.
                if (newCard is TransportStation && (m_PlayerID == newCard.OwnerID))
                {
                    if (newCard.PlayerHasMonopol(this))
                    {
                        m_PlayPanelFrame.AskPlayerToJumpToNextTransportStation();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a take-or-get card. The log text and the player message are read before the base
        /// applies the card, so they describe the card as drawn.
        /// </summary>
        protected override void HandleTakeOrGetCard(Player a_Player, TakeOrGetCard a_TakeOrGetCard)
        {            
            string logMessage = string.Format(a_TakeOrGetCard.GetLogMessage(a_Player.PlayerName));
            string message = a_TakeOrGetCard.GetMessage();

            base.HandleTakeOrGetCard(a_Player, a_TakeOrGetCard);

            if (a_Player.OwnPlayer)
            {
                m_PlayPanelFrame.ShowText(message);
            }

            string icon = MetaData.Instance.GetCardLogIcon(a_TakeOrGetCard.CardIndex);

            // Cards without a log icon in MetaData use the plain log overload.
            if (icon == null)
            {
                m_LogControl.AddLog(logMessage, a_Player);
            }
            else
            {
                m_LogControl.AddLog(a_Player, logMessage, icon);
            }
        }

        /// <summary>
        /// Logs the purchase before the base records it. The layouts are refreshed afterwards, and
        /// the monopoly check runs after the base so that the new ownership counts.
        /// </summary>
        public override void BuyProperty(int a_UserID, int a_PropertyID)
        {
            PropertyCard newCard = (PropertyCard)m_Cards[a_PropertyID];
            Player buyingPlayer = m_Players.GetPlayerByID(a_UserID);

            string logMessage = newCard.GetBuyString(buyingPlayer.PlayerName);
            m_LogControl.AddLog(buyingPlayer, logMessage, "BuyPropertyIcon");

            base.BuyProperty(a_UserID, a_PropertyID);

            UpdatePlayersListLayout();
            m_CardsLayout[a_PropertyID].UpdateLayout();

            if (OnPropertyBought != null)
            {
                OnPropertyBought(this, new PropertyEventArgs(a_PropertyID));
            }

            // GetMonopolText takes the buyer's name as {0}.
            if (newCard.PlayerHasMonopol(this))
            {
                string monopolLogMessage = String.Format(newCard.GetMonopolText(), buyingPlayer.PlayerName);
                m_LogControl.AddLog(buyingPlayer, monopolLogMessage, "MonopolIcon");
            }

            PlaySound(MetaData.eSounds.BuyProperty);
        }

        /// <summary>
        /// Logs the deal with both players and applies it through the base, then clears the pending
        /// deal if either side of it was this client's partner.
        /// </summary>
        public override void ProposalAccept(int a_FromUserID, int a_ToUserID, List<int> a_SendProperties, List<int> a_GetProperties, int a_Money)
        {
            Player fromPlayer = m_Players.GetPlayerByID(a_FromUserID);
            Player toPlayer = m_Players.GetPlayerByID(a_ToUserID);

            m_LogControl.AddLog(string.Format(Translator.Translate("@{0} and {1} closed a deal"), fromPlayer.PlayerName, toPlayer.PlayerName), fromPlayer,  toPlayer, "DealIcon");
          
            base.ProposalAccept(a_FromUserID, a_ToUserID, a_SendProperties, a_GetProperties, a_Money);

            if (m_DealWithPlayer != null)
            {
                if (m_DealWithPlayer.PlayerID == a_FromUserID || m_DealWithPlayer.PlayerID == a_ToUserID)
                {
                    SetDealWith(null);
                }
            }

            List<int> allUpdatedCards = a_SendProperties;
            allUpdatedCards.AddRange(a_GetProperties);
            
            // Indexes beyond the board stand for the get-out-of-jail card; they have no layout, so
            // no indication is updated and no event is raised for them.
            foreach (int cardIndex in allUpdatedCards)
            {
                if (m_CardsLayout.Count > cardIndex)
                {
                    m_CardsLayout[cardIndex].UpdateUserIndication();
                    if (OnPropertyBought != null)
                    {
                        OnPropertyBought(this, new PropertyEventArgs(cardIndex));
                    }

                    if (OnPropertySold != null)
                    {
                        OnPropertySold(this, new PropertyEventArgs(cardIndex));
                    }
                }
            }

            // Several traded cards can complete the same group. Monopoly texts are compared so
            // that each distinct message is logged once.
            List<string> alreadySent = new List<string>();
            foreach (int cardIndex in allUpdatedCards)
            {
                PropertyCard currentCard = m_Cards[cardIndex] as PropertyCard;
                if (currentCard.PlayerHasMonopol(this))
                {
                    string logMessage = currentCard.GetMonopolText();
                    if (!alreadySent.Contains(logMessage))
                    {
                        alreadySent.Add(logMessage);
                        Player monopolPlayer = m_Players.GetPlayerByID(currentCard.OwnerID);
                        m_LogControl.AddLog(monopolPlayer, string.Format(logMessage, monopolPlayer.PlayerName), "MonopolIcon");
                    }
                }
            }

            m_UsersList.UpdateLayout();

            Player ownPlayer = m_Players.GetOwnPlayer();

            // Only the player who made the offer hears the accept sound and sees who accepted.
            if (ownPlayer != null && a_FromUserID == ownPlayer.PlayerID)
            {
                PlaySound(MetaData.eSounds.ProposalAccepted);
                MoneypolyBox.Show(string.Format(m_AcceptedOfferText, m_Players.GetPlayerByID(a_ToUserID).PlayerName), Translator.Translate("@Offer Accepted"));
            }            
        }

        /// <summary>
        /// Hooked to the chat receive event in Layout; only plays the chat sound, while the chat
        /// frame shows the message itself.
        /// </summary>
        void ReceiveChatMessage(object sender, ChatMessageEventArgs e)
        {
            PlaySound(MetaData.eSounds.ChatMessage);
        }
        #endregion

        #region OperationByButtonsClick

        /// <summary>
        /// Shows the kick notice, then leaves the game by clicking the main form's exit button.
        /// </summary>
        internal void KickYourSelf()
        {
            MoneypolyBox.Show(Translator.Translate("@You have been kicked from the game!"));
            MainForm.sMainForm.ExitButton.PerformClick();
        }

        internal void EndTurn()
        {
            m_PlayPanelFrame.EndTurn();
        }

        private void UpdatePlayersListLayout()
        {
            m_UsersList.UpdateLayout();
        }

        /// <summary>
        /// Puts the buy question on the play panel and shows the card's details next to it.
        /// </summary>
        internal void AskPlayerToBuy(PropertyCard a_PropertyCard)
        {
            m_PlayPanelFrame.AskQuestion(a_PropertyCard);
            ShowCardDetail(a_PropertyCard);
        }

        /// <summary>
        /// After the base stores the picture ID, the list and the piece picture are rebuilt. An
        /// open picture chooser is rebuilt too, so it reflects the pictures now stored on every
        /// player.
        /// </summary>
        public override void UpdatePlayerPicture(int a_PlayerID, int a_PlayerPictureID)
        {
            base.UpdatePlayerPicture(a_PlayerID, a_PlayerPictureID);
            UpdatePlayersListLayout();
            PlayerLayout playerLayout = GetPlayerLayoutForPlayer(m_Players.GetPlayerByID(a_PlayerID));            
            playerLayout.GeneratePlayerPicture();
            
            if (m_SelectPlayerControl != null && m_SelectPlayerControl.Visible)
            {
                m_SelectPlayerControl.RebuildControl(m_Players);
            }
        }

        /// <summary>
        /// Five houses stand for a hotel. When the card reaches five, the acting client's buy-house
        /// mode on that card is switched off because nothing more can be built.
        /// </summary>
        public override bool BuyHouse(int a_PropertyID)
        {
            bool succeeded = base.BuyHouse(a_PropertyID);

            if (m_PlayerID == m_CurrentTurn)
            {
                if (((HostPlace)m_Cards[a_PropertyID]).NumberOfHouses == 5)
                {
                    m_CardsLayout[a_PropertyID].BuyHouseMode = false;
                }
            }

            m_CardsLayout[a_PropertyID].UpdateLayout();
            m_UsersList.UpdateLayout();

            // The log is chosen from the count after the purchase: 5 is logged as a hotel and 1 to
            // 4 as a house. The buyer is the card's owner, not necessarily the current player.
            HostPlace currentCard = (HostPlace)m_Cards[a_PropertyID];
            Player buyingPlayer = m_Players.GetPlayerByID(currentCard.OwnerID);
            if (currentCard.NumberOfHouses == 5)
            {
                
                m_LogControl.AddLog(buyingPlayer, string.Format(m_PlayerBoughtHotelText, buyingPlayer.PlayerName, MetaData.Instance.GetStreet(currentCard.HostPlaceIndex)), "BuyHotelIcon");
            }
            else
            {
                m_LogControl.AddLog(buyingPlayer, string.Format(m_PlayerBoughtHouseText, buyingPlayer.PlayerName, MetaData.Instance.GetStreet(currentCard.HostPlaceIndex)), "BuyHouseIcon");
            }

            if (OnHouseBought != null)
            {
                OnHouseBought(this, new PropertyEventArgs(a_PropertyID));
            }

            PlaySound(MetaData.eSounds.BuyHouse);

            return succeeded;
        }

        /// <summary>
        /// When the last house is sold on the acting client's turn, sell-house mode on that card is
        /// turned off.
        /// </summary>
        public override bool SellHouse(int a_PropertyID)
        {
            bool succeeded = base.SellHouse(a_PropertyID);

            if (m_PlayerID == m_CurrentTurn)
            {
                if (((HostPlace) m_Cards[a_PropertyID]).NumberOfHouses == 0)
                {
                    m_CardsLayout[a_PropertyID].SellHouseMode = false;
                }
            }

            m_CardsLayout[a_PropertyID].UpdateLayout();
            m_UsersList.UpdateLayout();

            HostPlace soldCard = (HostPlace)m_Cards[a_PropertyID];
            Player sellingPlayer = m_Players.GetPlayerByID(soldCard.OwnerID);

            // A count of 4 after the sale means the count went from 5 to 4, so a hotel was sold;
            // any other count is logged as a house.
            if (soldCard.NumberOfHouses == 4)
            {
                m_LogControl.AddLog(sellingPlayer, string.Format(m_SoldHotelInText, sellingPlayer.PlayerName, MetaData.Instance.GetStreet(soldCard.HostPlaceIndex)), "SellHotelIcon");
            }
            else
            {
                m_LogControl.AddLog(sellingPlayer, string.Format(m_SoldHouseInText, sellingPlayer.PlayerName, MetaData.Instance.GetStreet(soldCard.HostPlaceIndex)), "SellHouseIcon");
            }

            if (OnHouseSold != null)
            {
                OnHouseSold(this, new PropertyEventArgs(a_PropertyID));
            }

            return succeeded;
        }

        /// <summary>
        /// The sell mode is turned off on the acting client. The log names the current-turn player
        /// as the seller.
        /// </summary>
        public override bool SellProperty(int a_PropertyID)
        {
            bool succeeded = base.SellProperty(a_PropertyID);

            if (m_PlayerID == m_CurrentTurn)
            {
                m_CardsLayout[a_PropertyID].SellPropertyMode = false;
            }

            m_CardsLayout[a_PropertyID].UpdateLayout();
            m_UsersList.UpdateLayout();

            Player currentPlayer = GetCurrentPlayer();
            PropertyCard soldCard = (PropertyCard)m_Cards[a_PropertyID];
            string logMessage = soldCard.GetSellString(currentPlayer.PlayerName);
            m_LogControl.AddLog(currentPlayer, logMessage, "SellPropertyIcon");

            if (OnPropertySold != null)
            {
                OnPropertySold(this, new PropertyEventArgs(a_PropertyID));

                // Nested in the subscriber check, so the lost-player end-time runs only when
                // OnPropertySold has subscribers and it is this client's turn.
                if (IsYourTurn())
                {
                    m_PlayPanelFrame.EndTimeIfPlayerLost();
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Builds every board control once. The form is hidden while controls are added and shown
        /// again only after EndInit, so the user never sees a half-built board.
        /// </summary>
        private void Layout()
        {
            //Form Layout
            m_MainForm.Visible = false;
            m_MainForm.BackColor = MetaData.Instance.GetFormColor("MainForm");

            // Last 10 messages
            m_ChatFrame = new ChatFrame(m_GameBusinessLogic, Players);
            m_ChatFrame.Name = "ChatFrame";
            // Chat messages go both to the chat frame for display and to this module for the
            // sound.
            m_GameBusinessLogic.OnChatMessageReceive += m_ChatFrame.OnChatMessageReceive;
            m_GameBusinessLogic.OnChatMessageReceive += this.ReceiveChatMessage;
            this.OnUserAdded += m_ChatFrame.OnPlayerAdded;
            this.OnUserRemoved += m_ChatFrame.OnPlayerRemoved;

            m_ChatFrame.Parent = m_MainForm; //Last 10 messages

            //Player Over Controls
            m_UsersList = new UserList(m_Players, m_GameBusinessLogic, m_MainForm, this);
            m_UsersList.Name = "UsersList";
            this.OnUserAdded += m_UsersList.OnPlayerAdded;
            this.OnUserRemoved += m_UsersList.OnPlayerRemoved;

            //Roll Dice and End Turn
            m_PlayPanelFrame = new PlayPanelFrame(m_GameBusinessLogic, this);
            m_PlayPanelFrame.Name = "PlayPanelFrame";
            // The normal play panel and the jail panel share the same spot at Top 300, and SetTurn
            // keeps at most one of them visible.
            m_PlayPanelFrame.Top = 300;
            m_PlayPanelFrame.Visible = false;
            m_PlayPanelFrame.Parent = m_MainForm; //Roll Dice and End Turn

            //Roll for Double or Get the F out..
            m_JailPlayPanelFrame = new JailPlayPanelFrame(m_GameBusinessLogic, this);
            m_JailPlayPanelFrame.Name = "JailPlayPanelFrame";
            m_JailPlayPanelFrame.Top = 300;
            m_JailPlayPanelFrame.Visible = false;
            m_JailPlayPanelFrame.Parent = m_MainForm; //Roll for Double or Get the F out..

            // The jail panel reports when its dice animation ends, and the outcome is logged only
            // then.
            m_JailPlayPanelFrame.EndKubeAnimationEvent += new EventHandler(m_JailPlayPanelFrame_EndKubeAnimationEvent);
            
            //Propose, People who waiting.
            m_GameSettings = new GameSettingsFrame(m_GameBusinessLogic, Players);
            m_GameSettings.Name = "GameSettings";
            m_GameSettings.Top = 430;
            m_GameSettings.Parent = m_MainForm; //Propose, People who waiting.

            m_ProposeButton = new StateButton();
            m_ProposeButton.Size = new System.Drawing.Size(135, 43);
            m_ProposeButton.Name = "ProposeButton";
            m_ProposeButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            m_ProposeButton.ForeColor = System.Drawing.Color.White;
            // The propose and cancel buttons have the same size and position; visibility decides
            // which one the user sees.
            m_ProposeButton.Top = 640;
            m_ProposeButton.Left = 535;
            m_ProposeButton.Visible = false;
            m_ProposeButton.Click += ProposeButton_Click;
            m_ProposeButton.Parent = m_MainForm; 

            m_CancelProposeButton = new StateButton();
            m_CancelProposeButton.Size = new System.Drawing.Size(135, 43);
            m_CancelProposeButton.Name = "CancelProposeButton";
            m_CancelProposeButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            m_CancelProposeButton.ForeColor = System.Drawing.Color.White;
            m_CancelProposeButton.Top = 640;
            m_CancelProposeButton.Left = 535;
            m_CancelProposeButton.Visible = false;
            m_CancelProposeButton.Click += ProposeButton_Click;
            m_CancelProposeButton.Parent = m_MainForm;

            m_BankRubButton
                = new StateButton();
            m_BankRubButton.Name = "BankRubButton";
            m_BankRubButton.Size = new System.Drawing.Size(135, 43);
            m_BankRubButton.Font = new System.Drawing.Font("Arial",9F, System.Drawing.FontStyle.Bold);
            m_BankRubButton.ForeColor = System.Drawing.Color.White;
            m_BankRubButton.Top = 640;
            m_BankRubButton.Left = 844;
            m_BankRubButton.Visible = false;
            // Bank-rub asks for confirmation before the server is told.
            m_BankRubButton.Click += new EventHandler(m_BankRubButton_Click);
            m_BankRubButton.Parent = m_MainForm; 
           

            m_PlayersDetailsButton = new StateButton();
            m_PlayersDetailsButton.Size = new System.Drawing.Size(135, 43);
            m_PlayersDetailsButton.Name = "PlayersDetailsButton";
            m_PlayersDetailsButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            m_PlayersDetailsButton.ForeColor = System.Drawing.Color.White;
            m_PlayersDetailsButton.Top = 640;
            m_PlayersDetailsButton.Left = 694;
            m_PlayersDetailsButton.Visible = false;
            m_PlayersDetailsButton.Click += new EventHandler(m_PlayersDetailsButton_Click);
            m_PlayersDetailsButton.Parent = m_MainForm; 

            //Log Control
            m_LogControl = new LogControl();
            m_LogControl.Name = "LogControl";
            m_LogControl.Top = 348;
            m_LogControl.Left = 480;
            m_LogControl.Width = 395;
            m_LogControl.Height = 144;
            m_LogControl.Parent = m_MainForm; //Log Control
            
            // Filled by AddPlayer as players arrive; it must exist before any player is added.
            m_PlayersLayout = new Dictionary<int, PlayerLayout>();

            //Card Details.
            m_CardDetail = CreateCardDetailsFrame();
            m_CardDetail.Name = "CardDetails";

            m_LuckyCardFrame = new LuckyCardFrame();
            m_LuckyCardFrame.Name = "LuckyCardFrame";
            m_LuckyCardFrame.Visible = false;

            // Created before CardsLayout, because every CardLayout receives this proposal control.
            m_ProposalControl = new ProposalControl(this, m_GameBusinessLogic);

            m_SellScreen = new TotalSellScreen();
            m_SellScreen.Visible = false;
            m_SellScreen.Parent = m_MainForm;
            m_SellScreen.Left = (m_MainForm.Width / 2) - (m_SellScreen.Width / 2);
            m_SellScreen.Top = (m_MainForm.Height / 2) - (m_SellScreen.Height / 2);

            m_ProposalControl.Name = "ProposalControl";
            m_ProposalControl.Hide();
            m_ProposalControl.Parent = m_MainForm;
            m_ProposalControl.Left = 458;
            m_ProposalControl.Top = 101;

            // Card layouts bring themselves to the front as they are created, so the proposal
            // control is raised afterwards to stay above the board.
            CardsLayout();
            m_ProposalControl.BringToFront();

            m_UseSoundPictureBox = new PictureBox();
            m_UseSoundPictureBox.Name = "UseSoundPictureBox";
            m_UseSoundPictureBox.Parent = m_MainForm;
            m_UseSoundPictureBox.Left = 270;
            m_UseSoundPictureBox.Top = 80;
            m_UseSoundPictureBox.Height = 35;
            m_UseSoundPictureBox.Width = 35;
            m_UseSoundPictureBox.Cursor = Cursors.Hand;
            SetUseSoundPicture();
            m_UseSoundPictureBox.Click += m_UseSoundPictureBox_Click;

            GUIUtilities.ArrangeControl(m_MainForm);

            m_MainForm.EndInit();

            m_MainForm.Visible = true;
        }

        /// <summary>
        /// Flips sound on or off and swaps the speaker icon to match.
        /// </summary>
        void m_UseSoundPictureBox_Click(object sender, EventArgs e)
        {
            m_UseSound = !m_UseSound;
            SetUseSoundPicture();
        }

        /// <summary>
        /// Opens a confirmation box that receives the bank-rub send method and a null second
        /// callback.
        /// </summary>
        void m_BankRubButton_Click(object sender, EventArgs e)
        {
            YesNoBox bankRubbingBox = new YesNoBox(m_GameBusinessLogic.SendBankRubMessage, null, "@Are you sure that you want to bank rub?");
            bankRubbingBox.Show();
        }

        internal void AddLogFilterButtons()
        {
        }

        /// <summary>
        /// Filters the log to the Player stored in the clicked button's Tag. Clicking the button
        /// that is already selected does nothing; otherwise the highlight moves from the previous
        /// button to this one.
        /// </summary>
        void button_Click(object sender, EventArgs e)
        {            
            StateButton currentButton = sender as StateButton;

            if (m_LastSelectedLogButton == currentButton)
                return;

            Player currentPlayer = currentButton.Tag as Player;

            m_LogControl.Filter(currentPlayer);
            currentButton.RegularImage = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetFocusedLogButton());
            currentButton.ForeColor = Color.White;
            m_LastSelectedLogButton.RegularImage = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetUnfocusedLogButton());
            m_LastSelectedLogButton.ForeColor = Color.Black;
            m_LastSelectedLogButton = currentButton;
        }

        /// <summary>
        /// Opens the players' details form, which opens only when none is already open.
        /// </summary>
        void m_PlayersDetailsButton_Click(object sender, EventArgs e)
        {
            ShowPlayerFullDetailsForm();
        }

        /// <summary>
        /// Loads the card into the details frame and marks its layout as showing details, then
        /// clears the mark on the previously shown card.
        /// </summary>
        internal void ShowCardDetail(Card a_Card)
        {
            m_CardDetail.SetRelatedCard(a_Card);

            CardLayout cardLayout = m_CardsLayout[a_Card.CardIndex];
            cardLayout.DetailsShown = true;

            if (m_LastCardDetailsShown != null)
            {
                m_LastCardDetailsShown.DetailsShown = false;
            }

            m_LastCardDetailsShown = cardLayout;
        }

        /// <summary>
        /// The details frame starts hidden and sits at a fixed spot on the main form.
        /// </summary>
        private CardDetails.CardDetails CreateCardDetailsFrame()
        {
            CardDetails.CardDetails cardDetails = new CardDetails.CardDetails(this, m_GameBusinessLogic);
            cardDetails.Visible = false;
            cardDetails.Parent = m_MainForm;
            cardDetails.Left = 580;
            cardDetails.Top = 10;

            return cardDetails;
        }

        /// <summary>
        /// Creates one layout per card in index order, each placed by MetaData's position for that
        /// card, so m_CardsLayout[i] matches m_Cards[i].
        /// </summary>
        private void CardsLayout()
        {
            m_CardsLayout = new List<CardLayout>();
            for (int i = 0; i < m_CardsCount; i++)
            {
                var card = m_Cards[i];

                LocationAndSize cardLocation = MetaData.Instance.GetCardLocationAndSize(card.CardIndex);

                CardLayout cardLayout = new CardLayout(card, m_GameBusinessLogic, Players, this, m_ProposalControl, cardLocation.OwnerIndicatorLocation, m_MainForm);
                cardLayout.Top = cardLocation.Top;
                cardLayout.Left = cardLocation.Left;

                m_CardsLayout.Add(cardLayout);
                cardLayout.BackgroundImageLayout = ImageLayout.Stretch;
                cardLayout.BringToFront();
            }
        }


        /// <summary>
        /// The base tells whether the player can only end the turn, and that flag is passed through
        /// to the normal play panel.
        /// </summary>
        internal void OnTurnStartedEventHandler(object sender, TurnChangedEventArgs e)
        {
            ShowPlayPanelFrame(e.PlayerCanOnlyEndTurn);
        }

        /// <summary>
        /// Plays the turn sound, then shows the jail panel if the own player is jailed, otherwise
        /// the normal panel.
        /// </summary>
        private void ShowPlayPanelFrame(bool a_ShowOnlyEndTurn)
        {
            PlaySound(MetaData.eSounds.PlayerEndTurn);

            if (m_Players.GetOwnPlayer().IsInJail)
            {
                m_JailPlayPanelFrame.StartTurn();
                m_JailPlayPanelFrame.Visible = true;
            }
            else
            {
                m_PlayPanelFrame.StartTurn(a_ShowOnlyEndTurn);
                m_PlayPanelFrame.Visible = true;
            }
        }

        /// <summary>
        /// Countdown for the start of a turn: a jailed player gets the jail dice time. A player
        /// just released after the maximum jail turns gets the end-turn-only time, and everyone
        /// else gets the dice-roll time.
        /// </summary>
        private int GetTime()
        {
            if (GetCurrentPlayer().IsInJail)
            {
                return MetaData.Instance.GetDropDiceJailTime();
            }
            else
            {
                if (m_GotOutOfJailByMaxTurns)
                {
                    return m_PlayPanelFrame.GetSetButtonTime(true);
                }
                else
                {
                    return m_PlayPanelFrame.GetDropDiceTime();
                }
            }            
        }

        /// <summary>
        /// Called when observer joined the game
        /// </summary>
        public void ObserverJoined()
        {
            // The log entry has no players attached, only the observer icon.
            m_LogControl.AddLog(Translator.Translate("@Observer joined"), null, null, "ObserverJoinedIcon");
        }

        /// <summary>
        /// called when observer left the game
        /// </summary>
        public void ObserverLeft()
        {
            m_LogControl.AddLog(Translator.Translate("@Observer Left"), null, null, "ObserverLeftIcon");
        }

        /// <summary>
        /// Starts the game. SetTurn calls m_Timing.SetTime, so m_Timing is created before
        /// base.StartGame runs.
        /// </summary>
        public override void StartGame(int a_StartPlayerID)
        {
            m_Timing = new TimingClass(this); 
            base.StartGame(a_StartPlayerID);
            m_ProposalControl.OwnPlayer = m_Players.GetOwnPlayer();

            // Highlights the starting player's piece; the indexer assumes the ID is already in
            // m_PlayersLayout.
            m_PlayersLayout[a_StartPlayerID].Active = true;

            m_GameSettings.Hide();
            if (!m_Watch)
            {
                m_ProposeButton.Visible = true;                               
                m_BankRubButton.Visible = true;
                m_BankRubButton.BringToFront();
            }

            // The clock starts here; the roster copied next is what the log keeps for the rest of
            // the game.
            m_Timer.Enabled = true;
            m_OriginalPlayers = m_Players.Clone();
            m_LogControl.Players = m_OriginalPlayers;            

            PlaySound(MetaData.eSounds.GameStart);
            AddLogFilterButtons();
        }

        /// <summary>
        /// A value of -1 means no turn has been set yet, so there is no previous player to
        /// deactivate. A previous player left with negative money loses at this point.
        /// </summary>
        public override void SetTurn(int a_PlayerTurnID)
        {
            if (m_CurrentTurn != -1)
            {
                Player lastPlayer = GetCurrentPlayer();
                if (lastPlayer != null)
                {
                    PlayerLayout lastPlayerLayout = GetPlayerLayoutForPlayer(lastPlayer);
                    if (lastPlayerLayout != null)
                    {
                        lastPlayerLayout.Active = false;
                    }

                    if (lastPlayer.Money < 0)
                    {
                        PlayerLost(lastPlayer);
                    }
                }
            }
            m_MainForm.HideDice();

            base.SetTurn(a_PlayerTurnID);

            // The countdown uses the new current player, so it runs after base.SetTurn has changed
            // the turn.
            m_Timing.SetTime(CurrentTurn, GetTime());

            PlayerLayout currentPlayerLayout = GetPlayerLayoutForPlayer(GetCurrentPlayer());
            currentPlayerLayout.Active = true;

            if (m_CurrentTurn == m_Players.GetOwnPlayerID())
            {
                if (OnTurnStart != null)
                {
                    OnTurnStart(this, EventArgs.Empty);
                }
            }
            else
            {
                if (OnTurnEnd != null)
                {
                    OnTurnEnd(this, EventArgs.Empty);
                }
            }

            // Each client shows a panel only on its own turn: the jail panel if its player is
            // jailed, otherwise the play panel.
            m_PlayPanelFrame.Visible = a_PlayerTurnID == m_PlayerID && !m_Players.GetOwnPlayer().IsInJail;
            m_JailPlayPanelFrame.Visible = a_PlayerTurnID == m_PlayerID && m_Players.GetOwnPlayer().IsInJail;

            m_UsersList.SetTurn(a_PlayerTurnID);

            // A new blink thread is started on every turn change; it stops by itself once the dice
            // are dropped or the game ends.
            Thread playerBlink = new Thread(PlayerBlink);
            playerBlink.Start();
        }

        /// <summary>
        /// The base is always told not to play a sound, and the sound is played here when
        /// requested. Every new piece starts on card 0.
        /// </summary>
        protected override void AddPlayer(Player a_Player, bool a_PlaySound)
        {
            base.AddPlayer(a_Player, false);

            if (a_PlaySound)
            {
                PlaySound(MetaData.eSounds.PlayerEnterGame);
            }

            PlayerLayout playerLayout = new PlayerLayout();
            playerLayout.SetRelatedPlayer(a_Player, this, false);
            playerLayout.SetLocation(m_CardsLayout[0]);
            // Dictionary.Add throws if the player ID is already present.
            m_PlayersLayout.Add(a_Player.PlayerID, playerLayout);
        }

        /// <summary>
        /// After the base creates the player, listeners are told and the start button is
        /// re-evaluated, because the player count changed.
        /// </summary>
        public override Player AddPlayer(int a_PlayerID, int a_PlayerPK, string a_PlayerName, int a_PlayerPictureID, int a_RealMoney, int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
        {
            Player player = base.AddPlayer(a_PlayerID, a_PlayerPK, a_PlayerName, a_PlayerPictureID, a_RealMoney, a_PlayerPoints, a_PlayerRanking, a_PlayerSecondaryPoints, a_PlayerSecondaryRanking);
            FireUserAddedEvent(a_PlayerID);
            RefreshStartGameButton();
            return player;
        }

        /// <summary>
        /// Removing the own player switches this client to watch mode first. The piece is then
        /// taken off its card and the dictionary, and listeners are told.
        /// </summary>
        protected override void RemovePlayer(Player a_Player)
        {
            if (a_Player == m_Players.GetOwnPlayer())
            {
                SetWatchMode(true);
            }

            base.RemovePlayer(a_Player);

            if (m_DealWithPlayer == a_Player)
            {
                SetDealWith(null);
            }

            PlayerLayout playerLayout = GetPlayerLayoutForPlayer(a_Player);           
            m_PlayersLayout.Remove(a_Player.PlayerID);

            (playerLayout.Parent as CardLayout).FreePlayer(playerLayout);
            playerLayout.Parent = null;
            UpdateAllCardsLayout();
            
            if (OnUserRemoved != null)
            {
                OnUserRemoved(this, new AddRemoveUserEventArgs(a_Player.PlayerID));
            }

            // Ownership passes down the list: if the own player is now first, this client becomes
            // the game owner and the start and kick controls are re-evaluated.
            Player ownPlayer = m_Players.GetOwnPlayer();
            if (ownPlayer != null && m_Players[0] == ownPlayer)
            {
                m_GameOwner = true;
            }

            RefreshStartGameButton();
        }

        /// <summary>
        /// Opens the ban form as a dialog owned by the main form, which blocks the form until it is
        /// closed.
        /// </summary>
        internal void OpenBanPlayerForm(Player a_Player)
        {
            BanPlayerForm banPlayerForm = new BanPlayerForm(a_Player, m_GameBusinessLogic);
            banPlayerForm.ShowDialog(m_MainForm);
        }

        /// <summary>
        /// Players still at picture ID 0 had not chosen a picture yet, so their departure is not
        /// logged. The player is removed either way, and an open picture chooser is rebuilt.
        /// </summary>
        internal void PlayerDisconnect(int a_PlayerId)
        {
            Player player = m_Players.GetPlayerByID(a_PlayerId);
            if (player.PlayerPictureID != 0)
            {
                m_LogControl.AddLog(player, string.Format(m_PlayerLeftText, player.PlayerName), "PlayerQuit");
            }
            RemovePlayer(player);

            if (m_SelectPlayerControl != null && m_SelectPlayerControl.Visible)
            {
                m_SelectPlayerControl.RebuildControl(m_Players);
            }
        }

        /// <summary>
        /// Switches to watch mode and stops the clock and the button countdowns, then logs the end
        /// of the game.
        /// </summary>
        internal void GameOver()
        {
            SetWatchMode(true);
            m_Timer.Enabled = false;
            m_LogControl.AddLog(Translator.Translate("@Game over"), null, null, "GameEndIcon");
        }

        /// <summary>
        /// A player still in the game is logged as having left, and one already out as having lost.
        /// base.PlayerLost is called directly, so this override's own lost log and pop-up do not
        /// run as well.
        /// </summary>
        internal void PlayerBankRubbed(int a_PlayerId)
        {
            Player bankRubPlayer = m_Players.GetPlayerByID(a_PlayerId);
            if (PlayerStillInTheGame(bankRubPlayer.PlayerID))
            {
                m_LogControl.AddLog(bankRubPlayer, string.Format(m_PlayerLeftText, bankRubPlayer.PlayerName), "PlayerQuit");
            }
            else
            {
                m_LogControl.AddLog(bankRubPlayer, string.Format(m_PlayerLostText, bankRubPlayer.PlayerName), "PlayerLost");
            }
            base.PlayerLost(bankRubPlayer);
        }

        public override void PlayerLost(Player a_Player)
        {
            // Both values are read before the base call, because the base may take the player's
            // properties away.
            bool ownPlayer = a_Player == m_Players.GetOwnPlayer();
            bool hasCards = GetPlayerCards(a_Player).Count > 0;            
            
            base.PlayerLost(a_Player);
            m_LogControl.AddLog(a_Player, string.Format(m_PlayerLostText, a_Player.PlayerName), "PlayerLost");

            // Only the losing player sees a pop-up, worded by whether they owned any property when
            // they lost.
            if (ownPlayer)
            {
                if (hasCards)
                {
                    MoneypolyBox.Show(Translator.Translate("@You lost the game, you got properties"), Translator.Translate("@You Lost"));
                }
                else
                {
                    MoneypolyBox.Show(Translator.Translate("@You lost the game, you dont have properties"), Translator.Translate("@You Lost"));
                }
            }
        }

        /// <summary>
        /// Other clients show the roll on the main form. The play panel receives the values on
        /// every client.
        /// </summary>
        public override bool DropDice(bool a_GivenDice, ref int a_FirstDice, ref int a_SecondDice)
        {
            bool doubleDice = base.DropDice(a_GivenDice, ref a_FirstDice, ref a_SecondDice);

            if (!IsYourTurn())
            {
                m_MainForm.SetDice(a_FirstDice, a_SecondDice);
            }

            m_PlayPanelFrame.SetDice(a_FirstDice, a_SecondDice);
            return doubleDice;
        }

        /// <summary>
        /// Starts the move without applying it. Server messages are suspended and a worker thread
        /// animates the piece; EndOfPlayerAnimation later applies base.MovePlayerByCount on the UI
        /// thread and resumes the messages.
        /// </summary>
        public override void MovePlayerByCount(Player a_Player, int a_MoveCount)
        {
            int newPosition = a_Player.PlayerLocation;
            newPosition += a_MoveCount;
            while (newPosition >= m_CardsCount)
            {
                newPosition -= m_CardsCount;
            }

            // Stored in fields because the thread start method takes no arguments; PlayerAnimation
            // reads them back.
            m_AnimatedPlayer = a_Player;
            m_MoveCount = a_MoveCount;

            m_GameBusinessLogic.SuspendMessages();
            Thread animatePlayerMove = new Thread(PlayerAnimation);
            animatePlayerMove.Start();
        }

        /// <summary>
        /// The three release paths (card, maximum turns, payment) share the same pattern: hide the
        /// jail buttons for the acting player, add one second to the after-jail countdown, redraw
        /// the piece, log and play the release sound.
        /// </summary>
        public override void GetOutOfJailByCard()
        {
            base.GetOutOfJailByCard();

            Player currentPlayer = GetCurrentPlayer();

            if (IsYourTurn())
            {
                m_JailPlayPanelFrame.PlayButtonsVisible(false, false);
            }

            m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime() + 1);
            RefreshCurrentPlayerLocation();
            m_LogControl.AddLog(currentPlayer, string.Format(m_PlayerUsedOutOfJailCardText, currentPlayer.PlayerName), "OutOfJailIcon");
            PlaySound(MetaData.eSounds.GetOutOfJailByKubes);
        }

        public override void GetOutOfJailByMaxTurns(Player a_Player)
        {
            // The release notice goes to the own player only; the log entry is added on every
            // client.
            base.GetOutOfJailByMaxTurns(a_Player);
            if (a_Player.OwnPlayer)
            {
                m_PlayPanelFrame.ShowText(Translator.Translate("@You got out of jail because the max turns in jail passed"));
            }
            m_Timing.SetTime(a_Player.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime() + 1);
            RefreshCurrentPlayerLocation();
            m_LogControl.AddLog(a_Player, string.Format(m_PlayerGotOutOfJailMaximumTurnsText, a_Player.PlayerName), "OutOfJailIcon");
            PlaySound(MetaData.eSounds.GetOutOfJailByKubes);
        }

        public override void GetOutOfJailByPayment()
        {
            base.GetOutOfJailByPayment();

            Player currentPlayer = GetCurrentPlayer();

            if (IsYourTurn())
            {
                m_JailPlayPanelFrame.PlayButtonsVisible(false, false);
            }

            m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime() + 1);
            RefreshCurrentPlayerLocation();
            // Paying changes money, so the player list is refreshed as well.
            m_UsersList.UpdateLayout();

            m_LogControl.AddLog(currentPlayer, string.Format(m_PlayerPayedToGetOutOfJailText, currentPlayer.PlayerName), "OutOfJailIcon");
            PlaySound(MetaData.eSounds.GetOutOfJailByKubes);
        }
        
        /// <summary>
        /// Other clients log the outcome at once. The acting client first plays the dice animation,
        /// and the outcome is logged when EndKubeAnimationEvent fires.
        /// </summary>
        public override bool GetOutOfJailByKubes(List<int> a_Kubes)
        {
            bool getOutOfJailByKubes = base.GetOutOfJailByKubes(a_Kubes);

            Player currentPlayer = GetCurrentPlayer();

            if (!IsYourTurn())
            {
                PostGetOutJailByKubesMessage(currentPlayer);
            }
            else
            {
                m_JailPlayPanelFrame.PlayKubesAnimation(a_Kubes);
            }
            m_Timing.SetTime(currentPlayer.PlayerID, MetaData.Instance.GetEndTurnAfterJailTime() + 1);

            return getOutOfJailByKubes;
        }

        /// <summary>
        /// Fires when the jail dice animation ends on this client, and logs the outcome for the own
        /// player.
        /// </summary>
        void m_JailPlayPanelFrame_EndKubeAnimationEvent(object sender, EventArgs e)
        {
            PostGetOutJailByKubesMessage(m_Players.GetOwnPlayer());
        }

        /// <summary>
        /// Still jailed means the roll failed, which is logged without an icon. Otherwise the piece
        /// is moved off the jail square and the release is logged.
        /// </summary>
        private void PostGetOutJailByKubesMessage(Player a_Player)
        {
            if (a_Player.IsInJail)
            {
                m_LogControl.AddLog(string.Format(Translator.Translate("@{0} didnt get out of jail"), a_Player.PlayerName), a_Player);
            }
            else
            {
                PlaySound(MetaData.eSounds.GetOutOfJailByKubes);
                RefreshCurrentPlayerLocation();
                m_LogControl.AddLog(a_Player, string.Format(m_PlayerDroppedToGetOutOfJailText, a_Player.PlayerName), "OutOfJailIcon");
            }
        }

        /// <summary>
        /// Places the current player's piece on the card at the player's current location.
        /// </summary>
        private void RefreshCurrentPlayerLocation()
        {
            Player currentPlayer = GetCurrentPlayer();
            PlayerLayout playerLayout = GetPlayerLayoutByPlayer(currentPlayer);
            m_CardsLayout[currentPlayer.PlayerLocation].MovePlayer(playerLayout);
        }

        /// <summary>
        /// Runs on a worker thread. It steps the piece one card at a time from its current location
        /// to the target and then hands control back to the UI thread.
        /// </summary>
        private void PlayerAnimation()
        {
            int CurrentPlayerLocation = m_AnimatedPlayer.PlayerLocation;
            int LocationToAdvance = m_AnimatedPlayer.PlayerLocation + m_MoveCount;
            PlayerLayout playerLayout = GetPlayerLayoutForPlayer(m_AnimatedPlayer);

            bool passedGoodSpeed = false;

            // Finds the target square and whether Good Speed was passed. Example with 40 cards:
            // from 37 moving 5 gives 42, then 2, passed. From 35 moving 5 gives 40, then 0:
            // landing exactly on Good Speed does not count as passing it.
            while (LocationToAdvance >= m_CardsLayout.Count)
            {
                LocationToAdvance -= m_CardsLayout.Count;
                passedGoodSpeed = LocationToAdvance != 0;
            }

            // There is a short pause before the first step, then 100 ms per card.
            Thread.Sleep(350);
            PlaySound(MetaData.eSounds.PlayerMove);

            while (CurrentPlayerLocation != LocationToAdvance)
            {
                ++CurrentPlayerLocation;
                if (CurrentPlayerLocation >= m_CardsLayout.Count)
                {
                    CurrentPlayerLocation = 0;

                    if (passedGoodSpeed)
                    {
                        // The log is written through BeginInvoke, so the entry is added on the
                        // control's UI thread rather than this worker thread.
                        m_LogControl.BeginInvoke(new EmptyDelegate(AddGoodSpeedLog));
                    }
                }

                CardLayout cardLayout = m_CardsLayout[CurrentPlayerLocation];
                playerLayout.SetLocation(cardLayout);
                Thread.Sleep(100);
            }

            
            // The final step is posted to the form only while it still exists; if the form has
            // been disposed, the move is never applied.
            if (!m_MainForm.IsDisposed)
            {
                m_MainForm.BeginInvoke(new MovePlayerByCountDelegate(EndOfPlayerAnimation), m_AnimatedPlayer, m_MoveCount);
            }
           
        }

        /// <summary>
        /// The log icon is taken from the card the player now stands on.
        /// </summary>
        private void AddJumpToNextTransportStationLog()
        {
            Player player = GetCurrentPlayer();
            string logMessage = string.Format(Translator.Translate("@{0} Player jumped to next transport station"), player.PlayerName);
            string icon = MetaData.Instance.GetCardLogIcon(player.PlayerLocation);
            m_LogControl.AddLog(player, logMessage, icon);
        }

        private void AddGoodSpeedLog()
        {
            Player player = GetCurrentPlayer();
            // The message includes the per-round bonus and the currency text; the icon is the Good
            // Speed card's log icon.
            string logMessage = string.Format(Translator.Translate("@{0} Player passed Good Speed. You get {1}{2}"), player.PlayerName, m_MoneyGivenPerRound, m_MoneyTypeText);
            string icon = MetaData.Instance.GetCardLogIcon(m_GoodSpeed.CardIndex);
            m_LogControl.AddLog(player, logMessage, icon);
        }

        /// <summary>
        /// Runs on the UI thread once the animation ends. The game state changes only now, and held
        /// server messages are released after it has changed.
        /// </summary>
        private void EndOfPlayerAnimation(Player a_Player, int a_Count)
        {
            base.MovePlayerByCount(a_Player, a_Count);
            m_GameBusinessLogic.UnSuspendMessages();
        }

        /// <summary>
        /// Worker thread: blinks the current player's piece every 250 ms until the dice are dropped
        /// or the game ends. Visibility changes are posted to the UI thread.
        /// </summary>
        private void PlayerBlink()
        {
            PlayerLayout  playerLayout = GetPlayerLayoutByPlayer(GetCurrentPlayer());
            while (!KubesDropped && !m_GameEnd)
            {
                GUIFunctions.ChangeVisibilityBeginInvoke(playerLayout.PlayerPicture, !playerLayout.PlayerPicture.Visible);
                Thread.Sleep(250);
            }

            // After a normal stop the piece is left visible; after game end it is left as it was.
            if (!m_GameEnd)
            {
                GUIFunctions.ChangeVisibilityBeginInvoke(playerLayout.PlayerPicture, true);
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Finds a piece by comparing Player references; returns null if none matches.
        /// </summary>
        private PlayerLayout GetPlayerLayoutByPlayer(Player a_Player)
        {
            foreach (int id in m_PlayersLayout.Keys)
            {
                PlayerLayout playerLayout = m_PlayersLayout[id];
                if (playerLayout.Player == a_Player)
                {                   
                    return playerLayout;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks a piece up by player ID and returns null for a null player or an unknown ID.
        /// </summary>
        private PlayerLayout GetPlayerLayoutForPlayer(Player a_Player)
        {
            if (a_Player != null && m_PlayersLayout.ContainsKey(a_Player.PlayerID))
            {
                return m_PlayersLayout[a_Player.PlayerID];
            }
            else
            {
                return null;
            }
        }

        private void UpdateAllCardsLayout()
        {
            foreach (CardLayout cardLayout in m_CardsLayout)
            {
                cardLayout.UpdateLayout();
            }
        }

        private void SetUseSoundPicture()
        {
            if (m_UseSound)
            {
                m_UseSoundPictureBox.Image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetSoundPicture());
            }
            else
            {
                m_UseSoundPictureBox.Image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetNoSoundPicture());
            }
        }


        /// <summary>
        /// Opens the details form only if none is open, so repeated clicks do not stack forms.
        /// </summary>
        internal void ShowPlayerFullDetailsForm()
        {
            if (!PlayersDetailsForm.IsOpen)
            {
                this.m_PlayersDetailsForm = new PlayersDetailsForm(m_Players, this);
                this.m_PlayersDetailsForm.Show();
            }            
        }

        /// <summary>
        /// Collects every property card whose owner ID matches; an empty list means the player owns
        /// nothing.
        /// </summary>
        internal List<Card> GetCards(int a_PlayerID)
        {
            List<Card> list = new List<Card>();
            foreach (var card in m_Cards)
            {
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID == a_PlayerID)
                    {
                        list.Add(card);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Sets whether the cards owned by a player can change selection. this is used in proposal control, when you propose or get a proposal
        /// </summary>
        /// <param name="a_PlayerID"></param>
        internal void ChangeCardSelectionMode(int a_PlayerID, bool a_Emphasis)
        {
            foreach (var layout in m_CardsLayout)
            {
                Card card = layout.RelatedCard;
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID == a_PlayerID)
                    {
                        layout.CanChangeSelected = a_Emphasis;
                    }
                }
            }
        }

        /// <summary>
        /// Makes every property card unselectable; non-property cards are skipped.
        /// </summary>
        internal void MakeAllCardLayoutUnselectable()
        {
            foreach (var layout in m_CardsLayout)
            {
                Card card = layout.RelatedCard;
                if (card is PropertyCard)
                {
                    layout.MakeCardUnSelectable();
                }
            }
        }

        /// <summary>
        /// Make all the cards booring except the cards owned by one these players
        /// </summary>
        /// <param name="a_FirstPlayerId"></param>
        /// <param name="a_SecondPlayerId"></param>
        internal void MakeCardBooring(int a_FirstPlayerId, int a_SecondPlayerId)
        {
            foreach (var layout in m_CardsLayout)
            {
                bool booring = false;
                Card card = layout.RelatedCard;
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID == a_FirstPlayerId || propertyCard.OwnerID == a_SecondPlayerId)
                    {
                        booring = false;
                    }
                    else
                    {
                        booring = true;
                    }
                }
                else
                {
                    booring = true;
                }
                layout.Booring = booring; 
            }
        }

        /// <summary>
        /// Dims every card that is not owned by a player: all non-property cards and every
        /// bank-owned property.
        /// </summary>
        internal void MakeBankCardBooring()
        {
            foreach (var layout in m_CardsLayout)
            {
                bool booring = false;
                Card card = layout.RelatedCard;
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID == PropertyCard.BANK)
                    {
                        booring = true;
                    }                   
                }
                else
                {
                    booring = true;
                }
                layout.Booring = booring;
            }
        }

        /// <summary>
        /// The get-out-of-jail card has no board layout, so it is toggled in the proposal control.
        /// Other cards are clicked only if their layout currently allows selection changes.
        /// </summary>
        internal void SelectCard(PropertyCard a_Card)
        {
            if (a_Card is OutOfJailCard)
            {
                m_ProposalControl.ChangeOutOfJailStatus((OutOfJailCard)a_Card);
            }
            else if (m_CardsLayout[a_Card.CardIndex].CanChangeSelected)
            {
                m_CardsLayout[a_Card.CardIndex].PerformClick();
            }
        }

        /// <summary>
        /// Clears the emphasis and selectability of all cards
        /// </summary>
        internal void UnEmphasisAllCards()
        {
            // Clears dimming on every card and turns off selection changes.
            foreach (var layout in m_CardsLayout)
            {
                layout.Booring = false;
                if (layout.CanChangeSelected || layout.Selected)
                {
                    layout.CanChangeSelected = false;
                }                
            }
        }

        /// <summary>
        /// Records the deal partner; null shows the propose button again, and any player shows the
        /// cancel button instead.
        /// </summary>
        internal void SetDealWith(Player a_Player)
        {
            m_DealWithPlayer = a_Player;
            if (a_Player == null)
            {
                ShowProposeButton(true);
            }
            else
            {
                ShowProposeButton(false);
            }
        }

        private void ShowProposeButton(bool a_ShowOfferButton)
        {
            m_ProposeButton.Visible = a_ShowOfferButton;
            m_CancelProposeButton.Visible = !a_ShowOfferButton;
        }

        /// <summary>
        /// Both the propose and cancel buttons end up in OpenProposalControl, which decides between
        /// opening and cancelling.
        /// </summary>
        private void ProposeButton_Click(object sender, EventArgs e)
        {
            OpenProposalControl();
        }


        internal MainForm MainForm
        {
            get { return m_MainForm; }
        }

        internal UserList UserList
        {
            get { return m_UsersList; }
        }

        /// <summary>
        /// Creates the turn countdown and starts the clock without going through StartGame.
        /// </summary>
        internal void InitTiming()
        {
            m_Timing = new TimingClass(this);
            m_Timer.Enabled = true;
        }
        #endregion

        /// <summary>
        /// A ban aimed at this client shows the board's message, adding the points and hours lines
        /// only when they are above zero. A kick is then carried out by sending a bank-rub message.
        /// For a ban on anyone else, only a kick is logged, and only if the player is still found
        /// by PK.
        /// </summary>
        internal void BanPlayer(int a_PlayerPKToBan, string a_Reason, ushort a_Points, ushort a_Hours, bool a_KickFromGame)
        {
            if (PersonalDetails.PlayerPK == a_PlayerPKToBan)
            {
                string message = Translator.Translate("@Message from board") + Environment.NewLine +
                         Translator.Translate("@ReasonForBan:") + " " + a_Reason;

                if (a_Points > 0)
                {
                    message += Environment.NewLine + Translator.Translate("@PointsReduced:") + " " + a_Points;
                }

                if (a_Hours > 0)
                {
                    message += Environment.NewLine + Translator.Translate("@HoursToBan:") + " " + a_Hours;
                }
                MoneypolyBox.Show(message);

                if (a_KickFromGame)
                {
                    m_GameBusinessLogic.SendBankRubMessage();
                }
            }
            else
            {
                if (a_KickFromGame)
                {
                    Player player = m_Players.GetPlayerByPK(a_PlayerPKToBan);
                    if (player != null)
                    {
                        m_LogControl.AddLog(string.Format(Translator.Translate("@{0} was kicked out of the game"), player.PlayerName));
                    }
                }
            }
        }

    }
}
