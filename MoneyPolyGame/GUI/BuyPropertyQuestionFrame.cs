/*
 * Shows one of three things in a single label: an offer to buy a property, a question about
 * jumping to the next transport station, or plain text. PlayPanelFrame hands in the two answer
 * buttons through setters that move this frame's Click handler from the old button to the new one.
 * Each question first hides both buttons and clears whatever was pending, then shows only its own
 * button. A click sends the matching message only while its question is pending, and hides the
 * frame before sending.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The question area of PlayPanelFrame: asks to buy the square the player stands on or to jump to the next
    /// transport station, and shows one line messages. The Yes and Jump buttons belong to PlayPanelFrame; this frame
    /// shows them with its question and sends the answer when they are pressed.
    /// </summary>
    internal class BuyPropertyQuestionFrame : UserControl
    {
        /// <summary>
        /// m_PropertyCard and m_TransportStation hold the question now in force. At most one of
        /// them is set, because every question clears both first.
        /// </summary>
        GameBusinessLogic m_GameBusinessLogic;
        MoneypolyButton m_OkButton;
        MoneypolyButton m_MoveToNextTransportStationButton;
        PropertyCard m_PropertyCard;
        TransportStation m_TransportStation;

        private System.ComponentModel.Container components = null;

        internal BuyPropertyQuestionFrame()
        {
            InitializeComponent();
        }

        internal GameBusinessLogic GameBusinessLogic
        {
            set
            {
                m_GameBusinessLogic = value;
            }
        }

        /// <summary>
        /// Unhooking the old button stops a replaced button from still answering this frame's
        /// questions.
        /// </summary>
        internal MoneypolyButton OkButton
        {
            set
            {
                if (m_OkButton != null)
                {
                    m_OkButton.Click -= OkButton_Click;
                }
                m_OkButton = value;
                if (m_OkButton != null)
                {
                    m_OkButton.Click += OkButton_Click;
                }
            }
        }

        internal MoneypolyButton MoveToNextTransportStationButton
        {
            set
            {
                if (m_MoveToNextTransportStationButton != null)
                {
                    m_MoveToNextTransportStationButton.Click -= MoveToNextTransportStationButton_Click;
                }
                m_MoveToNextTransportStationButton = value;
                if (m_MoveToNextTransportStationButton != null)
                {
                    m_MoveToNextTransportStationButton.Click += MoveToNextTransportStationButton_Click;
                }
            }
        }

        internal void AskQuestion(PropertyCard a_PropertyCard)
        {
            HideAnswerButtons();
            m_PropertyCard = a_PropertyCard;
            // The card fills {0} through its ToString. For a price of 200, {2} shows 200, followed
            // by the translated money word.
            QuestionLabel.Text = String.Format(Translator.Translate("@Do you want to buy {0}? {1}: {2} {3}"),
                a_PropertyCard, Translator.Translate("@Price"), a_PropertyCard.Price, Translator.Translate("@MoneyType"));
            ShowAnswerButton(m_OkButton);
        }

        internal void AskQuestionToJumpToNextTransportStation(TransportStation a_TransportStation)
        {
            HideAnswerButtons();
            m_TransportStation = a_TransportStation;
            QuestionLabel.Text = String.Format(Translator.Translate("@Do you want to jump to {0}?"), a_TransportStation);
            ShowAnswerButton(m_MoveToNextTransportStationButton);
        }

        /// <summary>
        /// Plain text leaves no question pending, so a later press of a stale button sends nothing.
        /// </summary>
        internal void ShowText(string a_Text)
        {
            HideAnswerButtons();
            QuestionLabel.Text = a_Text;
        }

        /// <summary>
        /// The answer buttons are PlayPanelFrame's, not children of this frame: when the frame is hidden (the turn
        /// ended, the dice are dropped again) the question and its button go away together.
        /// </summary>
        protected override void SetVisibleCore(bool a_Value)
        {
            base.SetVisibleCore(a_Value);
            if (!a_Value)
            {
                HideAnswerButtons();
            }
        }

        private void ShowAnswerButton(MoneypolyButton a_Button)
        {
            // A button that has not been handed in yet is null. The question text still shows
            // without it.
            if (a_Button != null)
            {
                a_Button.Enabled = true;
                a_Button.Visible = true;
                a_Button.BringToFront();
            }
        }

        private void HideAnswerButtons()
        {
            // Clearing both pending values makes the click handlers ignore any press after the
            // question is gone.
            m_PropertyCard = null;
            m_TransportStation = null;
            if (m_OkButton != null)
            {
                m_OkButton.Visible = false;
            }
            if (m_MoveToNextTransportStationButton != null)
            {
                m_MoveToNextTransportStationButton.Visible = false;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            if (m_PropertyCard != null)
            {
                // The index is read before Visible = false, because hiding the frame runs
                // HideAnswerButtons, which sets m_PropertyCard to null.
                int propertyID = m_PropertyCard.CardIndex;
                Visible = false;
                m_GameBusinessLogic.SendBuyPropertyMessage(propertyID);
            }
        }

        private void MoveToNextTransportStationButton_Click(object sender, EventArgs e)
        {
            if (m_TransportStation != null)
            {
                // The jump message takes no argument, so the station only marks that a jump
                // question is pending. Hiding the frame clears it.
                Visible = false;
                m_GameBusinessLogic.SendJumpToNextTransportStationMessage();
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

        void InitializeComponent()
        {
            this.QuestionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // QuestionLabel
            // 
            this.QuestionLabel.BackColor = System.Drawing.Color.Transparent;
            this.QuestionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.QuestionLabel.Font = new System.Drawing.Font("Arial", 9.75F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.QuestionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(11)))), ((int)(((byte)(99)))));
            this.QuestionLabel.Location = new System.Drawing.Point(0, 0);
            this.QuestionLabel.Name = "QuestionLabel";
            this.QuestionLabel.Size = new System.Drawing.Size(375, 48);
            this.QuestionLabel.TabIndex = 0;
            this.QuestionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BuyPropertyQuestionFrame
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.QuestionLabel);
            this.Name = "BuyPropertyQuestionFrame";
            this.Size = new System.Drawing.Size(375, 48);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Created in InitializeComponent, docked to fill the whole frame, and overwritten by each
        /// question or text.
        /// </summary>
        Label QuestionLabel;
    }
}
