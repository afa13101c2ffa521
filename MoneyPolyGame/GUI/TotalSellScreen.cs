using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The screen of a player in minus who ended the turn: lists his streets, houses and other cards with what the
    /// system recommends to sell, lets him change it, shows what the sale brings against the debt, and sends the sale.
    /// </summary>
    internal class TotalSellScreen : UserControl
    {
        /// <summary>
        /// One card of the player: the houses to sell and whether the card itself is sold.
        /// </summary>
        private class SellRow
        {
            internal PropertyCard Card;
            internal NumericUpDown HousesUpDown;
            internal CheckBox SellCardCheckBox;
            internal Label ValueLabel;

            internal int HousesToSell
            {
                get
                {
                    // Cards without houses get no NumericUpDown, so they count none.
                    return HousesUpDown != null ? (int)HousesUpDown.Value : 0;
                }
            }

            /// <summary>
            /// The count that GameModule.TotalSell reads: the houses to sell, plus one to sell the card itself.
            /// </summary>
            internal int Count
            {
                get
                {
                    return HousesToSell + (SellCardCheckBox.Checked ? 1 : 0);
                }
            }

            /// <summary>
            /// What GameModule.TotalSell pays for this count: houses from the top (a hotel first), then half the price.
            /// </summary>
            internal int Value
            {
                // Houses go from the top, so after the decrement houses == 4 marks the fifth
                // house, the hotel. Anything of the count left over sells the card for half its
                // price. Example: 5 houses, HotelCost 200, HouseCost 100, count 2 gives 100 + 50 =
                // 150. With count 6 it gives 200 + 4 × 50 + Price / 2. Each half is rounded down
                // on its own.
                get
                {
                    int value = 0;
                    int count = Count;
                    HostPlace hostPlace = Card as HostPlace;
                    if (hostPlace != null)
                    {
                        int houses = hostPlace.NumberOfHouses;
                        while (houses > 0 && count > 0)
                        {
                            houses--;
                            value += (houses == 4 ? hostPlace.HotelCost : hostPlace.HouseCost) / 2;
                            count--;
                        }
                    }
                    if (count > 0)
                    {
                        value += Card.Price / 2;
                    }
                    return value;
                }
            }
        }

        #region Variables
        /// <summary>
        /// Also used for the result when the sale does not cover the debt.
        /// </summary>
        private static readonly Color m_ThemeColor = Color.FromArgb(180, 39, 37);
        private const int FRAME_WIDTH = 2;
        private const int ROW_HEIGHT = 26;

        private Player m_Player;
        private GameBusinessLogic m_GameBusinessLogic;
        private GUIModule m_GUIModule;
        private List<SellRow> m_Rows;
        /// <summary>
        /// True while the code sets the controls itself, so their change handlers neither correct
        /// each other nor sum again.
        /// </summary>
        private bool m_Filling;
        /// <summary>
        /// Read after Translator.Translate, so it holds the translated caption. The button gets it
        /// back when the screen is shown and hidden.
        /// </summary>
        private readonly string m_SellText;

        private Label m_TitleLabel;
        private Label m_InfoLabel;
        private Label m_CardHeaderLabel;
        private Label m_HousesHeaderLabel;
        private Label m_SellHeaderLabel;
        private Label m_ValueHeaderLabel;
        private Panel m_RowsPanel;
        private Label m_DebtLabel;
        private Label m_SaleLabel;
        private Label m_ResultLabel;
        private MoneypolyButton m_SellButton;
        #endregion

        #region Construction
        internal TotalSellScreen()
        {
            m_Rows = new List<SellRow>();
            BuildControls();
            Translator.Translate(this);
            m_SellText = m_SellButton.Text;
        }

        private void BuildControls()
        {
            SuspendLayout();
            Name = "TotalSellScreen";
            BackColor = Color.FromArgb(163, 201, 214);
            Size = new Size(440, 440);
            Font = new Font("Arial", 9F, FontStyle.Bold);
            ForeColor = Color.FromArgb(5, 11, 99);

            m_TitleLabel = CreateLabel("TitleLabel", "@Total sell", new Rectangle(FRAME_WIDTH, FRAME_WIDTH, 440 - 2 * FRAME_WIDTH, 24));
            m_TitleLabel.BackColor = m_ThemeColor;
            m_TitleLabel.ForeColor = Color.White;
            m_TitleLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            m_TitleLabel.TextAlign = ContentAlignment.MiddleCenter;

            m_InfoLabel = CreateLabel("InfoLabel", "@You are in minus: choose what to sell to pay the debt",
                new Rectangle(10, 30, 420, 34));
            m_InfoLabel.TextAlign = ContentAlignment.MiddleCenter;

            m_CardHeaderLabel = CreateLabel("CardHeaderLabel", "@Card", new Rectangle(10, 68, 200, 18));
            m_HousesHeaderLabel = CreateLabel("HousesHeaderLabel", "@Houses", new Rectangle(214, 68, 70, 18));
            m_SellHeaderLabel = CreateLabel("SellHeaderLabel", "@Sell", new Rectangle(290, 68, 50, 18));
            m_ValueHeaderLabel = CreateLabel("ValueHeaderLabel", "@Brings", new Rectangle(344, 68, 80, 18));

            m_RowsPanel = new Panel();
            m_RowsPanel.Name = "RowsPanel";
            m_RowsPanel.Bounds = new Rectangle(10, 88, 420, 226);
            m_RowsPanel.AutoScroll = true;
            m_RowsPanel.BackColor = Color.White;

            m_DebtLabel = CreateLabel("DebtLabel", string.Empty, new Rectangle(10, 320, 420, 18));
            m_SaleLabel = CreateLabel("SaleLabel", string.Empty, new Rectangle(10, 340, 420, 18));
            m_ResultLabel = CreateLabel("ResultLabel", string.Empty, new Rectangle(10, 360, 420, 18));

            m_SellButton = CreateButton("SellButton", "@Sell", new Rectangle(145, 396, 150, 32));
            m_SellButton.Click += SellButton_Click;

            Controls.AddRange(new Control[] { m_TitleLabel, m_InfoLabel, m_CardHeaderLabel, m_HousesHeaderLabel, m_SellHeaderLabel,
                m_ValueHeaderLabel, m_RowsPanel, m_DebtLabel, m_SaleLabel, m_ResultLabel, m_SellButton });
            ResumeLayout(false);
        }

        private Label CreateLabel(string a_Name, string a_Text, Rectangle a_Bounds)
        {
            Label label = new Label();
            label.Name = a_Name;
            label.Text = a_Text;
            label.Bounds = a_Bounds;
            label.BackColor = Color.Transparent;
            return label;
        }

        private MoneypolyButton CreateButton(string a_Name, string a_Text, Rectangle a_Bounds)
        {
            MoneypolyButton button = new MoneypolyButton();
            button.Name = a_Name;
            button.Text = a_Text;
            button.Bounds = a_Bounds;
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            button.ThemeColor = m_ThemeColor;
            return button;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, FRAME_WIDTH);
        }
        #endregion

        #region Screen
        /// <summary>
        /// Shows the player's cards with the system's recommendation and starts the total-sell timer.
        /// </summary>
        internal void ShowScreen(Player a_Player, GameBusinessLogic a_GameBusinessLogic, GUIModule a_GUIModule)
        {
            // Showing again drops the previous module's turn-end handler and timer first.
            // Otherwise the handler would run twice and the old count down would still click.
            if (m_GUIModule != null)
            {
                m_GUIModule.OnTurnEnd -= OnTurnEnd;
                m_GUIModule.RemoveTimer(m_SellButton);
            }

            m_Player = a_Player;
            m_GameBusinessLogic = a_GameBusinessLogic;
            m_GUIModule = a_GUIModule;
            m_GUIModule.OnTurnEnd += OnTurnEnd;

            BuildRows();
            ApplyRecommendation();

            m_SellButton.Text = m_SellText;
            // Tag 0 for a fresh screen. SellButton_Click sets it to 1 once it refused a sale.
            m_SellButton.Tag = 0;
            Visible = true;
            BringToFront();
            // The timer starts last, after the rows and the recommendation are in place, so a
            // time-out click sends them.
            m_GUIModule.AddTimer(m_SellButton, m_SellText, MetaData.Instance.GetTotalSellTime());
        }

        private void BuildRows()
        {
            m_RowsPanel.SuspendLayout();
            // Disposing a child takes it out of Controls, so the loop goes from the end to keep
            // the indexes valid.
            for (int i = m_RowsPanel.Controls.Count - 1; i >= 0; i--)
            {
                m_RowsPanel.Controls[i].Dispose();
            }
            m_RowsPanel.Controls.Clear();
            m_Rows.Clear();

            List<Card> cards = m_GUIModule.GetPlayerCards(m_Player);
            int top = 2;
            foreach (Card card in cards)
            {
                PropertyCard propertyCard = card as PropertyCard;
                // The out of jail card is not sold here.
                if (propertyCard == null || propertyCard is OutOfJailCard)
                {
                    continue;
                }

                SellRow row = new SellRow();
                row.Card = propertyCard;

                Label nameLabel = CreateLabel("CardLabel" + card.CardIndex, propertyCard.ToString(), new Rectangle(2, top + 4, 200, 18));
                nameLabel.AutoEllipsis = true;
                m_RowsPanel.Controls.Add(nameLabel);

                HostPlace hostPlace = propertyCard as HostPlace;
                // The NumericUpDown exists only for a host with houses. Elsewhere HousesUpDown
                // stays null, and every use checks for that.
                if (hostPlace != null && hostPlace.NumberOfHouses > 0)
                {
                    row.HousesUpDown = new NumericUpDown();
                    row.HousesUpDown.Name = "HousesUpDown" + card.CardIndex;
                    row.HousesUpDown.Bounds = new Rectangle(206, top + 1, 50, 22);
                    row.HousesUpDown.Minimum = 0;
                    row.HousesUpDown.Maximum = hostPlace.NumberOfHouses;
                    row.HousesUpDown.ValueChanged += HousesUpDown_ValueChanged;
                    m_RowsPanel.Controls.Add(row.HousesUpDown);

                    Label housesLabel = CreateLabel("HousesLabel" + card.CardIndex, "/" + hostPlace.NumberOfHouses,
                        new Rectangle(258, top + 4, 22, 18));
                    m_RowsPanel.Controls.Add(housesLabel);
                }

                row.SellCardCheckBox = new CheckBox();
                row.SellCardCheckBox.Name = "SellCardCheckBox" + card.CardIndex;
                row.SellCardCheckBox.Bounds = new Rectangle(290, top + 2, 40, 20);
                row.SellCardCheckBox.CheckedChanged += SellCardCheckBox_CheckedChanged;
                m_RowsPanel.Controls.Add(row.SellCardCheckBox);

                row.ValueLabel = CreateLabel("ValueLabel" + card.CardIndex, string.Empty, new Rectangle(334, top + 4, 70, 18));
                m_RowsPanel.Controls.Add(row.ValueLabel);

                // The handlers find their row through the Tag.
                if (row.HousesUpDown != null)
                {
                    row.HousesUpDown.Tag = row;
                }
                row.SellCardCheckBox.Tag = row;
                m_Rows.Add(row);
                top += ROW_HEIGHT;
            }
            m_RowsPanel.ResumeLayout(true);
        }

        /// <summary>
        /// Sets each card's count to what GameModule.GetSystemRecommended proposes (nothing for the others).
        /// </summary>
        private void ApplyRecommendation()
        {
            // The recommended count covers the houses first, then the card. Example: 3 houses and
            // a count of 4 give 3 houses plus the card checked. A count of 2 gives 2 houses and
            // the card unchecked.
            Dictionary<Card, int> recommended = m_GUIModule.GetSystemRecommended(m_Player);
            // Without this the handlers would force all houses when the card is checked, or
            // uncheck the card when fewer houses are set. The sums are updated once at the end.
            m_Filling = true;
            foreach (SellRow row in m_Rows)
            {
                int count = recommended.ContainsKey(row.Card) ? recommended[row.Card] : 0;
                int houses = (row.Card is HostPlace) ? ((HostPlace)row.Card).NumberOfHouses : 0;
                if (row.HousesUpDown != null)
                {
                    row.HousesUpDown.Value = Math.Min(count, houses);
                }
                row.SellCardCheckBox.Checked = count > houses;
            }
            m_Filling = false;
            UpdateSums();
        }

        private void UpdateSums()
        {
            int sale = 0;
            foreach (SellRow row in m_Rows)
            {
                int value = row.Value;
                row.ValueLabel.Text = value > 0 ? value.ToString() : string.Empty;
                sale += value;
            }

            string moneyType = Translator.Translate("@MoneyType");
            int result = m_Player.Money + sale;
            // The debt shows 0 when the money is not negative.
            m_DebtLabel.Text = string.Format(Translator.Translate("@Your debt: {0} {1}"), Math.Max(0, -m_Player.Money), moneyType);
            m_SaleLabel.Text = string.Format(Translator.Translate("@The sale brings: {0} {1}"), sale, moneyType);
            m_ResultLabel.Text = string.Format(Translator.Translate("@Your money after the sale: {0} {1}"), result, moneyType);
            m_ResultLabel.ForeColor = result < 0 ? m_ThemeColor : Color.FromArgb(0, 110, 0);
        }

        /// <summary>
        /// The same sum as UpdateSums, read from the controls at the moment of the click.
        /// </summary>
        private int GetResult()
        {
            int result = m_Player.Money;
            foreach (SellRow row in m_Rows)
            {
                result += row.Value;
            }
            return result;
        }

        private void HideScreen()
        {
            m_GUIModule.OnTurnEnd -= OnTurnEnd;
            m_GUIModule.RemoveTimer(m_SellButton);
            m_SellButton.Text = m_SellText;
            Visible = false;
        }

        /// <summary>
        /// The turn ended before the player sold: the screen closes and its timer stops.
        /// </summary>
        private void OnTurnEnd(object sender, EventArgs e)
        {
            if (Visible)
            {
                HideScreen();
            }
        }
        #endregion

        #region Events
        private void HousesUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (m_Filling)
            {
                return;
            }

            SellRow row = (sender as Control).Tag as SellRow;
            // Keeps the screen in the order Value pays: fewer than all houses means the card
            // stays.
            if (row.HousesToSell < row.HousesUpDown.Maximum && row.SellCardCheckBox.Checked)
            {
                // The card itself is sold only after all its houses.
                m_Filling = true;
                row.SellCardCheckBox.Checked = false;
                m_Filling = false;
            }
            UpdateSums();
        }

        private void SellCardCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Filling)
            {
                return;
            }

            SellRow row = (sender as Control).Tag as SellRow;
            // Checking the card sells all its houses as well, matching how Value and TotalSell
            // count.
            if (row.SellCardCheckBox.Checked && row.HousesUpDown != null)
            {
                m_Filling = true;
                row.HousesUpDown.Value = row.HousesUpDown.Maximum;
                m_Filling = false;
            }
            UpdateSums();
        }

        private void SellButton_Click(object sender, EventArgs e)
        {
            // The timer may click after the screen was hidden.
            if (!Visible || m_GUIModule == null)
            {
                return;
            }

            TimerObject timerObject = m_GUIModule.FindTimerObjectByButton(m_SellButton);
            bool timeOut = timerObject != null && timerObject.Seconds <= 0;
            // The player may not send a sale short of the debt. When the time ran out, the
            // system's recommendation replaces his choice and is sent, even if it still falls
            // short.
            if (GetResult() < 0)
            {
                if (!timeOut)
                {
                    m_SellButton.Tag = 1;
                    MoneypolyBox.Show(Translator.Translate("@The sale does not cover the debt"));
                    return;
                }
                ApplyRecommendation();
            }

            // Parallel lists: counts[i] belongs to cards[i]. Cards with a count of 0 are left out,
            // so both lists may be empty.
            List<int> cards = new List<int>();
            List<int> counts = new List<int>();
            foreach (SellRow row in m_Rows)
            {
                int count = row.Count;
                if (count > 0)
                {
                    cards.Add(row.Card.CardIndex);
                    counts.Add(count);
                }
            }

            // Hidden and timer removed before sending, so the count down cannot click a second
            // time.
            HideScreen();
            m_GameBusinessLogic.SendTotalSellAnswerMessage(cards, counts);
        }
        #endregion
    }
}
