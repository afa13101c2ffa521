using System;
using System.Drawing;

namespace MonopolXP
{
    /// <summary>
    /// This class represents a property, that can be owned by a player, and might cost him rent.
    /// </summary>
    public abstract class PropertyCard : Card
    {
        /// <summary>
        /// Construct a propery card
        /// </summary>
        public PropertyCard(int aCardIndex, int aPrice) : base (aCardIndex)
        {
            // Every new card starts owned by the bank.
            m_OwnerID = BANK;
            m_Price = aPrice;
        }

        /// <summary>
        /// Get the amount of property that is held.
        /// </summary>
        public virtual int PropertiesCount
        {
            get
            {
                // A plain property counts as a single holding. HostPlace adds its houses to this.
                return 1;
            }
        }

        /// <summary>
        /// Calculate payment.
        /// </summary>
        public abstract int CalculatePayment();
        public abstract bool PlayerHasMonopol(GameModule a_GameModule);
        public abstract string GetMonopolText();

        /// <summary>
        /// Get price.
        /// </summary>
        public int Price
        {
            get
            {
                return m_Price;
            }
        }

        /// <summary>
        /// Get and Set the ID of the owner of the card
        /// </summary>
        public int OwnerID
        {
            get
            {
                return m_OwnerID;
            }
            set
            {
                m_OwnerID = value;
            }
        }

        /// <summary>
        /// Get the total value of the card, in the given moment.
        /// </summary>
        public virtual int TotalValue
        {
            get
            {
                // Half the price with integer division: a price of 200 gives 100, and 155 gives
                // 77.
                return m_Price / 2;
            }
        }

        public abstract string GetBuyString(string aPlayerName);
        public abstract string GetSellString(string aPlayerName);

        /// <summary>
        /// Get the tool tip info.
        /// </summary>
        public abstract string GetToolTipInfo();

        /// <summary>
        /// Owner ID meaning the card is unowned. GetRent treats any card with this owner as
        /// unowned.
        /// </summary>
        public const int BANK = 255;

        /// <summary>
        /// Get the color.
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return Color.White;
            }
        }

        protected int m_Price;
        protected int m_OwnerID;
    }

    /// <summary>
    /// This class represents a "Out Of Jail" card.
    /// </summary>
    public class OutOfJailCard : PropertyCard
    {
        /// <summary>
        /// Construct a "Out Of Jail" card.
        /// </summary>
        public OutOfJailCard(int aCardIndex)
            : base(aCardIndex, 0)
        {

        }

        public override int CalculatePayment()
        {
            return 0;
        }

        public override string GetToolTipInfo()
        {
            return OutOfJailCardText;
        }

        public override string ToString()
        {
            return OutOfJailCardText;
        }

        public override string GetBuyString(string aPlayerName)
        {
            return "";
        }

        public override string GetSellString(string aPlayerName)
        {
            return "";
        }

        public override bool PlayerHasMonopol(GameModule a_GameModule)
        {
            return false;
        }

        public override string GetMonopolText()
        {
            return "";
        }


        /// <summary>
        /// Translated once, when the type is first used. A later language change does not reach
        /// this text.
        /// </summary>
        private static string OutOfJailCardText = General.Translator.Translate("@OutOfJailCard");
    }

    /// <summary>
    /// This class represents an airport card.
    /// </summary>
    public class TransportStation : PropertyCard
    {
        /// <summary>
        /// Construct an airport card.
        /// </summary>
        public TransportStation(int aCardIndex, int aAirportIndex, int aPrice, GameModule gameModule) : base (aCardIndex, aPrice)
        {
            m_GameModule = gameModule;
            m_TransportStationIndex = aAirportIndex;
        }

        /// <summary>
        /// Calculate payment.
        /// </summary>
        public override int CalculatePayment()
        {
            // The rent table is zero-based, so an owner holding one station uses index 0. This
            // assumes the owner holds at least this station, so the count is at least 1.
            int transportStationCount = m_GameModule.GetTransportStationCount(OwnerID);
            return MetaData.Instance.GetTransportStationRent(transportStationCount - 1); 
            
        }

        public override bool PlayerHasMonopol(GameModule a_GameModule)
        {
            return a_GameModule.PlayerOwnAllTransportStations(m_OwnerID);
        }

        public override string GetMonopolText()
        {
            // {0} is left in the text for the caller to fill with the player's name.
            return General.Translator.Translate("@{0} Got monopol on the transport stations");
        }

        /// <summary>
        /// Get the tool tip info.
        /// </summary>
        public override string GetToolTipInfo()
        {
            return string.Format("{0}{1}{2}: {3} {4}", General.Translator.Translate("@TransportStation"), Environment.NewLine,
                                                   General.Translator.Translate("@Price"), m_Price,Card.m_MoneyTypeText);
        }

        /// <summary>
        /// Get the string representation of the card.
        /// </summary>
        public override string ToString()
        {
            return General.Translator.Translate("@The Airport") + " " + MetaData.Instance.GetTransportStation(m_TransportStationIndex);
        }

        /// <summary>
        /// Get the message for buying the property.
        /// </summary>
        public override string GetBuyString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} bought airport"),
                                                               aPlayerName
                                                                );
        }

        /// <summary>
        /// Get the message for selling the property.
        /// </summary>
        public override string GetSellString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} sold an airport"),
                                                               aPlayerName);
        }

        /// <summary>
        /// Get the airport index.
        /// </summary>
        public int TransportStationIndex
        {
            get
            {
                return m_TransportStationIndex;
            }
        }

        private int m_TransportStationIndex;
        private GameModule m_GameModule;
    }

    /// <summary>
    /// This class represents a corporation card.
    /// </summary>
    public class PublicCompany : PropertyCard
    {
        /// <summary>
        /// Construct a corporation card.
        /// </summary>
        public PublicCompany(int aCardIndex, int aPublicCompanyIndex, int aPrice, GameModule gameModule) : base(aCardIndex, aPrice)
        {
            m_PublicCompanyIndex = aPublicCompanyIndex;
            m_GameModule = gameModule;
        }

        /// <summary>
        /// Calculate payment.
        /// </summary>
        public override int CalculatePayment()
        {
            int numberOfCompanies = m_GameModule.GetCompaniesCount(OwnerID);
            int diceSum = m_GameModule.GetDiceSum();
            // Unlike stations, the multiplier is looked up by the raw count. For example, a
            // multiple of 4 and a dice sum of 7 give 28.
            return MetaData.Instance.GetCompanyMultiple(numberOfCompanies) * diceSum;
        }

        public override bool PlayerHasMonopol(GameModule a_GameModule)
        {
            // A monopoly here means the owner holds every public company in the game.
            return a_GameModule.GetCompaniesCount(m_OwnerID) == a_GameModule.GetPublicCompanies().Count;
        }

        public override string GetMonopolText()
        {
            return General.Translator.Translate("@{0} Got monopol on the public companies");
        }

        /// <summary>
        /// Get the tool tip info.
        /// </summary>
        public override string GetToolTipInfo()
        {
            return string.Format("{0}{1}{2}: {3} {4}", MetaData.Instance.GetCompany(m_PublicCompanyIndex),
                                                   Environment.NewLine,
                                                   General.Translator.Translate("@Price"), m_Price,Card.m_MoneyTypeText);
        }

        /// <summary>
        /// Get the message for buying the property.
        /// </summary>
        public override string GetBuyString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} bought the company {1}"),
                                                               aPlayerName, this.ToString()
                                                                );
        }

        /// <summary>
        /// Get the message for selling the property.
        /// </summary>
        public override string GetSellString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} sold the company {1}"),
                                                               aPlayerName, this.ToString());
        }

        /// <summary>
        /// Get the string representation of the card.
        /// </summary>
        public override string ToString()
        {
            return MetaData.Instance.GetCompany(m_PublicCompanyIndex);
        }

        /// <summary>
        /// Get the corporation index.
        /// </summary>
        public int PublicCompanyIndex
        {
            get
            {
                return m_PublicCompanyIndex;
            }
        }

        private int m_PublicCompanyIndex;
        private GameModule m_GameModule;
    }

    /// <summary>
    /// This class represents a house place that can be bought.
    /// </summary>
    public class HostPlace : PropertyCard
    {
        /// <summary>
        /// Construct a house place.
        /// </summary>
        public HostPlace
        (
            int aPrice,
            int aClassification,
            int aCardIndex,
            int aHostPlaceIndex,
            int aHouseCost,
            int aRent,
            int aRentForOneHouse,
            int aRentForTwoHouses,
            int aRentForThreeHouses,
            int aRentForFourHouses,
            int aRentForHotel,
            Color aColor,
            GameModule gameModule
        )
            :
            base(aCardIndex, aPrice)
        {
            m_HostPlaceIndex = aHostPlaceIndex;
            // Index equals the number of houses; index 5 is the hotel rent. NumberOfHouses must
            // therefore stay within 0..5.
            m_Rent = new int[6];
            m_Classification = aClassification;
            m_HouseCost = aHouseCost;
            m_Rent[0] = aRent;
            m_Rent[1] = aRentForOneHouse;
            m_Rent[2] = aRentForTwoHouses;
            m_Rent[3] = aRentForThreeHouses;
            m_Rent[4] = aRentForFourHouses;
            m_Rent[5] = aRentForHotel;
            m_Color = aColor;
            m_NumberOfHouses = 0;
            m_GameModule = gameModule;
        }

        /// <summary>
        /// Get the amount of property that is held.
        /// </summary>
        public override int PropertiesCount
        {
            get
            {
                // Counts the place itself plus its houses; 3 houses give 4.
                return NumberOfHouses + 1;
            }
        }

        /// <summary>
        /// Calculating rent payment for a user, landing on this place.
        /// </summary>
        public override int CalculatePayment()
        {
            return GetRent(m_NumberOfHouses);
        }

        public override bool PlayerHasMonopol(GameModule a_GameModule)
        {

            return a_GameModule.UserOwnAllCity(m_Classification, m_OwnerID);
        }

        public override string GetMonopolText()
        {
            // Passing "{0}" as the first argument puts the placeholder back into the text. Only
            // the city in {1} is filled here, and the caller formats the player's name in later.
            return string.Format(General.Translator.Translate("@{0} Got monopol on in {1}"), "{0}", MetaData.Instance.GetCity(m_Classification));
        }

        /// <summary>
        /// Get the tool tip info. 
        /// </summary>
        public override string GetToolTipInfo()
        {
            return string.Format
            (
                "{0}: {1}{2}{3}: {4}{5}{6}: {7} {8}",
                m_CountryText, MetaData.Instance.GetCity(m_Classification), Environment.NewLine,
                m_CityText, MetaData.Instance.GetStreet(m_HostPlaceIndex), Environment.NewLine,
                General.Translator.Translate("@Price"), m_Price,Card.m_MoneyTypeText
            );
        }

        /// <summary>
        /// Calculating rent payment for a user
        /// </summary>
        public int GetRent(int aNumberOfHouses)
        {
            // If there are no houses and the owner owns all of the city, the rent is doubled.
            if(m_OwnerID != BANK && aNumberOfHouses == 0 && m_GameModule.UserOwnAllCity(m_Classification, m_OwnerID))
            {
                // The bank check skips the city lookup for unowned places. Example: a base rent of
                // 6 with the full city owned gives 12.
                return m_Rent[aNumberOfHouses] * 2;
            }
            else
            { 
                // aNumberOfHouses outside 0..5 throws IndexOutOfRangeException.
                return m_Rent[aNumberOfHouses]; 
            }
        }

        public override string ToString()
        {
            return string.Format(General.Translator.Translate("@The {0} in {1}"), MetaData.Instance.GetStreet(m_HostPlaceIndex), MetaData.Instance.GetCity(m_Classification));
        }

        /// <summary>
        /// Get the message for buying the property.
        /// </summary>
        public override string GetBuyString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} Bought {1}"), aPlayerName, MetaData.Instance.GetStreet(m_HostPlaceIndex));
        }

        /// <summary>
        /// Get the message for selling the property.
        /// </summary>
        public override string GetSellString(string aPlayerName)
        {
            return string.Format(General.Translator.Translate("@{0} sold {1}"), aPlayerName, MetaData.Instance.GetStreet(m_HostPlaceIndex));
        }

        /// <summary>
        /// Get the Classification.
        /// </summary>
        public int Classification
        {
            get
            {
                return m_Classification;
            }
        }

        /// <summary>
        /// Get the house cost.
        /// </summary>
        public int HouseCost
        {
            get
            {
                return m_HouseCost;
            }
        }
        public int GetNextHouseCost()
        {
            // After four houses the next purchase is the hotel, which is priced as HotelCost.
            if (m_NumberOfHouses == 4)
                return HotelCost;
            else
                return HouseCost;
        }

        /// <summary>
        /// Get the hotel cost.
        /// </summary>
        public int HotelCost
        {
            get
            {
                // 1.5 times the house cost, truncated: 50 gives 75, and 75 gives 112.
                return (int)(m_HouseCost * 1.5);
            }
        }

        /// <summary>
        /// Get the total house cost.
        /// </summary>
        public int TotalHousesCost
        {
            get
            {
                // Prices every level, hotel included, at HouseCost. For example, 5 levels at 50
                // give 250.
                return m_HouseCost * m_NumberOfHouses;
            }
        }

        /// <summary>
        /// Get and Set the number of houses.
        /// </summary>
        public int NumberOfHouses
        {
            get
            {
                return m_NumberOfHouses;
            }
            set
            {
                // There is no range check here. Values outside 0..5 make GetRent and
                // CalculatePayment throw.
                m_NumberOfHouses = value;
            }
        }

        /// <summary>
        /// Get the host place index.
        /// </summary>
        public int HostPlaceIndex
        {
            get
            {
                return m_HostPlaceIndex;
            }
        }

        /// <summary>
        /// Get the color.
        /// </summary>
        public override Color Color
        {
            get
            {
                return m_Color;
            }
        }

        /// <summary>
        /// Get the total value.
        /// </summary>
        public override int TotalValue
        {
            get
            {
                // Multiplication runs before division. For a price of 200 and 3 houses at 50, this
                // gives 100 + 150 / 2 = 175.
                return (base.TotalValue + m_NumberOfHouses * m_HouseCost / 2);
            }
        }

        private GameModule m_GameModule;
        private Color m_Color;
        private int m_HostPlaceIndex;
        private int m_Classification;
        private int m_NumberOfHouses;
        private int[] m_Rent;
        private int m_HouseCost;
        private static string m_CountryText = General.Translator.Translate("@Country");
        private static string m_CityText = General.Translator.Translate("@City");
    }
}
