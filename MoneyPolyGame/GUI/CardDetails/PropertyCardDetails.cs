using System;
using System.Windows.Forms;
using System.ComponentModel;
using MonopolXP.GUI.General;
using General;
using System.Drawing;

namespace MonopolXP.GUI.CardDetails
{
    /// <summary>
    /// Panel showing a property card's owner and a sell button. The button is visible only to the
    /// card's owner, and only when the panel is not watch-only. It is enabled only on that player's
    /// turn. Its tooltip shows either the sale value or a not-your-turn message.
    /// </summary>
    class PropertyCardDetails : BaseCardDetails
    {
        /// <summary>
        /// Translated once in the constructor and reused for the tooltip and owner label on every
        /// later card change.
        /// </summary>
        protected  string m_NotYourTurnText;
        protected string m_SoldForText;
        protected string m_MoneyTypeText;
        protected string m_BankText;

        internal TransparentLabel Price;
        internal TransparentLabel Owner;
        internal TransparentLabel Rent;
        internal System.Windows.Forms.Label PropertyNameLabel;
        internal ToolTip PropertyCardToolTip;
        internal StateButton SellPropertyButton;


        /// <summary>
        /// Owns the tooltip and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal PropertyCardDetails() : base()
        {
            InitializeComponent();
            PropertyCardToolTip.SetToolTip(SellPropertyButton, "");
            PropertyCardToolTip.Active = true;
            m_NotYourTurnText = Translator.Translate("@NotYourTurn");
            m_SoldForText = Translator.Translate("@SoldFor");
            m_MoneyTypeText = Translator.Translate("@MoneyType");
            m_BankText = Translator.Translate("@Bank");
        }

        #region general form methods
         #region form functions
        /// <summary>
        /// The cast throws InvalidCastException if a card that is not a PropertyCard is passed, so
        /// only property cards may be set here.
        /// </summary>
        internal override void SetCard(Card a_Card)
        {
            base.SetCard(a_Card);
            PropertyCard propertyCard = (PropertyCard)a_Card;
            
            SetOwnerText(propertyCard);
            Player player = m_Players.GetOwnPlayer();
            
            // All three conditions must hold; with no own player, or a different owner, the button
            // stays hidden.
            SellPropertyButton.Visible = (!this.m_WatchOnly && player != null && propertyCard.OwnerID == player.PlayerID);
            ChangeSellPropertyButtonEnableState(GUIModule.IsYourTurn());
        }


        /// <summary>
        /// The BANK owner ID maps to the translated bank text; any other ID is looked up as a
        /// player's name.
        /// </summary>
        protected void SetOwnerText(PropertyCard a_PropertyCard)
        {
            if (a_PropertyCard.OwnerID == PropertyCard.BANK)
            {
                Owner.Text = m_BankText;
            }
            else
            {
                Owner.Text = m_Players.GetPlayerByID(a_PropertyCard.OwnerID).PlayerName;
            }
        }

        /// <summary>
        /// Builds a suffix such as " = 250" for a value of 250.
        /// </summary>
        internal String GetText(int a_Value)
        {
            return " = " + a_Value;
        }
        #endregion

        #region change state

        internal  override void TurnStart()
        {
            base.TurnStart();
            ChangeSellPropertyButtonEnableState(true);
        }
        
        internal  override void TurnEnd()
        {
            base.TurnEnd();
            ChangeSellPropertyButtonEnableState(false);
        }
       
        /// <summary>
        /// With TotalValue 300 the enabled tooltip reads m_SoldForText followed by "300 " and
        /// m_MoneyTypeText.
        /// </summary>
        protected virtual void ChangeSellPropertyButtonEnableState(bool a_IsYourTurn)
        {
            SellPropertyButton.Enabled = a_IsYourTurn;
            if(a_IsYourTurn)
            {
                PropertyCardToolTip.SetToolTip(SellPropertyButton, m_SoldForText + ((PropertyCard)Card).TotalValue +" "+ m_MoneyTypeText);
            }
            else
            {
                PropertyCardToolTip.SetToolTip(SellPropertyButton, m_NotYourTurnText);
            }
        }

        /// <summary>
        /// Events for other cards are ignored; the button hides only when this panel's card is
        /// sold.
        /// </summary>
        internal override void PropertySold(int a_PropertyId)
        {
            base.PropertySold(a_PropertyId);
            if (a_PropertyId == Card.CardIndex)
            {
                SellPropertyButton.Visible = false;
            }
        }

        /// <summary>
        /// The owner label and button are refreshed only when the buyer is the local player;
        /// another buyer leaves them unchanged here.
        /// </summary>
        internal override void PropertyBought(int a_PropertyId)
        {
            base.PropertyBought(a_PropertyId);
            if (a_PropertyId == Card.CardIndex)
            {
                PropertyCard propertyCard = (PropertyCard)this.Card;
                if (propertyCard.OwnerID == Players.GetOwnPlayerID())
                {
                    SellPropertyButton.Visible = true;
                    SetOwnerText(propertyCard);
                }
            }
        }

        #endregion
#endregion

        #region button events

        /// <summary>
        /// When the half-price warning is on, the dialog is shown non-modally with SellProperty as
        /// its callback, so this handler returns before any sale happens.
        /// </summary>
        protected virtual void SellPropertyButton_Click(object sender, EventArgs e)
        {
            
            if (WarningForm.ShowHalfPriceForm)
            {
                HalfPriceWarningForm DialogForm = new HalfPriceWarningForm(SellPropertyButton, new EmptyDelegate(SellProperty));
                DialogForm.Show();
            }
            else
            {
                SellProperty();
            }
        }

        /// <summary>
        /// This only sends the request; the button is hidden later, when PropertySold reports this
        /// card's index.
        /// </summary>
        internal void SellProperty()
        {
            m_GameBusinessLogic.SendSellPropertyMessage(Card.CardIndex);
        }
        #endregion button events
        #region event functions
        private void Price_Click(object sender, EventArgs e)
        {

        }
        #region Windows Form Designer generated code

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

        /// <summary>
        /// Fonts are divided by DpiX/96, so at 192 DPI 9.25 becomes 4.625 points, and AutoScaleMode
        /// is None. Each SetChildIndex(x, 0) moves x to the front. The last call leaves
        /// SellPropertyButton topmost and the background picture at the back.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Price = new MonopolXP.GUI.General.TransparentLabel();
            this.Owner = new MonopolXP.GUI.General.TransparentLabel();
            this.Rent = new MonopolXP.GUI.General.TransparentLabel();
            this.PropertyNameLabel = new System.Windows.Forms.Label();
            this.PropertyCardToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SellPropertyButton = new StateButton();
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // BackGroundPicture
            // 
            this.BackGroundPicture.Size = new System.Drawing.Size(150, 300);
            // 
            // Price
            // 
            this.Price.AlignToRight = true;
            this.Price.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(238)))), ((int)(((byte)(240)))));
            this.Price.Cursor = System.Windows.Forms.Cursors.Default;
            this.Price.Font = new System.Drawing.Font("Arial", (float)(9.25 / (GUIUtilities.GetDpiX(this) / 96)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Price.Location = new System.Drawing.Point(3, 218);
            this.Price.Name = "Price";
            this.Price.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Price.Size = new System.Drawing.Size(39, 18);
            this.Price.TabIndex = 19;
            this.Price.TabStop = false;
            this.Price.Click += new System.EventHandler(this.Price_Click);
            // 
            // Owner
            // 
            this.Owner.AlignToRight = true;
            this.Owner.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(238)))), ((int)(((byte)(240)))));
            this.Owner.Cursor = System.Windows.Forms.Cursors.Default;
            this.Owner.Font = new System.Drawing.Font("Arial", (float)(9.25 / (GUIUtilities.GetDpiX(this) / 96)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Owner.Location = new System.Drawing.Point(4, 238);
            this.Owner.Name = "Owner";
            this.Owner.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Owner.Size = new System.Drawing.Size(64, 16);
            this.Owner.TabIndex = 18;
            this.Owner.TabStop = false;
            // 
            // Rent
            // 
            this.Rent.AlignToRight = true;
            this.Rent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(238)))), ((int)(((byte)(240)))));
            this.Rent.Cursor = System.Windows.Forms.Cursors.Default;
            this.Rent.Font = new System.Drawing.Font("Arial", (float)(9.25 / (GUIUtilities.GetDpiX(this) / 96)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Rent.Location = new System.Drawing.Point(3, 32);
            this.Rent.Name = "Rent";
            this.Rent.Size = new System.Drawing.Size(39, 23);
            this.Rent.TabIndex = 17;
            this.Rent.TabStop = false;
            // 
            // PropertyNameLabel
            // 
            this.PropertyNameLabel.Font = new System.Drawing.Font("Arial", (float)(12 / (GUIUtilities.GetDpiX(this) / 96)), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.PropertyNameLabel.Location = new System.Drawing.Point(1, 1);
            this.PropertyNameLabel.Name = "PropertyNameLabel";
            this.PropertyNameLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.PropertyNameLabel.Size = new System.Drawing.Size(148, 24);
            this.PropertyNameLabel.TabIndex = 20;
            this.PropertyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PropertyNameLabel.Visible = false;
            // 
            // PropertyCardToolTip
            // 
            this.PropertyCardToolTip.IsBalloon = true;
            this.PropertyCardToolTip.ShowAlways = true;
            // 
            // SellPropertyButton
            // 
            this.SellPropertyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SellPropertyButton.Location = new System.Drawing.Point(38, 251);
            this.SellPropertyButton.MouseOverImage = null;
            this.SellPropertyButton.Name = "SellPropertyButton";
            this.SellPropertyButton.RegularImage = null;
            this.SellPropertyButton.Size = new System.Drawing.Size(87, 36);
            this.SellPropertyButton.TabIndex = 21;
            this.SellPropertyButton.Click += new System.EventHandler(this.SellPropertyButton_Click);
            // 
            // PropertyCardDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.SellPropertyButton);
            this.Controls.Add(this.PropertyNameLabel);
            this.Controls.Add(this.Price);
            this.Controls.Add(this.Owner);
            this.Controls.Add(this.Rent);
            this.Name = "PropertyCardDetails";
            this.Size = new System.Drawing.Size(150, 300);
            this.Controls.SetChildIndex(this.BackGroundPicture, 0);
            this.Controls.SetChildIndex(this.Rent, 0);
            this.Controls.SetChildIndex(this.Owner, 0);
            this.Controls.SetChildIndex(this.Price, 0);
            this.Controls.SetChildIndex(this.PropertyNameLabel, 0);
            this.Controls.SetChildIndex(this.SellPropertyButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BackGroundPicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

#endregion event functions
    }
}
