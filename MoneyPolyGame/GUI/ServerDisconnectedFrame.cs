using System.Drawing;
using System.Windows.Forms;
using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI
{
    /// <summary>
    /// The notice shown over the board when the connection to the server is lost.
    /// </summary>
    internal class ServerDisconnectedFrame : UserControl
    {
        private const int FRAME_WIDTH = 2;

        private Label m_TitleLabel;
        private Label m_MessageLabel;

        internal ServerDisconnectedFrame()
        {
            InitializeComponent();
            Translator.Translate(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, FRAME_WIDTH);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_TitleLabel = new Label();
            this.m_MessageLabel = new Label();
            this.SuspendLayout();
            // 
            // m_TitleLabel
            // 
            this.m_TitleLabel.BackColor = Color.FromArgb(180, 39, 37);
            this.m_TitleLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.m_TitleLabel.ForeColor = Color.White;
            this.m_TitleLabel.Location = new Point(4, 4);
            this.m_TitleLabel.Name = "ServerDisconnectedTitleLabel";
            this.m_TitleLabel.Size = new Size(312, 22);
            this.m_TitleLabel.TabIndex = 0;
            this.m_TitleLabel.Text = "@Server disconnected";
            this.m_TitleLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // m_MessageLabel
            // 
            this.m_MessageLabel.BackColor = Color.Transparent;
            this.m_MessageLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.m_MessageLabel.ForeColor = Color.FromArgb(5, 11, 99);
            this.m_MessageLabel.Location = new Point(12, 30);
            this.m_MessageLabel.Name = "ServerDisconnectedMessageLabel";
            this.m_MessageLabel.Size = new Size(296, 66);
            this.m_MessageLabel.TabIndex = 1;
            this.m_MessageLabel.Text = "@The connection to the server was lost. You can only watch the board now.";
            this.m_MessageLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ServerDisconnectedFrame
            // 
            this.BackColor = Color.FromArgb(163, 201, 214);
            this.Controls.Add(this.m_MessageLabel);
            this.Controls.Add(this.m_TitleLabel);
            this.Name = "ServerDisconnectedFrame";
            this.Size = new Size(320, 100);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
