/*
 * Shows a transport station card with one rent label per possible number of owned stations, and
 * bolds the rent that currently applies to the owner. The constructor builds the rent labels once,
 * sized by the station count from MetaData. SetCard fills in the price, the station name and the
 * rent texts, and positions the controls. PropertySold and PropertyBought let the base class
 * update first, then redo the bolding.
 */
using System.Drawing;
using System.Windows.Forms;
using MonopolXP.GUI;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    internal class TransportStationCardDetails : PropertyCardDetails
    {
        /// <summary>
        /// One label per station count; index i holds the rent charged when the owner holds i + 1
        /// stations.
        /// </summary>
        private TransparentLabel[] m_Rents;
        private TransportStation m_TransportStation;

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
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // Price
            // 
            this.Price.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Price.ForeColor = System.Drawing.Color.White;
            this.Price.Location = new System.Drawing.Point(37, 211);
            this.Price.Size = new System.Drawing.Size(60, 18);
            // 
            // Owner
            // 
            this.Owner.Location = new System.Drawing.Point(14, 235);
            // 
            // SellPropertyButton
            // 
            this.SellPropertyButton.Location = new System.Drawing.Point(46, 274);
            // 
            // TransportStationCardDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "TransportStationCardDetails";
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;

        internal TransportStationCardDetails()
        {
            InitializeComponent();

            // The single inherited Rent label is hidden, but its font still serves as the template
            // for every rent label in BoldCurrentPayment.
            Rent.Visible = false;
            int rentCount = MetaData.Instance.GetTransportStationCount();
            m_Rents = new TransparentLabel[rentCount];
            for (int i = 0; i < MetaData.Instance.GetTransportStationCount(); i++)
            {
                m_Rents[i] = new TransparentLabel();
                m_Rents[i].Name = string.Format("Rent{0}", (i + 1));
                m_Rents[i].Size = new System.Drawing.Size(39, 23);
                m_Rents[i].Visible = true;
                // Setting Parent adds the new label to this control's Controls, so it is shown
                // without an explicit Controls.Add.
                m_Rents[i].Parent = this;
            }

            // Pushed behind the rent labels created above so they are not covered by the
            // background image.
            BackGroundPicture.SendToBack();
        }

        internal override void SetCard(Card a_Card)
        {
            base.SetCard(a_Card);

            // The cast throws InvalidCastException if the card is not a TransportStation.
            m_TransportStation = (TransportStation)a_Card;
            Price.Text = m_TransportStation.Price.ToString() + " " + m_MoneyTypeText;
            // The layout from the shared station node is applied first, so any per-card
            // m_CardDetails layout applied next can override it.
            GUIUtilities.ArrangeComponents(MetaData.Instance.GetTransportStationDetailsNode(), this);
            if (m_CardDetails != null)
            {
                GUIUtilities.ArrangeComponents(m_CardDetails, this);
            }

            for (int i = 0; i < MetaData.Instance.GetTransportStationCount(); i++)
            {
                m_Rents[i].Text = MetaData.Instance.GetTransportStationRent(i).ToString();
            }

            PropertyNameLabel.Text = MetaData.Instance.GetTransportStation(m_TransportStation.TransportStationIndex);

            BoldCurrentPayment();
        }

        internal override void PropertySold(int a_PropertyId)
        {
            base.PropertySold(a_PropertyId);

            BoldCurrentPayment();
        }

        internal override void PropertyBought(int a_PropertyId)
        {
            base.PropertyBought(a_PropertyId);

            BoldCurrentPayment();
        }

        private void BoldCurrentPayment()
        {
            // Reads the card held by the base class, so SetCard must run before this.
            TransportStation card = (TransportStation)this.Card;

            // Every label goes back to regular first, so only one tier stays bold after ownership
            // changes.
            foreach (TransparentLabel label in m_Rents)
            {
                label.Font = new System.Drawing.Font(Rent.Font.FontFamily, Rent.Font.Size, FontStyle.Regular);
            }

            if (card.OwnerID != PropertyCard.BANK)
            {
                int ownedStations = this.GUIModule.GetTransportStationCount(card.OwnerID);
                // The owner's station count picks the tier: an owner with 2 stations gets
                // m_Rents[1] bolded.
                m_Rents[ownedStations - 1].Font = new System.Drawing.Font(Rent.Font.FontFamily, Rent.Font.Size, FontStyle.Bold);
            }
        }
    }
}
