using General;
using MonopolXP.GUI.General;

namespace MonopolXP.GUI.CardDetails
{
    partial class HostPlaceCardDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.OneHouseRent = new MonopolXP.GUI.General.TransparentLabel();
            this.HotelCost = new MonopolXP.GUI.General.TransparentLabel();
            this.HouseCost = new MonopolXP.GUI.General.TransparentLabel();
            this.HotelRent = new MonopolXP.GUI.General.TransparentLabel();
            this.FourHousesRent = new MonopolXP.GUI.General.TransparentLabel();
            this.ThreeHousesRent = new MonopolXP.GUI.General.TransparentLabel();
            this.TwoHousesRent = new MonopolXP.GUI.General.TransparentLabel();
            this.StreetNameLabel = new MonopolXP.GUI.General.TransparentLabel();
            this.BuyButton = new StateButton();
            this.SellButton = new StateButton();
            this.SellHotelButton = new StateButton();
            this.SellHouseButton = new StateButton();
            this.BuyHouseButton = new StateButton();
            this.BuyHotelButton = new StateButton();
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // Price
            // 
            this.Price.ForeColor = System.Drawing.Color.Black;
            this.Price.Location = new System.Drawing.Point(13, 218);
            this.Price.Size = new System.Drawing.Size(39, 23);
            // 
            // Owner
            // 
            this.Owner.Location = new System.Drawing.Point(13, 238);
            // 
            // Rent
            // 
            this.Rent.Location = new System.Drawing.Point(13, 32);
            // 
            // SellPropertyButton
            // 
            this.SellPropertyButton.Location = new System.Drawing.Point(77, 255);
            // 
            // OneHouseRent
            // 
            this.OneHouseRent.AlignToRight = true;
            this.OneHouseRent.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.OneHouseRent.Cursor = System.Windows.Forms.Cursors.Default;
            this.OneHouseRent.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.OneHouseRent.Location = new System.Drawing.Point(13, 33);
            this.OneHouseRent.Name = "OneHouseRent";
            this.OneHouseRent.Size = new System.Drawing.Size(39, 23);
            this.OneHouseRent.TabIndex = 31;
            this.OneHouseRent.TabStop = false;
            // 
            // HotelCost
            // 
            this.HotelCost.AlignToRight = true;
            this.HotelCost.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.HotelCost.Cursor = System.Windows.Forms.Cursors.Default;
            this.HotelCost.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.HotelCost.Location = new System.Drawing.Point(13, 175);
            this.HotelCost.Name = "HotelCost";
            this.HotelCost.Size = new System.Drawing.Size(39, 23);
            this.HotelCost.TabIndex = 30;
            this.HotelCost.TabStop = false;
            // 
            // HouseCost
            // 
            this.HouseCost.AlignToRight = true;
            this.HouseCost.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.HouseCost.Cursor = System.Windows.Forms.Cursors.Default;
            this.HouseCost.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.HouseCost.Location = new System.Drawing.Point(13, 154);
            this.HouseCost.Name = "HouseCost";
            this.HouseCost.Size = new System.Drawing.Size(39, 23);
            this.HouseCost.TabIndex = 29;
            this.HouseCost.TabStop = false;
            this.HouseCost.Click += new System.EventHandler(this.HouseCost_Click);
            // 
            // HotelRent
            // 
            this.HotelRent.AlignToRight = true;
            this.HotelRent.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.HotelRent.Cursor = System.Windows.Forms.Cursors.Default;
            this.HotelRent.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.HotelRent.Location = new System.Drawing.Point(13, 129);
            this.HotelRent.Name = "HotelRent";
            this.HotelRent.Size = new System.Drawing.Size(39, 23);
            this.HotelRent.TabIndex = 28;
            this.HotelRent.TabStop = false;
            // 
            // FourHousesRent
            // 
            this.FourHousesRent.AlignToRight = true;
            this.FourHousesRent.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.FourHousesRent.Cursor = System.Windows.Forms.Cursors.Default;
            this.FourHousesRent.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.FourHousesRent.Location = new System.Drawing.Point(13, 107);
            this.FourHousesRent.Name = "FourHousesRent";
            this.FourHousesRent.Size = new System.Drawing.Size(39, 23);
            this.FourHousesRent.TabIndex = 27;
            this.FourHousesRent.TabStop = false;
            // 
            // ThreeHousesRent
            // 
            this.ThreeHousesRent.AlignToRight = true;
            this.ThreeHousesRent.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.ThreeHousesRent.Cursor = System.Windows.Forms.Cursors.Default;
            this.ThreeHousesRent.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ThreeHousesRent.Location = new System.Drawing.Point(13, 81);
            this.ThreeHousesRent.Name = "ThreeHousesRent";
            this.ThreeHousesRent.Size = new System.Drawing.Size(39, 23);
            this.ThreeHousesRent.TabIndex = 26;
            this.ThreeHousesRent.TabStop = false;
            // 
            // TwoHousesRent
            // 
            this.TwoHousesRent.AlignToRight = true;
            this.TwoHousesRent.BackColor = System.Drawing.Color.FromArgb(239, 238, 240);
            this.TwoHousesRent.Cursor = System.Windows.Forms.Cursors.Default;
            this.TwoHousesRent.Font = new System.Drawing.Font("Arial", 9.25F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.TwoHousesRent.Location = new System.Drawing.Point(13, 55);
            this.TwoHousesRent.Name = "TwoHousesRent";
            this.TwoHousesRent.Size = new System.Drawing.Size(39, 23);
            this.TwoHousesRent.TabIndex = 25;
            this.TwoHousesRent.TabStop = false;
            // 
            // StreetNameLabel
            // 
            this.StreetNameLabel.AlignToRight = false;
            this.StreetNameLabel.Font = new System.Drawing.Font("Arial", 9.75F / (GUIUtilities.GetDpiX(this) / 96F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.StreetNameLabel.Location = new System.Drawing.Point(1, 25);
            this.StreetNameLabel.Name = "StreetNameLabel";
            this.StreetNameLabel.Size = new System.Drawing.Size(148, 16);
            this.StreetNameLabel.TabIndex = 32;
            this.StreetNameLabel.TabStop = false;
            this.StreetNameLabel.Visible = false;
            // 
            // BuyButton
            // 
            this.BuyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BuyButton.Location = new System.Drawing.Point(3, 255);
            this.BuyButton.MouseOverImage = null;
            this.BuyButton.Name = "BuyButton";
            this.BuyButton.RegularImage = null;
            this.BuyButton.Size = new System.Drawing.Size(68, 23);
            this.BuyButton.TabIndex = 35;
            this.BuyButton.Click += new System.EventHandler(this.BuyButton_Click);
            // 
            // SellButton
            // 
            this.SellButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SellButton.Location = new System.Drawing.Point(77, 255);
            this.SellButton.MouseOverImage = null;
            this.SellButton.Name = "SellButton";
            this.SellButton.RegularImage = null;
            this.SellButton.Size = new System.Drawing.Size(64, 32);
            this.SellButton.TabIndex = 36;
            this.SellButton.Click += new System.EventHandler(this.SellButton_Click);
            // 
            // SellHotelButton
            // 
            this.SellHotelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SellHotelButton.Location = new System.Drawing.Point(85, 204);
            this.SellHotelButton.MouseOverImage = null;
            this.SellHotelButton.Name = "SellHotelButton";
            this.SellHotelButton.RegularImage = null;
            this.SellHotelButton.Size = new System.Drawing.Size(64, 32);
            this.SellHotelButton.TabIndex = 37;
            this.SellHotelButton.Visible = false;
            // 
            // SellHouseButton
            // 
            this.SellHouseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SellHouseButton.Location = new System.Drawing.Point(81, 236);
            this.SellHouseButton.MouseOverImage = null;
            this.SellHouseButton.Name = "SellHouseButton";
            this.SellHouseButton.RegularImage = null;
            this.SellHouseButton.Size = new System.Drawing.Size(64, 32);
            this.SellHouseButton.TabIndex = 38;
            this.SellHouseButton.Visible = false;
            // 
            // BuyHouseButton
            // 
            this.BuyHouseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BuyHouseButton.Location = new System.Drawing.Point(13, 158);
            this.BuyHouseButton.MouseOverImage = null;
            this.BuyHouseButton.Name = "BuyHouseButton";
            this.BuyHouseButton.RegularImage = null;
            this.BuyHouseButton.Size = new System.Drawing.Size(68, 23);
            this.BuyHouseButton.TabIndex = 39;
            this.BuyHouseButton.Visible = false;
            // 
            // BuyHotelButton
            // 
            this.BuyHotelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BuyHotelButton.Location = new System.Drawing.Point(28, 183);
            this.BuyHotelButton.MouseOverImage = null;
            this.BuyHotelButton.Name = "BuyHotelButton";
            this.BuyHotelButton.RegularImage = null;
            this.BuyHotelButton.Size = new System.Drawing.Size(68, 23);
            this.BuyHotelButton.TabIndex = 40;
            this.BuyHotelButton.Visible = false;
            // 
            // HostPlaceCardDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.BuyHotelButton);
            this.Controls.Add(this.BuyHouseButton);
            this.Controls.Add(this.SellHouseButton);
            this.Controls.Add(this.SellHotelButton);
            this.Controls.Add(this.StreetNameLabel);
            this.Controls.Add(this.BuyButton);
            this.Controls.Add(this.SellButton);
            this.Controls.Add(this.OneHouseRent);
            this.Controls.Add(this.HotelCost);
            this.Controls.Add(this.HouseCost);
            this.Controls.Add(this.HotelRent);
            this.Controls.Add(this.FourHousesRent);
            this.Controls.Add(this.ThreeHousesRent);
            this.Controls.Add(this.TwoHousesRent);
            this.Name = "HostPlaceCardDetails";
            this.Controls.SetChildIndex(this.BackGroundPicture, 0);
            this.Controls.SetChildIndex(this.Rent, 0);
            this.Controls.SetChildIndex(this.Owner, 0);
            this.Controls.SetChildIndex(this.Price, 0);
            this.Controls.SetChildIndex(this.TwoHousesRent, 0);
            this.Controls.SetChildIndex(this.ThreeHousesRent, 0);
            this.Controls.SetChildIndex(this.FourHousesRent, 0);
            this.Controls.SetChildIndex(this.HotelRent, 0);
            this.Controls.SetChildIndex(this.HouseCost, 0);
            this.Controls.SetChildIndex(this.HotelCost, 0);
            this.Controls.SetChildIndex(this.OneHouseRent, 0);
            this.Controls.SetChildIndex(this.SellPropertyButton, 0);
            this.Controls.SetChildIndex(this.SellButton, 0);
            this.Controls.SetChildIndex(this.BuyButton, 0);
            this.Controls.SetChildIndex(this.StreetNameLabel, 0);
            this.Controls.SetChildIndex(this.PropertyNameLabel, 0);
            this.Controls.SetChildIndex(this.SellHotelButton, 0);
            this.Controls.SetChildIndex(this.SellHouseButton, 0);
            this.Controls.SetChildIndex(this.BuyHouseButton, 0);
            this.Controls.SetChildIndex(this.BuyHotelButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
