/*
 * Card details panel for a public company. It hides the rent and price of the base property panel
 * and titles itself with the company name from MetaData. Its controls are laid out first from the
 * shared company node, then from the card's own details when there are any.
 */
using System.Windows.Forms;
using System.Windows;
using General;
using System.Drawing;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    class PublicCompanyCardDetails : PropertyCardDetails
    {
        private Label ExplanationLabel;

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
            this.ExplanationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // Price
            // 
            this.Price.Visible = false;
            // 
            // Owner
            // 
            this.Owner.Location = new System.Drawing.Point(38, 253);
            // 
            // SellPropertyButton
            // 
            this.SellPropertyButton.Location = new System.Drawing.Point(5, 255);
            // 
            // ExplanationLabel
            // 
            this.ExplanationLabel.Location = new System.Drawing.Point(4, 37);
            this.ExplanationLabel.Name = "ExplanationLabel";
            this.ExplanationLabel.Size = new System.Drawing.Size(143, 70);
            this.ExplanationLabel.TabIndex = 21;
            this.ExplanationLabel.Text = "@Public Company Explanation";
            this.ExplanationLabel.Visible = false;
            // 
            // PublicCompanyCardDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.ExplanationLabel);
            this.Name = "PublicCompanyCardDetails";
            this.Controls.SetChildIndex(this.BackGroundPicture, 0);
            this.Controls.SetChildIndex(this.Rent, 0);
            this.Controls.SetChildIndex(this.Price, 0);
            this.Controls.SetChildIndex(this.PropertyNameLabel, 0);
            this.Controls.SetChildIndex(this.ExplanationLabel, 0);
            this.Controls.SetChildIndex(this.Owner, 0);
            this.Controls.SetChildIndex(this.SellPropertyButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        internal PublicCompanyCardDetails()
        {
            InitializeComponent();
            Rent.Visible = false;
        }

        internal override void SetCard(Card a_Card)
        {
            base.SetCard(a_Card);

            // The cast throws InvalidCastException if the card is not a PublicCompany.
            PublicCompany publicCompany = (PublicCompany)a_Card;

			PropertyNameLabel.Text = MetaData.Instance.GetCompany(publicCompany.PublicCompanyIndex);
            GUIUtilities.ArrangeComponents(MetaData.Instance.GetPublicCompanyDetailsNode(), this);

            // This layout runs after the shared company layout, so card-specific settings come
            // last and win.
            if (m_CardDetails != null)
                GUIUtilities.ArrangeComponents(m_CardDetails, this);
        }
    }
}
