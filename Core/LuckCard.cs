/*
 * Luck cards are defined here in two families: cards that move the current player to a new board
 * index, and cards that move money, whose amount is fixed, a percentage of the current player's
 * money, or a charge per house and hotel. A few further subclasses add nothing and are told apart
 * only by their class. Cards holding a GameModule read the current player and board only when
 * asked, so CalculatePayment, Text and ShortText reflect the game state at that moment.
 * LuckCardList groups cards by their type text and gives each new type the next integer id, which
 * the int-based lookups then use.
 */
using System;
using System.Collections.Generic;

namespace MonopolXP
{
    /// <summary>
    /// Base for cards that relocate the player; callers get the destination through GetNewLocation.
    /// </summary>
    public abstract class ChangeLocationLuckCard : LuckCard
    {
        public ChangeLocationLuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
        }

        /// <summary>
        /// Implementations must assign both out values; a_CardLocation is a board card index.
        /// </summary>
        abstract public void GetNewLocation(out int a_CardLocation, out bool a_IgnoreGoodSpeed);
    }

    public class MoveToTheClosestLuckCard : ChangeLocationLuckCard
    {
        /// <summary>
        /// Kept so the current player, the players list and the cards are read at call time, not at
        /// construction.
        /// </summary>
        private GameModule m_GameModule;
        private eMoveTo m_MoveTo;

        public MoveToTheClosestLuckCard(string a_Text, string a_ShortText, string a_LuckCardType,
            string a_LuckCardPicture, eMoveTo a_MoveTo, GameModule a_GameModule, int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
            m_MoveTo = a_MoveTo;
            m_GameModule = a_GameModule;
        }

        /// <summary>
        /// Picks the target from m_MoveTo: TransportStation and PublicCompany search for the next
        /// card of that class, and any other value (Player) goes to the nearest other player.
        /// a_IgnoreGoodSpeed is always false here.
        /// </summary>
        public override void GetNewLocation(out int a_CardLocation, out bool a_IgnoreGoodSpeed)
        {
            int newLocation;
            Player player = m_GameModule.GetCurrentPlayer();
            int playersLocation = player.PlayerLocation;
            if (m_MoveTo == eMoveTo.TransportStation)
            {
                newLocation = FindClosestCardType(playersLocation, typeof(TransportStation));
            }
            else
                if (MoveTo == eMoveTo.PublicCompany)
                {
                    newLocation = FindClosestCardType(playersLocation, typeof(PublicCompany));
                }
                else
                {
                    newLocation =  FindClosestPlayer(player.PlayerLocation);
                }

            a_CardLocation = newLocation;
            a_IgnoreGoodSpeed = false;
        }

        public eMoveTo MoveTo
        {
            get { return m_MoveTo; }
        }

        /// <summary>
        /// The search itself is done by GameModule.FindNextCardType starting from a_CardIndex; only
        /// the found card's CardIndex is returned.
        /// </summary>
        private int FindClosestCardType(int a_CardIndex, Type a_CardType)
        {
            return m_GameModule.FindNextCardType(a_CardIndex, a_CardType).CardIndex;
        }

        /// <summary>
        /// Measures each other player's distance forward from a_CardIndex, wrapping around the
        /// board. With 40 cards, a start of 35 and a player at 5: 5 - 35 = -30, plus 40 gives 10. A
        /// player on the same index scores 0. On a tie the earlier player in the list wins, because
        /// only a strictly smaller distance replaces the best. If there are no other players, 0 is
        /// returned. The 10000 start value only works as long as the board has at most 10000 cards.
        /// </summary>
        private int FindClosestPlayer(int a_CardIndex)
        {
            int shortestDistance = 10000;
            int closestLocation = 0 ;
            PlayersList playersList = m_GameModule.GetPlayersList();
            List<Card> allCards = m_GameModule.GetCards();
            int currentPlayerID = m_GameModule.GetCurrentPlayer().PlayerID;
            foreach (Player player in playersList)
            {
                // The current player is skipped by ID, so the card never targets its own holder.
                if (player.PlayerID == currentPlayerID)
                {
                    continue;
                }
                int distance = player.PlayerLocation - a_CardIndex;
                if (distance < 0)
                {
                    distance += allCards.Count;
                }
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    closestLocation = player.PlayerLocation;
                }
            }
            return closestLocation;
        }

        public enum eMoveTo
        {
            TransportStation = 0,
            PublicCompany,
            Player
        };
         
    }

    /// <summary>
    /// Adds nothing to LuckCard; the class itself is what identifies the card.
    /// </summary>
    public class GetOutOfJailLuckCard : LuckCard
    {
        public GetOutOfJailLuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
        }
    }

    public class GoToJailLuckCard : LuckCard
    {
        public GoToJailLuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
        }
    }

    public class ParkLuckCard : LuckCard
    {
        public ParkLuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
        }
    }

    /// <summary>
    /// Base for money cards: FromWho and ToWho name the paying and receiving sides, and
    /// CalculatePayment gives the amount.
    /// </summary>
    public abstract class GiveOrTakeLuckCard : LuckCard
    {
        private eWhoToWho m_FromWho;
        private eWhoToWho m_ToWho;

        public GiveOrTakeLuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            eWhoToWho a_FromWho, eWhoToWho a_ToWho, int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_Index, a_LuckyCardType)
        {
            m_FromWho = a_FromWho;
            m_ToWho = a_ToWho;
        }

        abstract public int CalculatePayment();

        public eWhoToWho FromWho
        {
            get { return m_FromWho; }
        }

        public eWhoToWho ToWho
        {
            get { return m_ToWho; }
        }

        public enum eWhoToWho { You = 0, All, Bank };
        
    }

    /// <summary>
    /// The amount is fixed at construction; the sides come from the constructor arguments.
    /// </summary>
    public class ConstantPaymentLuckCard : GiveOrTakeLuckCard
    {
        private int m_Sum;

        public ConstantPaymentLuckCard(string a_Text, string a_ShortText, string a_LuckCardType,
            string a_LuckCardPicture, eWhoToWho a_FromWho, eWhoToWho a_ToWho, int a_Sum, int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, a_FromWho, a_ToWho, a_Index, a_LuckyCardType)
        {
            m_Sum = a_Sum;
        }

        public override int CalculatePayment()
        {
            return m_Sum;
        }
    }

    /// <summary>
    /// Sides are fixed as Bank to You; the amount is a share of the current player's money at the
    /// time of the call.
    /// </summary>
    public class PercentPaymentLuckCard : GiveOrTakeLuckCard
    {
        private int m_Percent;
        private GameModule m_GameModule;

        public PercentPaymentLuckCard(string a_Text, string a_ShortText, string a_LuckCardType,
            string a_LuckCardPicture, int a_Percent, GameModule a_GameModule, int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, eWhoToWho.Bank, eWhoToWho.You, a_Index, a_LuckyCardType)
        {
            m_Percent = a_Percent;
            m_GameModule = a_GameModule;
        }

        public override int CalculatePayment()
        {
            // Integer division truncates toward zero. For example, 1255 money at 10 percent gives
            // 12550 / 100 = 125. A negative percent gives a negative amount.
            return m_GameModule.GetCurrentPlayerMoney() * m_Percent / 100;
        }

        /// <summary>
        /// The base text is formatted with the absolute amount, so a negative payment still reads
        /// as a positive number.
        /// </summary>
        public override string Text
        {
            get
            {
                return string.Format(base.Text, Math.Abs(CalculatePayment()));
            }
        }

        /// <summary>
        /// The formatted short text keeps an unformatted literal {0} at its start.
        /// </summary>
        public override string ShortText
        {
            get
            {
                return "{0}" + string.Format(base.ShortText, Math.Abs(CalculatePayment()));
            }
        }
    }

    /// <summary>
    /// Sides are fixed as Bank to You. The payment is returned as a negative number, a charge on
    /// the current player.
    /// </summary>
    public class PerHouseAndHotelPaymentLuckCard : GiveOrTakeLuckCard
    {
        private int m_PerHouse;
        private int m_PerHotel;
        private GameModule m_GameModule;

        public PerHouseAndHotelPaymentLuckCard(string a_Text, string a_ShortText, string a_LuckCardType,
            string a_LuckCardPicture, int a_PerHouse, int a_PerHotel, GameModule a_GameModule, int a_Index, int a_LuckyCardType)
            : base(a_Text, a_ShortText, a_LuckCardType, a_LuckCardPicture, eWhoToWho.Bank, eWhoToWho.You, a_Index, a_LuckyCardType)
        {
            m_PerHouse = a_PerHouse;
            m_PerHotel = a_PerHotel;
            m_GameModule = a_GameModule;
        }

        public override int CalculatePayment()
        {
            int houses = 0;
            int hotels = 0;
            m_GameModule.GetCurrentPlayerHousesAndHotels(ref houses, ref hotels);
            // For example, 3 houses at 25 and 1 hotel at 100 give -(75 + 100) = -175. Text and
            // ShortText show 175 through Math.Abs.
            return -(houses * m_PerHouse + hotels * m_PerHotel);
        }

        public override string Text
        {
            get
            {
                return string.Format(base.Text, Math.Abs(CalculatePayment()));
            }
        }

        public override string ShortText
        {
            get
            {
                return "{0}" + string.Format(base.ShortText, Math.Abs(CalculatePayment()));
            }
        }
    }

    /// <summary>
    /// Ids are handed out in the order types first appear in AddCard: the first type gets 0, the
    /// next 1, and so on. The two dictionaries stay mirror images of each other.
    /// </summary>
    public class LuckCardList
    {
        private Dictionary<string, List<LuckCard>> m_LuckCards;
        private Dictionary<int, string> m_CardTypeIdToCardType;
        private Dictionary<string, int> m_CardTypeToCardTypeId;
        private int m_NextCardTypeId;

        public LuckCardList()
        {
            m_LuckCards = new Dictionary<string, List<LuckCard>>();
            m_CardTypeIdToCardType = new Dictionary<int, string>();
            m_CardTypeToCardTypeId = new Dictionary<string, int>();
            m_NextCardTypeId = 0;
        }

        /// <summary>
        /// Only the first card of a new type registers the type and consumes an id; later cards of
        /// that type are just appended.
        /// </summary>
        public void AddCard(LuckCard a_Card, string a_CardType)
        {
            if (!m_LuckCards.ContainsKey(a_CardType))
            {
                m_LuckCards.Add(a_CardType, new List<LuckCard>());
                m_CardTypeIdToCardType.Add(m_NextCardTypeId, a_CardType);
                m_CardTypeToCardTypeId.Add(a_CardType, m_NextCardTypeId);
                ++m_NextCardTypeId;
            }
            m_LuckCards[a_CardType].Add(a_Card);
        }

        /// <summary>
        /// The int overload throws KeyNotFoundException for an unknown id, while the string
        /// overload returns 0.
        /// </summary>
        public int GetCardsCountForType(int a_Type)
        {
            return m_LuckCards[m_CardTypeIdToCardType[a_Type]].Count;
        }

        public int GetCardsCountForType(string a_Type)
        {
            if (m_LuckCards.ContainsKey(a_Type))
            {
                return m_LuckCards[a_Type].Count;
            }
            else
            {
                return 0;
            }
        }

        public LuckCard GetCard(int a_Type, int a_CardIndex)
        {
            return m_LuckCards[m_CardTypeIdToCardType[a_Type]][a_CardIndex];
        }

        public bool HasLuckCardType(int a_LuckyCardTypeId)
        {
            return m_CardTypeIdToCardType.ContainsKey(a_LuckyCardTypeId);
        }

        /// <summary>
        /// An unknown text returns m_NextCardTypeId, the id it would get if added next.
        /// HasLuckCardType reports false for that id until such a card is added.
        /// </summary>
        public int CardTypeIdByCardTypeText(string a_Type)
        {
            if (m_CardTypeToCardTypeId.ContainsKey(a_Type))
            {
                return m_CardTypeToCardTypeId[a_Type];
            }
            else
            {
                return m_NextCardTypeId;
            }
        }
    }
}
