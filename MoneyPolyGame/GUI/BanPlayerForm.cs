/*
 * Builds a fixed dialog for banning one player. On Ban it checks for a non-blank reason, then
 * passes the player's PK, the reason, the hours, the points and the kick choice to
 * GameBusinessLogic.SendBanPlayerMessage and closes with OK. Cancel or Escape closes it with
 * Cancel and sends nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MonopolXP.GUI.General;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The inspector's ban of a player: the reason, the hours of the ban, the points taken and whether the player is
    /// kicked out of the game, sent as a BanPlayerMessage for the player's PK.
    /// </summary>
    internal class BanPlayerForm : Form
    {
        #region Variables
        private Player m_Player;
        private GameBusinessLogic m_GameBusinessLogic;

        private Label m_PlayerLabel;
        private Label m_ReasonLabel;
        private TextBox m_ReasonTextBox;
        private Label m_HoursLabel;
        private NumericUpDown m_HoursUpDown;
        private Label m_PointsLabel;
        private NumericUpDown m_PointsUpDown;
        private CheckBox m_KickCheckBox;
        private MoneypolyButton m_BanButton;
        private MoneypolyButton m_CancelButton;
        #endregion

        #region Constructor
        /// <summary>
        /// The controls must exist before ArrangeControl and Translate run. The player line is set
        /// last, from the translated prefix and the player's name.
        /// </summary>
        internal BanPlayerForm(Player a_Player, GameBusinessLogic a_GameBusinessLogic)
        {
            m_Player = a_Player;
            m_GameBusinessLogic = a_GameBusinessLogic;

            InitializeComponent();
            GUIUtilities.ArrangeControl(this);
            Translator.Translate(this);
            m_PlayerLabel.Text = Translator.Translate("@Ban player") + ": " + m_Player.PlayerName;
        }
        #endregion

        #region Methods
        private void InitializeComponent()
        {
            SuspendLayout();

            m_PlayerLabel = new Label();
            m_PlayerLabel.Name = "PlayerLabel";
            m_PlayerLabel.Bounds = new Rectangle(12, 10, 300, 20);
            m_PlayerLabel.Font = new Font("Arial", 10F, FontStyle.Bold);

            m_ReasonLabel = new Label();
            m_ReasonLabel.Name = "ReasonLabel";
            m_ReasonLabel.Text = "@ReasonForBan:";
            m_ReasonLabel.Bounds = new Rectangle(12, 38, 300, 18);

            m_ReasonTextBox = new TextBox();
            m_ReasonTextBox.Name = "ReasonTextBox";
            m_ReasonTextBox.Multiline = true;
            m_ReasonTextBox.MaxLength = 250;
            m_ReasonTextBox.Bounds = new Rectangle(12, 58, 300, 60);

            m_HoursLabel = new Label();
            m_HoursLabel.Name = "HoursLabel";
            m_HoursLabel.Text = "@HoursToBan:";
            m_HoursLabel.Bounds = new Rectangle(12, 128, 150, 20);

            m_HoursUpDown = new NumericUpDown();
            m_HoursUpDown.Name = "HoursUpDown";
            m_HoursUpDown.Minimum = 0;
            m_HoursUpDown.Maximum = ushort.MaxValue;
            m_HoursUpDown.Bounds = new Rectangle(172, 126, 140, 20);

            m_PointsLabel = new Label();
            m_PointsLabel.Name = "PointsLabel";
            m_PointsLabel.Text = "@PointsReduced:";
            m_PointsLabel.Bounds = new Rectangle(12, 156, 150, 20);

            m_PointsUpDown = new NumericUpDown();
            m_PointsUpDown.Name = "PointsUpDown";
            m_PointsUpDown.Minimum = 0;
            m_PointsUpDown.Maximum = ushort.MaxValue;
            m_PointsUpDown.Bounds = new Rectangle(172, 154, 140, 20);

            m_KickCheckBox = new CheckBox();
            m_KickCheckBox.Name = "KickCheckBox";
            m_KickCheckBox.Text = "@Kick from the game";
            m_KickCheckBox.Bounds = new Rectangle(12, 184, 300, 22);

            m_BanButton = new MoneypolyButton();
            m_BanButton.Name = "BanButton";
            m_BanButton.Text = "@Ban";
            m_BanButton.ForeColor = Color.White;
            m_BanButton.Bounds = new Rectangle(62, 218, 100, 28);
            m_BanButton.Click += BanButton_Click;

            m_CancelButton = new MoneypolyButton();
            m_CancelButton.Name = "CancelButton";
            m_CancelButton.Text = "@Cancel";
            m_CancelButton.ForeColor = Color.White;
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Bounds = new Rectangle(172, 218, 100, 28);

            Name = "BanPlayerForm";
            Text = "@Ban player";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Color formColor = MetaData.Instance.GetFormColor("MainForm");
            BackColor = formColor.IsEmpty ? SystemColors.Control : formColor;
            Font = new Font("Arial", 9F, FontStyle.Regular);
            ClientSize = new Size(324, 258);
            AcceptButton = m_BanButton;
            CancelButton = m_CancelButton;

            Controls.Add(m_PlayerLabel);
            Controls.Add(m_ReasonLabel);
            Controls.Add(m_ReasonTextBox);
            Controls.Add(m_HoursLabel);
            Controls.Add(m_HoursUpDown);
            Controls.Add(m_PointsLabel);
            Controls.Add(m_PointsUpDown);
            Controls.Add(m_KickCheckBox);
            Controls.Add(m_BanButton);
            Controls.Add(m_CancelButton);

            ResumeLayout(false);
        }
        #endregion

        #region Events
        private void BanButton_Click(object sender, EventArgs e)
        {
            // A reason of only spaces counts as empty, and the form stays open so the inspector
            // can write one.
            string reason = m_ReasonTextBox.Text.Trim();
            if (reason.Length == 0)
            {
                MoneypolyBox.Show("@Enter the reason for the ban");
                return;
            }

            // Both up-downs run from 0 to ushort.MaxValue, so their values fit the ushort casts.
            m_GameBusinessLogic.SendBanPlayerMessage(m_Player.PlayerPK, reason, (ushort)m_HoursUpDown.Value,
                (ushort)m_PointsUpDown.Value, m_KickCheckBox.Checked);
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
    }
}
