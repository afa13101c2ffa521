using System;
using System.Drawing;
using System.Windows.Forms;
using General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// Before the start, the game owner's kick mark beside each other player's item in the players list.
    /// </summary>
    internal class KickingClass : SideLabelClass
    {
        private const int LABEL_WIDTH = 45;

        internal event EventHandler<PlayerIdEventArgs> OnKickClick;

        internal KickingClass(GUIModule a_GUIModule)
            : base(a_GUIModule)
        {
            m_GUIModule.OnTurnStart += GUIModule_OnTurn;
            m_GUIModule.OnTurnEnd += GUIModule_OnTurn;
        }

        /// <summary>
        /// Places the marks at the right end of the list items, for every player but the owner himself.
        /// </summary>
        protected override void InitPlayerIdToLabelDic()
        {
            m_LabelLeft = m_GUIModule.UserList.Left + m_GUIModule.UserList.Width - LABEL_WIDTH;
            base.InitPlayerIdToLabelDic();

            int ownPlayerId = m_GUIModule.Players.GetOwnPlayerID();
            Label ownLabel;
            if (m_PlayerIdToLabel.TryGetValue(ownPlayerId, out ownLabel))
            {
                m_PlayerIdToLabel.Remove(ownPlayerId);
                ownLabel.Parent = null;
                ownLabel.Dispose();
            }
        }

        internal override Label CreateLabel()
        {
            Label kickLabel = base.CreateLabel();
            kickLabel.Text = Translator.Translate("@Kick");
            kickLabel.ForeColor = Color.DarkRed;
            kickLabel.Cursor = Cursors.Hand;
            kickLabel.Click += KickLabel_Click;
            return kickLabel;
        }

        /// <summary>
        /// Takes the marks away (the game has started).
        /// </summary>
        internal void Uninitialize()
        {
            m_GUIModule.OnTurnStart -= GUIModule_OnTurn;
            m_GUIModule.OnTurnEnd -= GUIModule_OnTurn;
            foreach (Label kickLabel in m_PlayerIdToLabel.Values)
            {
                kickLabel.Click -= KickLabel_Click;
                kickLabel.Parent = null;
                kickLabel.Dispose();
            }
            m_PlayerIdToLabel.Clear();
        }

        /// <summary>
        /// The first turn means the game has started: no more kicking.
        /// </summary>
        private void GUIModule_OnTurn(object sender, EventArgs e)
        {
            if (m_GUIModule.IsGameStarted)
            {
                Uninitialize();
            }
        }

        private void KickLabel_Click(object sender, EventArgs e)
        {
            int playerId = (int)((Label)sender).Tag;
            if (OnKickClick != null)
            {
                OnKickClick(this, new PlayerIdEventArgs(playerId));
            }
        }
    }
}
