using System;
using System.Configuration;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.GamesList;

namespace MonopolXP
{
    /// <summary>
    /// The program's start form. It opens the games list for the lobby server named in the settings
    /// (LobbyServerIP, LobbyServerPort) and stays out of sight; closing the games list ends the program.
    /// </summary>
    internal class EnterForm : Form
    {
        private GLBusinessLogic m_GLBusinessLogic;
        private GamesForm m_GamesForm;
        private bool m_Started;

        internal EnterForm()
        {
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Opacity = 0;
            this.Text = "MoneyPolyGame";
        }

        /// <summary>
        /// The first show opens the games list instead of this form.
        /// </summary>
        protected override void SetVisibleCore(bool a_Value)
        {
            if (a_Value && !m_Started)
            {
                m_Started = true;
                OpenGamesList();
            }
            base.SetVisibleCore(false);
        }

        private void OpenGamesList()
        {
            string ip = ConfigurationManager.AppSettings["LobbyServerIP"];
            int port;
            if (string.IsNullOrEmpty(ip) || !int.TryParse(ConfigurationManager.AppSettings["LobbyServerPort"], out port))
            {
                MessageBox.Show(Translator.Translate("@The lobby server is missing in MoneyPolyGame.exe.config"));
                Application.Exit();
                return;
            }

            m_GLBusinessLogic = new GLBusinessLogic();
            m_GamesForm = new GamesForm(ip, port, m_GLBusinessLogic);
            m_GamesForm.Show();
        }
    }
}
