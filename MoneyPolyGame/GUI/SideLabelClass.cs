/*
 * Keeps one label per player on the main form, each kept level with that player's row in the user
 * list and keyed by player ID. The dictionary is built from the players present at construction.
 * After that, the GUI module's user-added and user-removed events keep it in step. The base class
 * sets no text; subclasses such as TimingClass write into the labels.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MonopolXP.GUI
{
    class SideLabelClass
    {
        protected Dictionary<int, Label> m_PlayerIdToLabel;
        protected GUIModule m_GUIModule;
        /// <summary>
        /// Horizontal position given to every label on the main form.
        /// </summary>
        protected int m_LabelLeft = 62;

        internal SideLabelClass(GUIModule a_GUIModule)
        {
            m_GUIModule = a_GUIModule;

            InitPlayerIdToLabelDic();

            a_GUIModule.OnUserRemoved += new AddRemoveUserEventHandler(GUIModule_OnUserRemoved);
            a_GUIModule.OnUserAdded += new AddRemoveUserEventHandler(GUIModule_OnUserAdded);
        }

        void GUIModule_OnUserAdded(object sender, AddRemoveUserEventArgs e)
        {
            AddPlayerToDic(m_GUIModule.Players.GetPlayerByID(e.PlayerID));
        }

        void GUIModule_OnUserRemoved(object sender, AddRemoveUserEventArgs e)
        {
            // Player IDs that have no label are ignored.
            if (m_PlayerIdToLabel.ContainsKey(e.PlayerID))
            {
                m_PlayerIdToLabel[e.PlayerID].Parent = null;
                m_PlayerIdToLabel.Remove(e.PlayerID);

                // The remaining labels are realigned by reading their players' row positions again
                // after the removal.
                foreach (int playerId in m_PlayerIdToLabel.Keys)
                {
                    m_PlayerIdToLabel[playerId].Top = m_GUIModule.UserList.GetListItemForPlayerId(playerId).Top + m_GUIModule.UserList.Top;
                }
            }
        }

        internal virtual Label CreateLabel()
        {
            Label label = new Label();
            // AddPlayerToDic later replaces this width with 45.
            label.Width = 34;
            return label;
        }

        protected virtual void InitPlayerIdToLabelDic()
        {
            m_PlayerIdToLabel = new Dictionary<int, Label>();
            foreach (Player player in m_GUIModule.GetPlayersList())
            {
                AddPlayerToDic(player);
            }
        }

        protected void AddPlayerToDic(Player a_Player)
        {
            Label playerSideLabel = CreateLabel();

            playerSideLabel.Left = m_LabelLeft;
            playerSideLabel.RightToLeft = RightToLeft.No;
            playerSideLabel.TextAlign = ContentAlignment.MiddleRight;
            // The row's top plus the user list's top places the label level with the player's row.
            playerSideLabel.Top = m_GUIModule.UserList.GetListItemForPlayerId(a_Player.PlayerID).Top + m_GUIModule.UserList.Top;
            // At 96 DPI the divisor is 1, so the font is 10.3125 points.
            playerSideLabel.Font = new Font("Arial", 10.3125f / (General.GUIUtilities.GetDpiX(MainForm.sMainForm) / 96), FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            playerSideLabel.BackColor = ColorTranslator.FromWin32(0xbcbaba);
            playerSideLabel.Height = 34;
            playerSideLabel.Width = 45;
            playerSideLabel.Visible = true;
            playerSideLabel.Parent = m_GUIModule.MainForm;
            playerSideLabel.BringToFront();
            playerSideLabel.Tag = a_Player.PlayerID;
            // Dictionary.Add throws if this player ID already has a label.
            m_PlayerIdToLabel.Add(a_Player.PlayerID, playerSideLabel);
        }
    }
}
