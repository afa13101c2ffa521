using System;
using System.Drawing;
using System.Windows.Forms;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// A player's token on the board. It stands on a CardLayout (its Parent); the border around the picture is
    /// coloured while it is the player's turn.
    /// </summary>
    internal class PlayerLayout : UserControl
    {
        #region Variables
        /// <summary>
        /// The 2-pixel frame around the picture is the control's own background, so it shows gold
        /// while Active is set and nothing otherwise.
        /// </summary>
        private const int BORDER_WIDTH = 2;
        private const int DEFAULT_PICTURE_SIZE = 20;

        private static readonly Color m_ActiveColor = Color.Gold;

        private Player m_Player;
        private PictureBox m_PlayerPicture;
        #endregion

        #region Constructor
        internal PlayerLayout()
        {
            // A control accepts Color.Transparent as BackColor only after this style is set, so
            // this line must stay before the next.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;

            m_PlayerPicture = new PictureBox();
            m_PlayerPicture.Name = "PlayerPicture";
            m_PlayerPicture.BackColor = Color.Transparent;
            m_PlayerPicture.SizeMode = PictureBoxSizeMode.StretchImage;
            m_PlayerPicture.Location = new Point(BORDER_WIDTH, BORDER_WIDTH);
            m_PlayerPicture.Size = new Size(DEFAULT_PICTURE_SIZE, DEFAULT_PICTURE_SIZE);
            m_PlayerPicture.Click += PlayerPicture_Click;
            m_PlayerPicture.Parent = this;

            // The picture sits at (2,2), so the control is 2 pixels larger on each side: 20 + 2 *
            // 2 = 24 pixels square by default.
            Size = new Size(DEFAULT_PICTURE_SIZE + (2 * BORDER_WIDTH), DEFAULT_PICTURE_SIZE + (2 * BORDER_WIDTH));
        }
        #endregion

        #region Properties
        internal Player Player
        {
            get
            {
                return m_Player;
            }
        }

        /// <summary>
        /// The token's picture (GUIModule makes it blink while the player has not dropped the dice).
        /// </summary>
        internal Control PlayerPicture
        {
            get
            {
                return m_PlayerPicture;
            }
        }

        /// <summary>
        /// Marks the player whose turn it is.
        /// </summary>
        internal bool Active
        {
            set
            {
                BackColor = value ? m_ActiveColor : Color.Transparent;
                if (value)
                {
                    // The active token is drawn above the other tokens that share its square.
                    BringToFront();
                }
                Invalidate();
            }
        }
        #endregion

        #region Methods
        internal void SetRelatedPlayer(Player a_Player, GUIModule a_GUIModule, bool a_Active)
        {
            m_Player = a_Player;
            // The name is unique per player id.
            Name = "PlayerLayout" + a_Player.PlayerID;
            GeneratePlayerPicture();
            Active = a_Active;
        }

        /// <summary>
        /// Moves the token onto the given square; may be called from the animation thread.
        /// </summary>
        internal void SetLocation(CardLayout a_CardLayout)
        {
            // When called off the UI thread, the move is queued with BeginInvoke and runs later.
            // Otherwise the card layout places the token at once.
            if (a_CardLayout.InvokeRequired || (GUIFunctions.m_Control != null && GUIFunctions.m_Control.InvokeRequired))
            {
                GUIFunctions.MovePlayerBeginInvoke(this, a_CardLayout);
            }
            else
            {
                a_CardLayout.MovePlayer(this);
            }
        }

        /// <summary>
        /// Shows the board picture of the player's token (none while the player has not picked one).
        /// </summary>
        internal void GeneratePlayerPicture()
        {
            Image picture = null;
            int pictureId = m_Player.PlayerPictureID;
            // Ids of 0 or below, or at or past the picture count, give no picture and hide the
            // token.
            if (pictureId > 0 && pictureId < MetaData.Instance.GetPlayerPicturesCount())
            {
                picture = ImageUtils.Instance.GetBitmap(MetaData.Instance.GetPlayerPictures()[pictureId].BoardPicture);
            }

            m_PlayerPicture.Image = picture;
            if (picture != null)
            {
                // The frame follows the picture's own size; a 32x32 picture makes a 36x36 control.
                // Without a picture the previous size is kept.
                m_PlayerPicture.Size = picture.Size;
                Size = new Size(picture.Width + (2 * BORDER_WIDTH), picture.Height + (2 * BORDER_WIDTH));
            }
            Visible = picture != null;

            // The token is placed again on its square because its size may have changed. This does
            // nothing until the token stands on a CardLayout.
            CardLayout cardLayout = Parent as CardLayout;
            if (cardLayout != null)
            {
                cardLayout.MovePlayer(this);
            }
        }
        #endregion

        #region Events
        private void PlayerPicture_Click(object sender, EventArgs e)
        {
            // The picture covers almost all of the control, so its clicks are raised as the
            // control's own Click.
            OnClick(e);
        }
        #endregion
    }
}
