/*
 * Shows one clickable picture for each player picture that no player in the list has taken and
 * raises OnPlayerSelected with the chosen picture index. RebuildControl disposes the old pictures
 * and builds new ones when the list changes, and a designer timer of 20000 ms picks the first
 * offered picture if the user does not click.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace MonopolXP.GUI
{
    internal partial class SelectPlayerControl : UserControl
    {
        List<BoardPlayer> m_BoardPlayers;
        private List<PictureBox> m_Pictures;

        internal SelectPlayerControl(PlayersList a_Players)
        {
            InitializeComponent();
            General.GUIUtilities.ArrangeControl(this);

            m_BoardPlayers = MetaData.Instance.GetPlayerPictures();
            m_Pictures = new List<PictureBox>();
            BuildControl(a_Players);
            timer1.Enabled = true;
        }

        internal void RebuildControl(PlayersList a_Players)
        {
            CleanControl();
            BuildControl(a_Players);
        }

        private void CleanControl()
        {
            foreach (PictureBox box in m_Pictures)
            {
                box.Click -= pic_Click;
                box.Parent = null;
                box.Dispose();
            }
            m_Pictures.Clear();
        }

        private void BuildControl(PlayersList a_Players)
        {
            List<int> availablePictures = new List<int>();
            // Starts at 1, so the picture at index 0 is never offered.
            for (int i = 1; i < m_BoardPlayers.Count;i++ )
            {
                if (a_Players.GetPlayerByPictureID(i) == null)
                {
                    availablePictures.Add(i);
                }
            }

            // Centers the row assuming about 30 pixels per picture, e.g. width 271 with 4 pictures
            // starts at 135 - 60 = 75.
            int pos = (this.Width / 2) - 15 * availablePictures.Count;

            foreach (int i in availablePictures)
            {
                PictureBox box = new PictureBox();
                box.Image = General.ImageUtils.Instance.GetBitmap(m_BoardPlayers[i].SelectPicture);
                box.Height = box.Image.Height;
                box.Width = box.Image.Width;
                box.Top = 92;
                box.Left = pos;
                pos += box.Width + 5;
                // The Tag carries the picture index back to pic_Click.
                box.Tag = i;
                box.Click += new EventHandler(pic_Click);
                box.Parent = this;

                m_Pictures.Add(box);
            }

        }

        void pic_Click(object sender, EventArgs e)
        {
            PictureBox box = (PictureBox)sender;
            int pictureID = (int)box.Tag;
            // Stops the timer so the automatic pick cannot raise a second selection after a click.
            timer1.Enabled = false;
            if (OnPlayerSelected != null)
            {
                OnPlayerSelected(this, new PlayerPictureIdSelectedEventArgs(pictureID));
            }
        }

        internal event EventHandler<PlayerPictureIdSelectedEventArgs> OnPlayerSelected;

        private void timer1_Tick(object sender, EventArgs e)
        {
            pic_Click(m_Pictures[0], EventArgs.Empty);
        }

    }
}
