/*
 * Framed panel showing the local player's name, ranking, rating points, secondary ranking and
 * points, and games played, all read from PersonalDetails. Each label is built as a translated
 * caption, a space and the value. The constructor fills the labels once, so RefreshDetails must be
 * called again for later changes to appear.
 */
using System.Windows.Forms;
using System.Drawing;
using MonopolXP.GUI.General;
using General;

namespace MonopolXP.GUI.GamesList
{
    class PersonalDetailsCtrl : UserControl
    {
        private Label TitleLabel;
        private Label RankingLabel;
        private Label RatingLabel;
        private Label SecondaryRatingLabel;
        private Label SecondaryRankingLabel;
        private Label NameLabel;
        private Label GamePlayedLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TitleLabel = new System.Windows.Forms.Label();
            this.RankingLabel = new System.Windows.Forms.Label();
            this.RatingLabel = new System.Windows.Forms.Label();
            this.SecondaryRatingLabel = new System.Windows.Forms.Label();
            this.SecondaryRankingLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.GamePlayedLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.TitleLabel.Location = new System.Drawing.Point(42, 4);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(124, 16);
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.Text = "@Personal Details";
            // 
            // RankingLabel
            // 
            this.RankingLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RankingLabel.Location = new System.Drawing.Point(3, 41);
            this.RankingLabel.Name = "RankingLabel";
            this.RankingLabel.Size = new System.Drawing.Size(167, 23);
            this.RankingLabel.TabIndex = 1;
            this.RankingLabel.Text = "@Ranking:";
            // 
            // RatingLabel
            // 
            this.RatingLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RatingLabel.Location = new System.Drawing.Point(3, 58);
            this.RatingLabel.Name = "RatingLabel";
            this.RatingLabel.Size = new System.Drawing.Size(167, 13);
            this.RatingLabel.TabIndex = 2;
            this.RatingLabel.Text = "@Rating points:";
            // 
            // SecondaryRatingLabel
            // 
            this.SecondaryRatingLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.SecondaryRatingLabel.Location = new System.Drawing.Point(3, 91);
            this.SecondaryRatingLabel.Name = "SecondaryRatingLabel";
            this.SecondaryRatingLabel.Size = new System.Drawing.Size(167, 13);
            this.SecondaryRatingLabel.TabIndex = 4;
            this.SecondaryRatingLabel.Text = "@Secondary Rating points:";
            // 
            // SecondaryRankingLabel
            // 
            this.SecondaryRankingLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.SecondaryRankingLabel.Location = new System.Drawing.Point(3, 74);
            this.SecondaryRankingLabel.Name = "SecondaryRankingLabel";
            this.SecondaryRankingLabel.Size = new System.Drawing.Size(167, 13);
            this.SecondaryRankingLabel.TabIndex = 3;
            this.SecondaryRankingLabel.Text = "@Secondary Ranking:";
            // 
            // NameLabel
            // 
            this.NameLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.NameLabel.Location = new System.Drawing.Point(3, 24);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(167, 23);
            this.NameLabel.TabIndex = 5;
            this.NameLabel.Text = "@Name:";
            // 
            // GamePlayedLabel
            // 
            this.GamePlayedLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.GamePlayedLabel.Location = new System.Drawing.Point(3, 108);
            this.GamePlayedLabel.Name = "GamePlayedLabel";
            this.GamePlayedLabel.Size = new System.Drawing.Size(167, 13);
            this.GamePlayedLabel.TabIndex = 6;
            this.GamePlayedLabel.Text = "@GamesPlayed:";
            // 
            // PersonalDetailsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.GamePlayedLabel);
            this.Controls.Add(this.SecondaryRatingLabel);
            this.Controls.Add(this.SecondaryRankingLabel);
            this.Controls.Add(this.RatingLabel);
            this.Controls.Add(this.RankingLabel);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.NameLabel);
            this.Name = "PersonalDetailsCtrl";
            this.Size = new System.Drawing.Size(173, 128);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;

        internal PersonalDetailsCtrl()
        {
            InitializeComponent();
            RefreshDetails();
        }

        /// <summary>
        /// Replaces the designer text of every label except the title.
        /// </summary>
        internal void RefreshDetails()
        {
            RankingLabel.Text = Translator.Translate("@Ranking:") + " " + GetRanking(PersonalDetails.PlayerRanking);
            RatingLabel.Text = Translator.Translate("@Rating points:") + " " + PersonalDetails.PlayerPoints;
            SecondaryRatingLabel.Text = Translator.Translate("@Secondary Rating points:") + " " + PersonalDetails.PlayerSecondaryPoints;
            SecondaryRankingLabel.Text = Translator.Translate("@Secondary Ranking:") + " " + GetRanking(PersonalDetails.PlayerSecondaryRanking);
            NameLabel.Text = Translator.Translate("@Name:") + " " + PersonalDetails.PlayerName;
            GamePlayedLabel.Text = Translator.Translate("@GamesPlayed:") + " " + PersonalDetails.GamesPlayed;
        }

        /// <summary>
        /// A ranking of 0 is shown as the translated N/A; for example 0 gives N/A and 12 gives
        /// "12".
        /// </summary>
        private string GetRanking(int a_Ranking)
        {
            if (a_Ranking == 0)
                return Translator.Translate("@N/A");
            return a_Ranking.ToString();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The frame is drawn after the base paint so the background does not cover it.
            base.OnPaint(e);
            GUIUtilities.DrawFrame(e, this, 1);
        }
    }
}
