using System;
using System.Configuration;
using System.Windows.Forms;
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

        internal EnterForm()
        {
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            // Opacity 0 and no taskbar entry keep the form unseen even before Hide runs.
            this.Opacity = 0;
            this.Text = "MoneyPolyGame";
        }

        /// <summary>
        /// Once this form has loaded (Mono's timers tick only then), it steps out of sight and opens the games list.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Hide();
            OpenGamesList();
        }

        private void OpenGamesList()
        {
            string ip = ConfigurationManager.AppSettings["LobbyServerIP"];
            // int.Parse throws if LobbyServerPort is missing or not a number.
            int port = int.Parse(ConfigurationManager.AppSettings["LobbyServerPort"]);
            m_GLBusinessLogic = new GLBusinessLogic();
            m_GamesForm = new GamesForm(ip, port, m_GLBusinessLogic);
            m_GamesForm.Show();
        }
    }
}
