using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The play panel of the own player's turn while in jail (instead of PlayPanelFrame): roll for a double (three
    /// throws), pay to get out, use the out of jail card, then end the turn.
    /// </summary>
    internal class JailPlayPanelFrame : UserControl
    {
        const int THROWS = 3;
        const int ANIMATION_INTERVAL = 600;

        GameBusinessLogic m_GameBusinessLogic;
        GUIModule m_GUIModule;

        readonly string m_DropDiceText;
        readonly string m_NextTurnText;
        readonly string m_PayText;
        readonly string m_InJailText;
        readonly string m_GotOutByKubesText;
        readonly string m_StayInJailText;
        readonly string m_VerdictText;
        readonly string m_VerdictMaxDoubleText;

        PictureBox[] m_Kubes;
        List<int> m_AnimatedKubes;
        int m_ShownThrows;
        bool m_AnimationDone;
        bool m_TurnEnded;

        internal event EventHandler EndKubeAnimationEvent;

        private System.ComponentModel.Container components = null;

        internal JailPlayPanelFrame(GameBusinessLogic a_GameBusinessLogic, GUIModule a_GUIModule)
        {
            m_GameBusinessLogic = a_GameBusinessLogic;
            m_GUIModule = a_GUIModule;
            InitializeComponent();
            Translator.Translate(this);
            m_Kubes = new PictureBox[] { FirstThrowFirstKube, FirstThrowSecondKube, SecondThrowFirstKube, SecondThrowSecondKube, ThirdThrowFirstKube, ThirdThrowSecondKube };
            m_DropDiceText = Translator.Translate("@DropDice");
            m_NextTurnText = Translator.Translate("@Next");
            m_PayText = String.Format(Translator.Translate("@Pay {0} {1}"), MetaData.Instance.GetOutOfJailPayment(), Translator.Translate("@MoneyType"));
            m_InJailText = Translator.Translate("@You are in jail, turn {0} of {1}");
            m_GotOutByKubesText = Translator.Translate("@Double! You are out of jail");
            m_StayInJailText = Translator.Translate("@No double, you stay in jail");
            m_VerdictText = Translator.Translate("@Verdict: Go to jail!");
            m_VerdictMaxDoubleText = Translator.Translate("@Max doubles allowed: Go to jail!");
            PayButton.Text = m_PayText;
        }

        internal void StartTurn()
        {
            Player ownPlayer = m_GUIModule.Players.GetOwnPlayer();
            m_TurnEnded = false;
            StopKubesAnimation();
            HideKubes();
            InfoLabel.Text = String.Format(m_InJailText, ownPlayer.TurnsInJail, MetaData.Instance.MaxTurnsInJail());

            HideEndTurnButton();
            DropDiceButton.Show();
            PayButton.Visible = ownPlayer.Money >= MetaData.Instance.GetOutOfJailPayment();
            OutOfJailCardButton.Visible = m_GUIModule.PlayerHasOutOfJailCard(ownPlayer);
            m_GUIModule.AddTimer(DropDiceButton, m_DropDiceText, MetaData.Instance.GetDropDiceJailTime());
        }

        /// <summary>
        /// The own player was just sent to jail while holding the out of jail card: he may use it at once.
        /// </summary>
        internal void ShowOnlyGetOutOfJailButton(bool a_InJailAlready)
        {
            m_TurnEnded = false;
            StopKubesAnimation();
            HideKubes();
            InfoLabel.Text = a_InJailAlready ? m_VerdictMaxDoubleText : m_VerdictText;
            PlayButtonsVisible(false, true);
            ShowEndTurnButton();
        }

        /// <summary>
        /// a_DropDiceAndPayVisible: roll for a double and pay; a_OutOfJailCardVisible: use the out of jail card.
        /// With neither the player has played his jail turn and may only end it.
        /// </summary>
        internal void PlayButtonsVisible(bool a_DropDiceAndPayVisible, bool a_OutOfJailCardVisible)
        {
            if (!a_DropDiceAndPayVisible)
            {
                RemoveDropDiceTimer();
            }
            DropDiceButton.Visible = a_DropDiceAndPayVisible;
            PayButton.Visible = a_DropDiceAndPayVisible;
            OutOfJailCardButton.Visible = a_OutOfJailCardVisible;

            if (!a_DropDiceAndPayVisible && !a_OutOfJailCardVisible)
            {
                ShowEndTurnButton();
            }
        }

        /// <summary>
        /// Shows the throws (3 x 2 dice) one after the other, up to the first double, then raises EndKubeAnimationEvent.
        /// </summary>
        internal void PlayKubesAnimation(List<int> a_Kubes)
        {
            StopKubesAnimation();
            HideKubes();
            m_AnimatedKubes = new List<int>(a_Kubes);
            m_ShownThrows = 0;
            m_AnimationDone = false;
            KubesTimer.Interval = ANIMATION_INTERVAL;
            KubesTimer.Start();
        }

        private void KubesTimer_Tick(object sender, EventArgs e)
        {
            if (m_AnimationDone)
            {
                StopKubesAnimation();
                EndKubeAnimation();
                return;
            }

            int first = m_AnimatedKubes[m_ShownThrows * 2];
            int second = m_AnimatedKubes[m_ShownThrows * 2 + 1];
            ShowKube(m_Kubes[m_ShownThrows * 2], first);
            ShowKube(m_Kubes[m_ShownThrows * 2 + 1], second);
            ++m_ShownThrows;

            if (first == second)
            {
                InfoLabel.Text = m_GotOutByKubesText;
                m_AnimationDone = true;
            }
            else if (m_ShownThrows == THROWS)
            {
                InfoLabel.Text = m_StayInJailText;
                m_AnimationDone = true;
            }
        }

        private void EndKubeAnimation()
        {
            ShowEndTurnButton();
            if (EndKubeAnimationEvent != null)
            {
                EndKubeAnimationEvent(this, EventArgs.Empty);
            }
        }

        private void StopKubesAnimation()
        {
            KubesTimer.Stop();
        }

        private void ShowKube(PictureBox a_Kube, int a_Value)
        {
            a_Kube.Image = MonopolXP.GUI.General.ImageUtils.Instance.GetBitmap(MetaData.Instance.GetKubeImage(a_Value));
            a_Kube.Visible = true;
        }

        private void HideKubes()
        {
            foreach (PictureBox kube in m_Kubes)
            {
                kube.Visible = false;
            }
        }

        private void ShowEndTurnButton()
        {
            if (m_TurnEnded)
            {
                return;
            }
            EndTurnButton.Show();
            m_GUIModule.AddTimer(EndTurnButton, m_NextTurnText, MetaData.Instance.GetEndTurnAfterJailTime());
        }

        private void HideEndTurnButton()
        {
            m_GUIModule.RemoveTimer(EndTurnButton);
            EndTurnButton.Text = m_NextTurnText;
            EndTurnButton.Hide();
        }

        private void HidePlayButtons()
        {
            RemoveDropDiceTimer();
            DropDiceButton.Hide();
            PayButton.Hide();
            OutOfJailCardButton.Hide();
        }

        private void RemoveDropDiceTimer()
        {
            m_GUIModule.RemoveTimer(DropDiceButton);
            DropDiceButton.Text = m_DropDiceText;
        }

        private void DropDiceButton_Click(object sender, EventArgs e)
        {
            HidePlayButtons();
            m_GameBusinessLogic.SendDropDiceOutOfJailRequestMessage();
        }

        private void PayButton_Click(object sender, EventArgs e)
        {
            HidePlayButtons();
            m_GameBusinessLogic.SendPayOutOfJailMessage();
        }

        private void OutOfJailCardButton_Click(object sender, EventArgs e)
        {
            HidePlayButtons();
            m_GameBusinessLogic.SendUseOutOfJailCardMessage();
        }

        private void EndTurnButton_Click(object sender, EventArgs e)
        {
            m_TurnEnded = true;
            StopKubesAnimation();
            HideEndTurnButton();
            HidePlayButtons();
            m_GameBusinessLogic.SendEndTurnMessage();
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
            this.components = new System.ComponentModel.Container();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.FirstThrowFirstKube = new System.Windows.Forms.PictureBox();
            this.FirstThrowSecondKube = new System.Windows.Forms.PictureBox();
            this.SecondThrowFirstKube = new System.Windows.Forms.PictureBox();
            this.SecondThrowSecondKube = new System.Windows.Forms.PictureBox();
            this.ThirdThrowFirstKube = new System.Windows.Forms.PictureBox();
            this.ThirdThrowSecondKube = new System.Windows.Forms.PictureBox();
            this.DropDiceButton = new MoneypolyButton();
            this.PayButton = new MoneypolyButton();
            this.OutOfJailCardButton = new MoneypolyButton();
            this.EndTurnButton = new MoneypolyButton();
            this.KubesTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.InfoLabel.Font = new System.Drawing.Font("Arial", 9.75F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            this.InfoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(11)))), ((int)(((byte)(99)))));
            this.InfoLabel.Location = new System.Drawing.Point(10, 4);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(388, 40);
            this.InfoLabel.TabIndex = 0;
            this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FirstThrowFirstKube .. ThirdThrowSecondKube: three throws of two dice, side by side
            // 
            InitializeKube(this.FirstThrowFirstKube, "FirstThrowFirstKube", 31);
            InitializeKube(this.FirstThrowSecondKube, "FirstThrowSecondKube", 75);
            InitializeKube(this.SecondThrowFirstKube, "SecondThrowFirstKube", 160);
            InitializeKube(this.SecondThrowSecondKube, "SecondThrowSecondKube", 204);
            InitializeKube(this.ThirdThrowFirstKube, "ThirdThrowFirstKube", 289);
            InitializeKube(this.ThirdThrowSecondKube, "ThirdThrowSecondKube", 333);
            // 
            // DropDiceButton
            // 
            InitializeButton(this.DropDiceButton, "DropDiceButton", "@DropDice", new System.Drawing.Point(10, 106), 1);
            this.DropDiceButton.Click += new System.EventHandler(this.DropDiceButton_Click);
            // 
            // PayButton
            // 
            InitializeButton(this.PayButton, "PayButton", "@Pay {0} {1}", new System.Drawing.Point(213, 106), 2);
            this.PayButton.Click += new System.EventHandler(this.PayButton_Click);
            // 
            // OutOfJailCardButton
            // 
            InitializeButton(this.OutOfJailCardButton, "OutOfJailCardButton", "@OutOfJailCard", new System.Drawing.Point(213, 144), 3);
            this.OutOfJailCardButton.Click += new System.EventHandler(this.OutOfJailCardButton_Click);
            // 
            // EndTurnButton
            // 
            InitializeButton(this.EndTurnButton, "EndTurnButton", "@Next", new System.Drawing.Point(10, 144), 4);
            this.EndTurnButton.Click += new System.EventHandler(this.EndTurnButton_Click);
            // 
            // KubesTimer
            // 
            this.KubesTimer.Interval = ANIMATION_INTERVAL;
            this.KubesTimer.Tick += new System.EventHandler(this.KubesTimer_Tick);
            // 
            // JailPlayPanelFrame
            // 
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.FirstThrowFirstKube);
            this.Controls.Add(this.FirstThrowSecondKube);
            this.Controls.Add(this.SecondThrowFirstKube);
            this.Controls.Add(this.SecondThrowSecondKube);
            this.Controls.Add(this.ThirdThrowFirstKube);
            this.Controls.Add(this.ThirdThrowSecondKube);
            this.Controls.Add(this.DropDiceButton);
            this.Controls.Add(this.PayButton);
            this.Controls.Add(this.OutOfJailCardButton);
            this.Controls.Add(this.EndTurnButton);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "JailPlayPanelFrame";
            this.Size = new System.Drawing.Size(408, 176);
            this.ResumeLayout(false);

        }

        void InitializeKube(PictureBox a_Kube, string a_Name, int a_Left)
        {
            a_Kube.BackColor = System.Drawing.Color.Transparent;
            a_Kube.Location = new System.Drawing.Point(a_Left, 50);
            a_Kube.Name = a_Name;
            a_Kube.Size = new System.Drawing.Size(40, 46);
            a_Kube.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            a_Kube.TabStop = false;
            a_Kube.Visible = false;
        }

        void InitializeButton(MoneypolyButton a_Button, string a_Name, string a_Text, Point a_Location, int a_TabIndex)
        {
            a_Button.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(173)))), ((int)(((byte)(205)))));
            a_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            a_Button.Font = new System.Drawing.Font("Arial", 11.25F / (General.GUIUtilities.GetDpiX(this) / 96), System.Drawing.FontStyle.Bold);
            a_Button.ForeColor = System.Drawing.Color.White;
            a_Button.Location = a_Location;
            a_Button.Name = a_Name;
            a_Button.Size = new System.Drawing.Size(185, 27);
            a_Button.TabIndex = a_TabIndex;
            a_Button.Text = a_Text;
            a_Button.ThemeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(39)))), ((int)(((byte)(37)))));
            a_Button.Visible = false;
        }
        #endregion

        Label InfoLabel;
        PictureBox FirstThrowFirstKube;
        PictureBox FirstThrowSecondKube;
        PictureBox SecondThrowFirstKube;
        PictureBox SecondThrowSecondKube;
        PictureBox ThirdThrowFirstKube;
        PictureBox ThirdThrowSecondKube;
        MoneypolyButton DropDiceButton;
        MoneypolyButton PayButton;
        MoneypolyButton OutOfJailCardButton;
        MoneypolyButton EndTurnButton;
        System.Windows.Forms.Timer KubesTimer;
    }
}
