/*
 * A game panel that shows two dice images, the End Turn and Drop Dice buttons, and an embedded
 * question frame for buying property or jumping to a transport station. Game code calls StartTurn,
 * SetDice and SetButtons to decide which button is shown. Each shown button gets a countdown
 * through GUIModule.AddTimer. The countdown length is worked out from the current player's money,
 * the card the player stands on, and MetaData settings. Button clicks send end-turn or drop-dice
 * messages to GameBusinessLogic. While the own player is in minus, a click is refused as long as
 * that button's timer still has seconds left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MonopolXP;
using General;

namespace MonopolXP.GUI
{
    internal class PlayPanelFrame : UserControl
    {
        GameBusinessLogic m_GameBusinessLogic;
        GUIModule m_GUIModule;

        /// <summary>
        /// Each translated caption is looked up once in the constructor and later reused as the
        /// label of a button timer.
        /// </summary>
        readonly string m_DropDiceText;
        readonly string m_DropAgainText;
        readonly string m_CantEndTurnMinusText;
        readonly string m_NextTurnText;
        readonly string m_CantDropAgainMinusText;

        private System.ComponentModel.Container components = null;

        public PlayPanelFrame(GameBusinessLogic a_GameBusinessLogic,GUIModule a_GUIModule)
        {
            m_GUIModule = a_GUIModule;
            m_GameBusinessLogic = a_GameBusinessLogic;
            InitializeComponent();
            Translator.Translate(this);
            // This is set after InitializeComponent because InitializeComponent sets the frame's
            // GameBusinessLogic to null.
            BuyPropertyQuestionFrame.GameBusinessLogic =  a_GameBusinessLogic;
            m_NextTurnText = Translator.Translate("@Next");
            m_DropAgainText = Translator.Translate("@DropAgain");
            m_DropDiceText = Translator.Translate("@DropDice");
            m_CantEndTurnMinusText  = Translator.Translate("@You can't end turn in minus");
            m_CantDropAgainMinusText = Translator.Translate("@You can't drop again in minus");
        }

        internal void AskQuestion(PropertyCard a_PropertyCard)
        {
            BuyPropertyQuestionFrame.AskQuestion(a_PropertyCard);
            BuyPropertyQuestionFrame.Show();
            BuyPropertyQuestionFrame.BringToFront();

            // With /TestMode on the command line, the purchase is accepted at once whenever the
            // own player can pay the price.
            if (Environment.CommandLine.Contains("/TestMode"))
            {
                if (a_PropertyCard.Price <= m_GUIModule.Players.GetOwnPlayer().Money)
                {
                    OkButton.PerformClick();
                }
            }
        }

        internal void EndTurn()
        {
            BuyPropertyQuestionFrame.Visible = false;
        }

        internal void ShowText(string a_Text)
        {
            BuyPropertyQuestionFrame.Visible = true;
            BuyPropertyQuestionFrame.ShowText(a_Text);
        }

        internal void StartTurn(bool a_ShowOnlyEndTurn)
        {
            FirstKube.Visible = false;
            SecondKube.Visible = false;

            // When only the end-turn choice is wanted, the dice step is skipped and
            // SetButtons(true) shows End Turn regardless of a double.
            if (a_ShowOnlyEndTurn)
            {
                SetButtons(true);
            }
            else
            {
                EndTurnButton.Hide();
                m_GUIModule.AddTimer(DropDiceButton, m_DropDiceText, GetDropDiceTime());
                DropDiceButton.Show();
            }
        }

        internal int GetDropDiceTime()
        {
            if (m_GUIModule.GetCurrentPlayer().Money < 0)
            {
                return GetGetOutOfTheMinusTime();
            }
            else
            {
                return MetaData.Instance.GetDropDiceTime(); 
            }
        }

        private int GetGetOutOfTheMinusTime()
        {
            // Money is negative here, so subtracting half of it adds time. For example, an
            // end-turn time of 30 and money of -45 give 30 + 22 = 52, since integer division
            // truncates toward zero. The result is then capped by the configured get-out-of-minus
            // time.
            int extraTime = MetaData.Instance.GetEndTurnTime() - m_GUIModule.GetCurrentPlayer().Money / 2;
            return Math.Min(MetaData.Instance.GetGetOutTheMinusTime(), extraTime);
        }

        internal void SetDice(int a_FirstDice, int a_SecondDice)
        {
            // A value of -1 for either die leaves the dice images unchanged, but the Drop Dice
            // button is still hidden.
            if (a_FirstDice != -1 && a_SecondDice != -1)
            {
                FirstKube.Image = MonopolXP.GUI.General.ImageUtils.Instance.GetBitmap(MetaData.Instance.GetKubeImage(a_FirstDice));
                SecondKube.Image = MonopolXP.GUI.General.ImageUtils.Instance.GetBitmap(MetaData.Instance.GetKubeImage(a_SecondDice));
                FirstKube.Visible = true;
                SecondKube.Visible = true;
            }
            DropDiceButton.Visible = false;
        }

        internal void SetButtons(Boolean a_IgnoreDouble)
        {
            // The time is computed with the same condition as the branch below, so End Turn gets
            // the end-turn time and Drop Dice gets the drop-again time.
            int time = GetSetButtonTime(a_IgnoreDouble);
            if (a_IgnoreDouble || !m_GUIModule.IsDouble)
            {
                MonopolXP.GUI.General.GUIFunctions.ChangeVisibilityBeginInvoke(EndTurnButton, true);
                m_GUIModule.AddTimer(EndTurnButton, m_NextTurnText, time);
            }
            else
            {
                MonopolXP.GUI.General.GUIFunctions.ChangeVisibilityBeginInvoke(DropDiceButton, true);
                m_GUIModule.AddTimer(DropDiceButton, m_DropAgainText, time);
            }
        }

        internal int GetSetButtonTime(bool a_IgnoreDouble)
        {
            if (a_IgnoreDouble || !m_GUIModule.IsDouble)
            { 
                return GetEndTurnTime();
            }
            else
            {
                return GetDropDiceAgainTime();
            }
        }

        private int GetDropDiceAgainTime()
        {
            Player player = m_GUIModule.GetCurrentPlayer();
            if (player.Money < 0)
            {
                return GetGetOutTheMinusTime(player);
            }
            else
            {

                int time = MetaData.Instance.GetDropDiceAgainTime();
                // The board card is found by using the player's location as an index.
                Card card = m_GUIModule.GetCards()[player.PlayerLocation];
                PropertyCard propertyCard = card as PropertyCard;
                if (propertyCard != null)
                {
                    if (propertyCard.OwnerID == PropertyCard.BANK) //Bankens fastighet
                    {
                        List<Card> playerCards = m_GUIModule.GetPlayerCards(player);
                        // The get-out-of-jail card is removed from this copy so that it does not
                        // count as a card the player holds.
                        playerCards.Remove(m_GUIModule.GetOutOfJailCard());
                        if (playerCards.Count > 0 || propertyCard.Price <= player.Money) //Kan köpa 
                        {
                            // With a base time of 10 and a price of 200: money of 300 gives 20,
                            // money of exactly 200 gives 30, and money of 100 with some other card
                            // also gives 30.
                            if (propertyCard.Price < player.Money) //har nog pengar efter köp
                            {
                                time = time * 2;
                            }
                            else
                            {
                                time = time * 3;
                            }
                        }
                    }
                }

                return time;
            }
        }

        private int GetGetOutTheMinusTime(Player a_Player)
        {
            List<Card> playerCards = m_GUIModule.GetPlayerCards(a_Player);
            playerCards.Remove(m_GUIModule.GetOutOfJailCard());
            // A return of 1 marks a player who holds no other cards, and EndTimeIfPlayerLost tests
            // for exactly this value. Otherwise the time is taken from the current player's money,
            // not from a_Player.
            if (playerCards.Count == 0)
            {
                return 1;
            }
            else
            {
                return GetGetOutOfTheMinusTime();
            }
        }

        private int GetEndTurnTime()
        {
            Player player = m_GUIModule.GetCurrentPlayer();
            // A minus balance is checked before the nothing-to-do case, so a player in minus never
            // gets the shorter nothing-to-do time.
            if (player.Money < 0)
            {
                return GetGetOutTheMinusTime(player);
            }
            else if(m_GUIModule.PlayerHasNothingToDo(player))
            {
                return MetaData.Instance.GetEndTurnNothingToDoTime();
            }
            else
            {  
                return MetaData.Instance.GetEndTurnTime();
            }
        }

        public void EndTimeIfPlayerLost()
        {
            // The test uses the own player's cards only, not the balance.
            if (GetGetOutTheMinusTime(m_GUIModule.Players.GetOwnPlayer()) == 1) //Har förlorat
            {
                if (EndTurnButton.Visible)
                {
                    // The timer is removed before the click, so FindTimerObjectByButton returns
                    // null in the click handler, the minus block does not apply, and the turn
                    // proceeds.
                    m_GUIModule.RemoveTimer(EndTurnButton);
                    EndTurnButton.PerformClick();
                }
                else if (DropDiceButton.Visible)
                {
                    m_GUIModule.RemoveTimer(DropDiceButton);
                    DropDiceButton.PerformClick();
                }
            }
        }

        #region Component Designer generated code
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
		/// OkButton and MoveToNextTransportStationButton share a location and both start hidden.
		/// They are handed to BuyPropertyQuestionFrame, which decides which of them is used.
		/// </summary>
		void InitializeComponent()
		{
            this.SecondKube = new MonopolXP.GUI.General.TransparentPictureBox();
            this.FirstKube = new MonopolXP.GUI.General.TransparentPictureBox();
            this.OkButton = new MonopolXP.GUI.MoneypolyButton();
            this.MoveToNextTransportStationButton = new MonopolXP.GUI.MoneypolyButton();
            this.BuyPropertyQuestionFrame = new MonopolXP.GUI.BuyPropertyQuestionFrame();
            this.DropDiceButton = new MoneypolyButton();
            this.EndTurnButton = new MoneypolyButton();
            this.SuspendLayout();
            // 
            // SecondKube
            // 
            this.SecondKube.Image = null;
            this.SecondKube.Location = new System.Drawing.Point(202, 9);
            this.SecondKube.Name = "SecondKube";
            this.SecondKube.Size = new System.Drawing.Size(50, 58);
            this.SecondKube.TabIndex = 13;
            // 
            // FirstKube
            // 
            this.FirstKube.Image = null;
            this.FirstKube.Location = new System.Drawing.Point(154, 9);
            this.FirstKube.Name = "FirstKube";
            this.FirstKube.Size = new System.Drawing.Size(50, 58);
            this.FirstKube.TabIndex = 12;
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(173)))), ((int)(((byte)(205)))));
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Font = new System.Drawing.Font("Arial", 11.25F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.OkButton.ForeColor = System.Drawing.Color.White;
            this.OkButton.Location = new System.Drawing.Point(272, 144);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(108, 27);
            this.OkButton.TabIndex = 9;
            this.OkButton.Text = "@Yes";
            this.OkButton.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            this.OkButton.Visible = false;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // MoveToNextTransportStationButton
            // 
            this.MoveToNextTransportStationButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(173)))), ((int)(((byte)(205)))));
            this.MoveToNextTransportStationButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.MoveToNextTransportStationButton.Font = new System.Drawing.Font("Arial", 11.25F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.MoveToNextTransportStationButton.ForeColor = System.Drawing.Color.White;
            this.MoveToNextTransportStationButton.Location = new System.Drawing.Point(272, 144);
            this.MoveToNextTransportStationButton.Name = "OkButton";
            this.MoveToNextTransportStationButton.Size = new System.Drawing.Size(108, 27);
            this.MoveToNextTransportStationButton.TabIndex = 9;
            this.MoveToNextTransportStationButton.Text = "@Jump";
            this.MoveToNextTransportStationButton.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            this.MoveToNextTransportStationButton.Visible = false;
            // 
            // BuyPropertyQuestionFrame
            // 
            this.BuyPropertyQuestionFrame.GameBusinessLogic = null;
            this.BuyPropertyQuestionFrame.OkButton = OkButton;
            this.BuyPropertyQuestionFrame.MoveToNextTransportStationButton = MoveToNextTransportStationButton;
            this.BuyPropertyQuestionFrame.Location = new System.Drawing.Point(10, 79);
            this.BuyPropertyQuestionFrame.Name = "BuyPropertyQuestionFrame";
            this.BuyPropertyQuestionFrame.Size = new System.Drawing.Size(375, 48);
            this.BuyPropertyQuestionFrame.TabIndex = 8;
            this.BuyPropertyQuestionFrame.TabStop = false;
            this.BuyPropertyQuestionFrame.Visible = false;
            // 
            // DropDiceButton
            // 
            this.DropDiceButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(173)))), ((int)(((byte)(205)))));
            this.DropDiceButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.DropDiceButton.Font = new System.Drawing.Font("Arial", 11.25F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.DropDiceButton.ForeColor = System.Drawing.Color.White;
            this.DropDiceButton.Location = new System.Drawing.Point(142, 144);
            this.DropDiceButton.Name = "DropDiceButton";
            this.DropDiceButton.Size = new System.Drawing.Size(118, 27);
            this.DropDiceButton.TabIndex = 1;
            this.DropDiceButton.Text = "@DropDice";
            this.DropDiceButton.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            this.DropDiceButton.Click += new System.EventHandler(this.DropDiceButton_Click);
            // 
            // EndTurnButton
            // 
            this.EndTurnButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(173)))), ((int)(((byte)(205)))));
            this.EndTurnButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.EndTurnButton.Font = new System.Drawing.Font("Arial", 11.25F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.EndTurnButton.ForeColor = System.Drawing.Color.White;
            this.EndTurnButton.Location = new System.Drawing.Point(10, 144);
            this.EndTurnButton.Name = "EndTurnButton";
            this.EndTurnButton.Size = new System.Drawing.Size(118, 27);
            this.EndTurnButton.TabIndex = 11;
            this.EndTurnButton.Text = "@Next";
            this.EndTurnButton.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            this.EndTurnButton.Click += new System.EventHandler(this.EndTurnButton_Click);
            // 
            // PlayPanelFrame
            // 
            this.Controls.Add(this.SecondKube);
            this.Controls.Add(this.FirstKube);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.MoveToNextTransportStationButton);
            this.Controls.Add(this.BuyPropertyQuestionFrame);
            this.Controls.Add(this.DropDiceButton);
            this.Controls.Add(this.EndTurnButton);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "PlayPanelFrame";
            this.Size = new System.Drawing.Size(408, 176);
            this.Click += new System.EventHandler(this.PlayPanelFrame_Click);
            this.ResumeLayout(false);

        }
        #endregion

        MoneypolyButton DropDiceButton;
        BuyPropertyQuestionFrame BuyPropertyQuestionFrame;
        MoneypolyButton OkButton;
        MoneypolyButton MoveToNextTransportStationButton;

        MoneypolyButton EndTurnButton;

        MonopolXP.GUI.General.TransparentPictureBox FirstKube;
        MonopolXP.GUI.General.TransparentPictureBox SecondKube;

        /// <summary>
        /// Returns 0 when there is no own player, so the minus checks in the click handlers do not
        /// block.
        /// </summary>
        internal int GetPlayerMoney()
        {
            Player player = m_GUIModule.Players.GetOwnPlayer();
            if (player != null)
            {
                return m_GUIModule.Players.GetOwnPlayer().Money;
            }
            else
            {
                return 0;
            }
        }


        private void EndTurnButton_Click(object sender, EventArgs e)
        {
            // The click is refused only while in minus and while this button's timer has seconds
            // left. Once the timer reaches 0 or is removed, the turn ends even in minus. Before
            // the message is shown, the button's Tag is set to 1.
            if (GetPlayerMoney() < 0 && m_GUIModule.FindTimerObjectByButton(EndTurnButton) != null && m_GUIModule.FindTimerObjectByButton(EndTurnButton).Seconds > 0)
            {
                EndTurnButton.Tag = 1;
                MoneypolyBox.Show(m_CantEndTurnMinusText);
            }
            else
            {
                EndTurn();
                m_GameBusinessLogic.SendEndTurnMessage();
            }
        }

        private void DropDiceButton_Click(object sender, EventArgs e)
        {
            if (GetPlayerMoney() < 0 && m_GUIModule.FindTimerObjectByButton(DropDiceButton) != null && m_GUIModule.FindTimerObjectByButton(DropDiceButton).Seconds > 0)
            {
                DropDiceButton.Tag = 1;
                MoneypolyBox.Show(m_CantDropAgainMinusText);
            }
            else
            {
                // The question frame is hidden before the dice request so a pending buy question
                // does not stay on screen.
                BuyPropertyQuestionFrame.Visible = false;
                m_GameBusinessLogic.SendDropDiceRequestMessage();
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
        }

        private void PlayPanelFrame_Click(object sender, EventArgs e)
        {
        }

        internal void AskPlayerToJumpToNextTransportStation()
        {
            // The result is cast directly to TransportStation, so FindNextCardType must return a
            // card of that type for the cast to succeed.
            TransportStation transportStation = (TransportStation)m_GUIModule.FindNextCardType(m_GUIModule.GetCurrentPlayer().PlayerLocation, typeof(TransportStation));
            BuyPropertyQuestionFrame.AskQuestionToJumpToNextTransportStation(transportStation);
            BuyPropertyQuestionFrame.Show();
            BuyPropertyQuestionFrame.BringToFront();
        }
    }
 }
