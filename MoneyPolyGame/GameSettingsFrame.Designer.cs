namespace MonopolXP
{
	using System;
	using MonopolXP.GUI.General;
	using General;
	
	internal class GameSettingsFrame : System.Windows.Forms.UserControl
	{
        string m_CantStartWithOnlyOnePlayerText;
        string m_NotAllPlayersReadyText;

		GameBusinessLogic m_GameBusinessLogic;

		private MonopolXP.GUI.StateButton StartGameButton;

		PlayersList m_Players;

		private System.ComponentModel.Container components = null;

		internal GameSettingsFrame(GameBusinessLogic a_GameBusinessLogic, PlayersList a_Players)
		{
            m_Players = a_Players;
			m_GameBusinessLogic = a_GameBusinessLogic;

            m_CantStartWithOnlyOnePlayerText = Translator.Translate("@Can't start game with only one player");
            m_NotAllPlayersReadyText = Translator.Translate("@Not all the players are ready");
			InitializeComponent();

		}

        internal void SetStartGameButton(bool a_Value)
        {
            this.StartGameButton.Enabled = a_Value;
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.StartGameButton = new MonopolXP.GUI.StateButton();
			this.SuspendLayout();

			this.StartGameButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.StartGameButton.Location = new System.Drawing.Point(0, 0);
			this.StartGameButton.MouseOverImage = null;
			this.StartGameButton.Name = "StartGameButton";
			this.StartGameButton.RegularImage = null;
			this.StartGameButton.Size = new System.Drawing.Size(135, 43);
			this.StartGameButton.TabIndex = 2;
			this.StartGameButton.Click += new System.EventHandler(this.StartGameButton_Click);

			this.BackColor = System.Drawing.Color.FromArgb(186, 186, 188);
			this.Controls.Add(this.StartGameButton);
			this.Name = "GameSettingsFrame";
			this.Size = new System.Drawing.Size(135, 43);
			this.ResumeLayout(false);

		}

		private void StartGameButton_Click(object sender, System.EventArgs e)
		{
            if (m_Players.Count < 2)
            {
                MonopolXP.GUI.MoneypolyBox.Show(m_CantStartWithOnlyOnePlayerText );
                return;
            }
            else if (!m_Players.AllPlayersReady())
            {
                MonopolXP.GUI.MoneypolyBox.Show(m_NotAllPlayersReadyText);
                return;
            }
            else
            {
                m_GameBusinessLogic.SendStartGameRequest();
            }
        }
	}
}
