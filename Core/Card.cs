using System;

namespace MonopolXP
{
    /// <summary>
    /// This abstract class represents a regular card.
    /// </summary>
    public abstract class Card
    {
        /// <summary>
        /// Translated once when the type is initialized, so a later language change is not picked
        /// up here. GoodSpeedCard translates on every call instead.
        /// </summary>
        protected static string m_MoneyTypeText = General.Translator.Translate("@MoneyType");
        /// <summary>
        /// Construct a regular card.
        /// </summary>
        public Card(int aCardIndex)
        {
            m_CardIndex = aCardIndex;
        }

        /// <summary>
        /// Get the card index.
        /// </summary>
        public int CardIndex
        {
            get
            {
                return m_CardIndex;
            }
        }

        protected int m_CardIndex;
    }

    /// <summary>
    /// This class represents a lucky card.
    /// </summary>
    public class LuckyCard : Card
    {
        /// <summary>
        /// Construct a lucky card.
        /// </summary>
        public LuckyCard(int aCardIndex, int aCardType)
            : base(aCardIndex)
        {
            m_CardType = aCardType;
        }

        /// <summary>
        /// Get the card type.
        /// </summary>
        public int CardType
        {
            get
            {
                return m_CardType;
            }
        }

        private int m_CardType;
    }

    /// <summary>
    ///  This class  represents a free parking lot card.
    /// </summary>
    public class ParkingLotCard : Card
    {
        /// <summary>
        /// Construct a free parking lot card.
        /// </summary>
        public ParkingLotCard(int aCardIndex)
            : base(aCardIndex)
        {

        }
    }

    /// <summary>
    /// This class represents a goto jail card.
    /// </summary>
    public class GotoJailCard : Card
    {
        /// <summary>
        /// Construct a goto jail card.
        /// </summary>
        public GotoJailCard(int aCardIndex)
            : base(aCardIndex)
        {

        }
    }

    /// <summary>
    /// This class represents a "only visiting" card.
    /// </summary>
    public class JailCard : Card
    {
        /// <summary>
        /// Construct a "only visiting" card.
        /// </summary>
        public JailCard(int aCardIndex)
            : base(aCardIndex)
        {

        }
    }

    /// <summary>
    /// This abstract card that represents a lose or a gain in your money holding.
    /// </summary>
    public abstract class TakeOrGetCard : Card
    {
        public abstract string GetMessage();
        public abstract string GetLogMessage(string aPlayerName);
        /// <summary>
        /// Sign convention: a positive result is money the player gets and a negative one is money
        /// the player pays. GoodSpeedCard returns a positive amount and IncomeTaxCard a negative
        /// one.
        /// </summary>
        public abstract int CalculatePayment();

        public TakeOrGetCard(int cardIndex) : base(cardIndex)
        {

        }

    }

    /// <summary>
    /// This class represents a "Good speed" card.
    /// </summary>
    public class GoodSpeedCard : TakeOrGetCard
    {
        /// <summary>
        /// Construct a "Good speed".
        /// </summary>
        public GoodSpeedCard(int aCardIndex, int aDirectedGoodSpeed)
            : base(aCardIndex)
        {
            m_MoneyGivenForDirectedGoodSpeed = aDirectedGoodSpeed;
        }

        /// <summary>
        /// Get the card's message
        /// </summary>
        public override string GetMessage()
        {
            string moneyType = General.Translator.Translate("@MoneyType");
            return string.Format(General.Translator.Translate("@You passed Good Speed. You get {0} {1}"),
                                                              m_MoneyGivenForDirectedGoodSpeed,
                                                              moneyType);
        }

        /// <summary>
        /// Get the log message for this action.
        /// </summary>
        public override string GetLogMessage(string aPlayerName)
        {
            string moneyType = General.Translator.Translate("@MoneyType");
            // The format arguments are the player name, the amount and the money type, in that
            // order.
            return string.Format(General.Translator.Translate("@{0} Passed in good speed and got {1}{2}"),aPlayerName
                ,m_MoneyGivenForDirectedGoodSpeed
                ,moneyType);
        }

        /// <summary>
        /// Get the payment.
        /// </summary>
        public override int CalculatePayment()
        {
            return m_MoneyGivenForDirectedGoodSpeed;
        }

        private int m_MoneyGivenForDirectedGoodSpeed;
    }

    /// <summary>
    /// This card class represents a "Income tax" card.
    /// </summary>
    public class IncomeTaxCard : TakeOrGetCard
    {
        /// <summary>
        /// Construct an Income tax card.
        /// </summary>
        public IncomeTaxCard(int aCardIndex, int aTaxPercent,GameModule a_GameModule) : base(aCardIndex)
        {
            m_TaxPercent = aTaxPercent;
            // Kept as a reference. A null module makes every message and payment call throw.
            m_GameModule = a_GameModule;
        }

        /// <summary>
        /// Get the card's message
        /// </summary>
        public override string GetMessage()
        {
            // Math.Abs turns the negative payment back into a positive amount for display. For
            // example, 10 percent where GetIncomeTax returns 150 gives a payment of -150, shown as
            // 10% and 150.
            return string.Format(m_PayTaxText, m_TaxPercent, Math.Abs(this.CalculatePayment()), Card.m_MoneyTypeText);
        }

        /// <summary>
        /// Get the log message for this action.
        /// </summary>
        public override string GetLogMessage(string aPlayerName)
        {
            return string.Format(m_PayTaxLogText, aPlayerName, Math.Abs(this.CalculatePayment()),Card.m_MoneyTypeText);
        }

        /// <summary>
        /// Get the payment.
        /// </summary>
        public override int CalculatePayment()
        {
            // Negated so that a tax reads as money taken from the player. The tax is asked of the
            // game module on every call, so the message, the log and the payment each reflect the
            // module's state at the time they are called.
            return -m_GameModule.GetIncomeTax(m_TaxPercent);
        }

        private GameModule m_GameModule;
        private int m_TaxPercent;
        /// <summary>
        /// These are also translated once per type. The format arguments are the percent, the
        /// amount and the money type, in that order.
        /// </summary>
        private static string m_PayTaxText = General.Translator.Translate("@Income tax, pay {0}% of your total vlaue, meaning: {1}{2}");
        private static string m_PayTaxLogText = General.Translator.Translate("@Imcome tax, {0} paid {1}{2}");
    }
}
