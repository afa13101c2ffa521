/*
 * Keeps a column of player panels on the main form in step with a PlayersList, one panel per
 * player, each showing a picture, name and money. Every public entry point ends up in Synchronize,
 * which drops panels whose player is gone, creates panels for new players, refreshes each one and
 * stacks them in list order. The turn highlight is stored in m_TurnPlayerId, so SetTurn recolours
 * the panels at once and later refreshes keep the colour. A click anywhere on a panel asks the
 * GUIModule to open the full details form.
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
    /// The players list at the side of the main form: each player's picture, name and money, the player whose turn
    /// it is marked. A click on a player opens the players details form.
    /// </summary>
    internal class UserList : UserControl
    {
        #region Variables
        /// <summary>
        /// Panels are stacked at a pitch of ITEM_HEIGHT + ITEM_SPACING = 38 pixels, so the third
        /// player's panel has Top 76.
        /// </summary>
        private const int ITEM_HEIGHT = 34;
        private const int ITEM_SPACING = 4;
        private const int PICTURE_SIZE = 30;
        private const int DEFAULT_LEFT = 110;
        private const int DEFAULT_TOP = 130;
        private const int DEFAULT_WIDTH = 170;
        private const int SIDE_LABEL_WIDTH = 47; // room at an item's right end for the kick mark beside it

        private static readonly Color m_ItemColor = Color.FromArgb(186, 186, 188);
        private static readonly Color m_TurnColor = Color.FromArgb(255, 214, 90);

        private PlayersList m_Players;
        private GUIModule m_GUIModule;
        /// <summary>
        /// Keyed by PlayerID so that panels survive reordering and can be reused between refreshes
        /// instead of being rebuilt.
        /// </summary>
        private Dictionary<int, Panel> m_PlayerIdToItem;
        /// <summary>
        /// -1 means no panel is highlighted until SetTurn is called.
        /// </summary>
        private int m_TurnPlayerId;
        private string m_MoneyTypeText;
        #endregion

        #region Constructor
        internal UserList(PlayersList a_Players, GameBusinessLogic a_GameBusinessLogic, MainForm a_MainForm, GUIModule a_GUIModule)
        {
            m_Players = a_Players;
            m_GUIModule = a_GUIModule;
            m_PlayerIdToItem = new Dictionary<int, Panel>();
            m_TurnPlayerId = -1;
            m_MoneyTypeText = Translator.Translate("@MoneyType");

            BackColor = Color.Transparent;
            Left = DEFAULT_LEFT;
            Top = DEFAULT_TOP;
            Width = DEFAULT_WIDTH;
            // Sized for the largest possible game, not the current one; for example, six allowed
            // players would give 6 * 38 = 228 pixels.
            Height = MetaData.Instance.MaxPlayers() * (ITEM_HEIGHT + ITEM_SPACING);

            // The panels are built before the control is given its parent form.
            Synchronize();
            Parent = a_MainForm;
        }
        #endregion

        #region Methods
        internal void OnPlayerAdded(object sender, AddRemoveUserEventArgs e)
        {
            Synchronize();
        }

        internal void OnPlayerRemoved(object sender, AddRemoveUserEventArgs e)
        {
            // The panel is detached and disposed here by the event's id; the Synchronize that
            // follows finds nothing more to drop for it.
            Panel item;
            if (m_PlayerIdToItem.TryGetValue(e.PlayerID, out item))
            {
                m_PlayerIdToItem.Remove(e.PlayerID);
                item.Parent = null;
                item.Dispose();
            }
            Synchronize();
        }

        /// <summary>
        /// Shows every player's current picture, name and money.
        /// </summary>
        internal void UpdateLayout()
        {
            Synchronize();
        }

        /// <summary>
        /// Marks the player whose turn it is.
        /// </summary>
        internal void SetTurn(int a_PlayerID)
        {
            m_TurnPlayerId = a_PlayerID;
            foreach (KeyValuePair<int, Panel> pair in m_PlayerIdToItem)
            {
                pair.Value.BackColor = pair.Key == m_TurnPlayerId ? m_TurnColor : m_ItemColor;
            }
        }

        /// <summary>
        /// The list item of the player (its Top is relative to the list).
        /// </summary>
        internal Control GetListItemForPlayerId(int a_PlayerId)
        {
            // An unknown id first triggers a refresh, and the result is still null if the player
            // is not in the PlayersList.
            if (!m_PlayerIdToItem.ContainsKey(a_PlayerId))
            {
                Synchronize();
            }

            Panel item;
            m_PlayerIdToItem.TryGetValue(a_PlayerId, out item);
            return item;
        }

        /// <summary>
        /// Makes the items follow the players list: adds the new players, drops the ones that left, refreshes the
        /// rest and places them in the list's order.
        /// </summary>
        private void Synchronize()
        {
            List<int> playerIds = new List<int>();
            foreach (Player player in m_Players.CopyPlayers())
            {
                playerIds.Add(player.PlayerID);
            }

            // Iterates over a copy of the keys because removing entries from a Dictionary while
            // enumerating it throws.
            foreach (int playerId in new List<int>(m_PlayerIdToItem.Keys))
            {
                if (!playerIds.Contains(playerId))
                {
                    Panel oldItem = m_PlayerIdToItem[playerId];
                    m_PlayerIdToItem.Remove(playerId);
                    oldItem.Parent = null;
                    oldItem.Dispose();
                }
            }

            // Tops are reassigned on every pass, so a removal closes the gap: after the first of
            // three players leaves, the others move to 0 and 38.
            int top = 0;
            foreach (Player player in m_Players.CopyPlayers())
            {
                Panel item;
                if (!m_PlayerIdToItem.TryGetValue(player.PlayerID, out item))
                {
                    item = CreateItem(player);
                    m_PlayerIdToItem.Add(player.PlayerID, item);
                }

                UpdateItem(item, player);
                item.Top = top;
                top += ITEM_HEIGHT + ITEM_SPACING;
            }
        }

        private Panel CreateItem(Player a_Player)
        {
            Panel item = new Panel();
            item.Name = "UserListItem" + a_Player.PlayerID;
            item.Left = 0;
            // The panel takes the list's width and its anchors stretch it; with Width 170 each
            // label is 170 - 30 - 8 - 47 = 85 pixels wide.
            item.Width = Width;
            item.Height = ITEM_HEIGHT;
            item.BackColor = m_ItemColor;
            item.Cursor = Cursors.Hand;
            item.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // The picture and labels get the same handler because a click on a child control does
            // not raise the parent panel's Click.
            item.Click += Item_Click;

            PictureBox picture = new PictureBox();
            picture.Name = "Picture";
            // Centres the 30-pixel picture vertically: (34 - 30) / 2 = 2.
            picture.Bounds = new Rectangle(2, (ITEM_HEIGHT - PICTURE_SIZE) / 2, PICTURE_SIZE, PICTURE_SIZE);
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            picture.BackColor = Color.Transparent;
            picture.Click += Item_Click;
            picture.Parent = item;

            Label nameLabel = new Label();
            nameLabel.Name = "NameLabel";
            // The name takes the upper half (y 1, height 16), and the money label below takes the
            // lower half from y 17.
            nameLabel.Bounds = new Rectangle(PICTURE_SIZE + 6, 1, Width - PICTURE_SIZE - 8 - SIDE_LABEL_WIDTH, (ITEM_HEIGHT / 2) - 1);
            nameLabel.Font = new Font("Arial", 9F, FontStyle.Bold);
            nameLabel.AutoEllipsis = true;
            nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            nameLabel.BackColor = Color.Transparent;
            nameLabel.Click += Item_Click;
            nameLabel.Parent = item;

            Label moneyLabel = new Label();
            moneyLabel.Name = "MoneyLabel";
            moneyLabel.Bounds = new Rectangle(PICTURE_SIZE + 6, ITEM_HEIGHT / 2, Width - PICTURE_SIZE - 8 - SIDE_LABEL_WIDTH, (ITEM_HEIGHT / 2) - 1);
            moneyLabel.Font = new Font("Arial", 9F, FontStyle.Regular);
            moneyLabel.BackColor = Color.Transparent;
            moneyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            moneyLabel.Click += Item_Click;
            moneyLabel.Parent = item;

            item.Parent = this;
            return item;
        }

        private void UpdateItem(Panel a_Item, Player a_Player)
        {
            // Looks up the children by the Name values given in CreateItem, so those strings must
            // stay in step.
            PictureBox picture = (PictureBox)a_Item.Controls["Picture"];
            Image image = null;
            int pictureId = a_Player.PlayerPictureID;
            // Only ids from 1 up to one below the picture count show an image; 0, negative or
            // out-of-range ids clear the picture.
            if (pictureId > 0 && pictureId < MetaData.Instance.GetPlayerPicturesCount())
            {
                image = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetPlayerPictures()[pictureId].ListPicture);
            }
            picture.Image = image;

            a_Item.Controls["NameLabel"].Text = a_Player.PlayerName;

            Control moneyLabel = a_Item.Controls["MoneyLabel"];
            // Money is followed directly by the translated money text, and a negative balance such
            // as -50 turns red.
            moneyLabel.Text = a_Player.Money + m_MoneyTypeText;
            moneyLabel.ForeColor = a_Player.Money < 0 ? Color.Red : Color.Black;

            // Reapplies the turn colour so that a refreshed or newly created panel matches the
            // last SetTurn.
            a_Item.BackColor = a_Player.PlayerID == m_TurnPlayerId ? m_TurnColor : m_ItemColor;
        }
        #endregion

        #region Events
        private void Item_Click(object sender, EventArgs e)
        {
            m_GUIModule.ShowPlayerFullDetailsForm();
        }
        #endregion
    }
}
