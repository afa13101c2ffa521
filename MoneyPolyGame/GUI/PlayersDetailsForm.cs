/*
 * Builds a fixed-size tool window with one row for each player, taken from a copy of the players
 * list. The rows are built only once, in the constructor, so changes to money, squares or cards
 * after that do not show in an open form. The static m_OpenForm field holds the last form built,
 * and IsOpen reports whether that form is still alive. The buttons on a row get the row's player
 * through Tag: propose hands that player to GUIModule's proposal control and closes this form, and
 * ban hands the player to GUIModule's ban form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MonopolXP.GUI.General;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// Every player's money, square, jail state and cards. Beside each other player: a button that opens a deal with
    /// him (during the game, for a player who is not watching) and, for an inspector, one that bans him.
    /// </summary>
    internal class PlayersDetailsForm : Form
    {
        #region Variables
        /// <summary>
        /// Each row takes ROW_HEIGHT plus ROW_SPACING of height, 76 pixels in all; the same sum
        /// sizes both the form and the rows panel.
        /// </summary>
        private const int ROW_HEIGHT = 72;
        private const int ROW_SPACING = 4;
        private const int PICTURE_SIZE = 30;
        private const int BUTTON_WIDTH = 100;
        private const int BUTTON_HEIGHT = 26;
        private const int FORM_WIDTH = 700;

        /// <summary>
        /// The last form built. FormClosed clears it only while it still points at the closing
        /// form, so closing an older form does not clear a newer one.
        /// </summary>
        private static PlayersDetailsForm m_OpenForm;

        private PlayersList m_Players;
        private GUIModule m_GUIModule;
        private Panel m_RowsPanel;
        private MoneypolyButton m_CloseButton;
        private string m_MoneyTypeText;
        #endregion

        #region Constructor
        /// <summary>
        /// m_GUIModule must be set before InitializeComponent, which reads MainForm. BuildRows runs
        /// after Translator.Translate(this), so AddButton translates its own texts.
        /// </summary>
        internal PlayersDetailsForm(PlayersList a_Players, GUIModule a_GUIModule)
        {
            m_Players = a_Players;
            m_GUIModule = a_GUIModule;
            m_MoneyTypeText = Translator.Translate("@MoneyType");
            m_OpenForm = this;

            InitializeComponent();
            GUIUtilities.ArrangeControl(this);
            Translator.Translate(this);

            BuildRows();
        }
        #endregion

        #region Properties
        /// <summary>
        /// A closed form has already set m_OpenForm to null; the IsDisposed test also covers a form
        /// that was disposed without running that handler.
        /// </summary>
        internal static bool IsOpen
        {
            get
            {
                return m_OpenForm != null && !m_OpenForm.IsDisposed;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sizes the form from MaxPlayers, with at least one row. For example, 4 rows give a panel
        /// 4*76=304 high and 688 wide, a client height of 304+26+24=354, and a close button at
        /// x=(700-100)/2=300, y=6+304+8=318. If no usable main form exists, the window keeps the
        /// Manual start position with no owner.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            Name = "PlayersDetailsForm";
            Text = "@Players Details";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Color formColor = MetaData.Instance.GetFormColor("MainForm");
            BackColor = formColor.IsEmpty ? SystemColors.Control : formColor;
            Font = new Font("Arial", 9F, FontStyle.Regular);

            m_RowsPanel = new Panel();
            m_RowsPanel.Name = "RowsPanel";
            m_RowsPanel.Location = new Point(6, 6);
            m_RowsPanel.AutoScroll = true;
            m_RowsPanel.Parent = this;

            m_CloseButton = new MoneypolyButton();
            m_CloseButton.Name = "CloseButton";
            m_CloseButton.Text = "@CloseWindow";
            m_CloseButton.ForeColor = Color.White;
            m_CloseButton.Size = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
            m_CloseButton.Click += CloseButton_Click;
            m_CloseButton.Parent = this;

            int rows = Math.Max(1, MetaData.Instance.MaxPlayers());
            ClientSize = new Size(FORM_WIDTH, (rows * (ROW_HEIGHT + ROW_SPACING)) + BUTTON_HEIGHT + 24);
            m_RowsPanel.Size = new Size(ClientSize.Width - 12, rows * (ROW_HEIGHT + ROW_SPACING));
            m_CloseButton.Location = new Point((ClientSize.Width - BUTTON_WIDTH) / 2, m_RowsPanel.Bottom + 8);

            Form mainForm = m_GUIModule.MainForm;
            if (mainForm != null && !mainForm.IsDisposed)
            {
                Owner = mainForm;
                Location = new Point(mainForm.Left + ((mainForm.Width - Width) / 2), mainForm.Top + ((mainForm.Height - Height) / 2));
            }

            FormClosed += PlayersDetailsForm_FormClosed;
            ResumeLayout(false);
        }

        /// <summary>
        /// A row a player: picture, name, money, square, jail state, cards and the buttons.
        /// </summary>
        private void BuildRows()
        {
            // Layout is suspended while the rows are added and resumed once after the loop.
            m_RowsPanel.SuspendLayout();
            // The whole board, indexed by PlayerLocation, names the square each player stands on.
            List<Card> cards = m_GUIModule.GetCards();
            Player ownPlayer = m_Players.GetOwnPlayer();
            // Deal buttons appear only once the game has started and a local player exists.
            bool canPropose = m_GUIModule.IsGameStarted && ownPlayer != null;
            int top = 0;
            // Rows are stacked from the top of the panel, each one 76 pixels below the one before.
            foreach (Player player in m_Players.CopyPlayers())
            {
                Panel row = new Panel();
                row.Name = "PlayerRow" + player.PlayerID;
                row.Tag = player;
                // The row is 20 pixels narrower than the panel, and the buttons and the cards
                // label are placed from this width.
                row.Bounds = new Rectangle(0, top, m_RowsPanel.Width - 20, ROW_HEIGHT);
                row.BackColor = Color.FromArgb(231, 236, 239);

                PictureBox picture = new PictureBox();
                picture.Name = "Picture";
                picture.Bounds = new Rectangle(4, 4, PICTURE_SIZE, PICTURE_SIZE);
                picture.SizeMode = PictureBoxSizeMode.Zoom;
                // Id 0 and ids at or past the pictures count leave the picture empty, the same
                // range test the board token uses.
                if (player.PlayerPictureID > 0 && player.PlayerPictureID < MetaData.Instance.GetPlayerPicturesCount())
                {
                    picture.Image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetPlayerPictures()[player.PlayerPictureID].ListPicture);
                }
                picture.Parent = row;

                List<string> cardNames = new List<string>();
                // Only the cards that GetCards returns for this player's id are listed.
                foreach (Card card in m_GUIModule.GetCards(player.PlayerID))
                {
                    cardNames.Add(GetCardName(card));
                }

                // A location outside the board's range leaves the square text empty.
                string square = player.PlayerLocation >= 0 && player.PlayerLocation < cards.Count
                    ? GetCardName(cards[player.PlayerLocation])
                    : string.Empty;
                string jail = player.IsInJail ? Translator.Translate("@In jail") : string.Empty;
                string cardsText = cardNames.Count == 0
                    ? Translator.Translate("@No properties")
                    : string.Join(", ", cardNames.ToArray());

                AddLabel(row, "NameLabel", player.PlayerName, new Rectangle(40, 4, 180, 18), FontStyle.Bold);
                // Negative money shows in red; AddLabel returns the label so that its colour can
                // be set here.
                AddLabel(row, "MoneyLabel", player.Money + m_MoneyTypeText, new Rectangle(40, 24, 180, 18), FontStyle.Regular).ForeColor = player.Money < 0 ? Color.Red : Color.Black;
                AddLabel(row, "SquareLabel", square, new Rectangle(40, 44, 180, 18), FontStyle.Regular);
                // The jail label sits at the left, under the picture.
                AddLabel(row, "JailLabel", jail, new Rectangle(4, 44, 34, 18), FontStyle.Bold).ForeColor = Color.DarkRed;
                // The cards label fills the space between x=224 and the button column. For
                // example, a 668-wide row gives 668-224-100-12=332 pixels.
                AddLabel(row, "CardsLabel", cardsText, new Rectangle(224, 4, row.Width - 224 - BUTTON_WIDTH - 12, ROW_HEIGHT - 8), FontStyle.Regular);

                // When both buttons show, propose sits at y=6 and ban at y=6+26+6=38.
                int buttonTop = 6;
                if (player != ownPlayer)
                {
                    if (canPropose)
                    {
                        AddButton(row, "ProposeButton", "@Propose a deal", buttonTop, ProposeButton_Click);
                        buttonTop += BUTTON_HEIGHT + 6;
                    }

                    // The ban button depends only on PersonalDetails.Inspector, not on whether the
                    // game has started.
                    if (PersonalDetails.Inspector)
                    {
                        AddButton(row, "BanButton", "@Ban player", buttonTop, BanButton_Click);
                    }
                }

                row.Parent = m_RowsPanel;
                top += ROW_HEIGHT + ROW_SPACING;
            }
            m_RowsPanel.ResumeLayout(false);
        }

        /// <summary>
        /// AutoEllipsis cuts text that does not fit the fixed bounds and ends it with an ellipsis.
        /// </summary>
        private static Label AddLabel(Panel a_Row, string a_Name, string a_Text, Rectangle a_Bounds, FontStyle a_FontStyle)
        {
            Label label = new Label();
            label.Name = a_Name;
            label.Text = a_Text;
            label.Bounds = a_Bounds;
            label.Font = new Font("Arial", 9F, a_FontStyle);
            label.AutoEllipsis = true;
            label.Parent = a_Row;
            return label;
        }

        /// <summary>
        /// Buttons are aligned 6 pixels from the right edge of the row and copy its Tag, so each
        /// click handler reads the player from the sender.
        /// </summary>
        private static void AddButton(Panel a_Row, string a_Name, string a_Text, int a_Top, EventHandler a_OnClick)
        {
            MoneypolyButton button = new MoneypolyButton();
            button.Name = a_Name;
            button.Text = Translator.Translate(a_Text);
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            button.Bounds = new Rectangle(a_Row.Width - BUTTON_WIDTH - 6, a_Top, BUTTON_WIDTH, BUTTON_HEIGHT);
            button.Tag = a_Row.Tag;
            button.Click += a_OnClick;
            button.Parent = a_Row;
        }

        /// <summary>
        /// The name of a square: properties know theirs, the other squares are named by their kind.
        /// </summary>
        private static string GetCardName(Card a_Card)
        {
            // Any card that matches none of the type tests below is named a lucky card.
            if (a_Card is PropertyCard)
            {
                return a_Card.ToString();
            }
            if (a_Card is GoodSpeedCard)
            {
                return Translator.Translate("@Good Speed");
            }
            if (a_Card is JailCard)
            {
                return Translator.Translate("@Jail");
            }
            if (a_Card is GotoJailCard)
            {
                return Translator.Translate("@Go to jail");
            }
            if (a_Card is ParkingLotCard)
            {
                return Translator.Translate("@Parking");
            }
            if (a_Card is IncomeTaxCard)
            {
                return Translator.Translate("@Income tax");
            }
            return Translator.Translate("@Lucky card");
        }
        #endregion

        #region Events
        /// <summary>
        /// The player comes from the copy taken when the rows were built, so the handler checks by
        /// id that the player is still in the list. If not, nothing happens and the form stays
        /// open.
        /// </summary>
        private void ProposeButton_Click(object sender, EventArgs e)
        {
            Player player = (Player)((Control)sender).Tag;
            if (m_Players.GetPlayerByID(player.PlayerID) != null)
            {
                m_GUIModule.OpenProposalControl(player);
                Close();
            }
        }

        /// <summary>
        /// Unlike propose, banning leaves this form open.
        /// </summary>
        private void BanButton_Click(object sender, EventArgs e)
        {
            Player player = (Player)((Control)sender).Tag;
            m_GUIModule.OpenBanPlayerForm(player);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The reference check keeps a newer form registered when an older one closes.
        /// </summary>
        private void PlayersDetailsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_OpenForm == this)
            {
                m_OpenForm = null;
            }
        }
        #endregion
    }
}
