using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.XPath;

namespace MonopolXP
{
    /// <summary>
    /// The board, the rules, the timers and the GUI resources, read from MetaData.xml in the program's folder.
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// The names must match the Name attributes under Sounds, since GetSoundPath formats the
        /// enum by name.
        /// </summary>
        public enum eSounds
        {
            PlayerMoveFinish, GotOfferRequest, ElseOfferRejected, GotMoneyFromPlayer, PlayerGoToJail, BuyProperty,
            ProposalAccepted, ChatMessage, BuyHouse, PlayerEndTurn, GameStart, PlayerEnterGame, GetOutOfJailByKubes, PlayerMove
        }

        /// <summary>
        /// The names must match each Board square's Owner attribute; Enum.Parse is case-sensitive.
        /// </summary>
        public enum eOwnerIdicatorLocation { Top, Bottom, Left, Right }

        public enum eAddOrNew { Add, New }

        private const string FILE_NAME = "MetaData.xml";

        private static MetaData m_Instance;
        private static readonly object m_Lock = new object();
        private XPathNavigator m_Root;

        /// <summary>
        /// Only Instance creates it, so the file is read once at first access.
        /// </summary>
        private MetaData()
        {
            LoadData();
        }

        /// <summary>
        /// The lock makes racing threads share one instance. Every later access still takes the
        /// lock.
        /// </summary>
        public static MetaData Instance
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new MetaData();
                    }
                    return m_Instance;
                }
            }
        }

        /// <summary>
        /// XPathDocument throws if MetaData.xml is missing or not well-formed. If there is no
        /// /MetaData root, m_Root is null and every query throws. Calling this again swaps the
        /// root, and later queries read the new file.
        /// </summary>
        public void LoadData()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FILE_NAME);
            m_Root = new XPathDocument(path).CreateNavigator().SelectSingleNode("/MetaData");
        }

        #region Board

        /// <summary>
        /// Builds the squares of the board in card-index order (the order of the Board children).
        /// </summary>
        public void BuildCardList(List<Card> a_Cards, GameModule a_GameModule, bool a_IsServer)
        {
            // Per-kind counters give each square its index among squares of its kind. GetStreet,
            // GetTransportStation and GetCompany find the same node at that index + 1.
            int hostPlaceIndex = 0;
            int transportStationIndex = 0;
            int publicCompanyIndex = 0;
            foreach (XPathNavigator node in Root.Select("Board/*"))
            {
                int index = a_Cards.Count;
                switch (node.LocalName)
                {
                    case "GoodSpeed":
                        a_Cards.Add(new GoodSpeedCard(index, IntAttribute(node, "Money")));
                        break;
                    case "HostPlace":
                        int city = IntAttribute(node, "City");
                        // Rents must hold at least six comma-separated integers. Fewer throws
                        // IndexOutOfRangeException; a non-number throws FormatException.
                        int[] rents = Array.ConvertAll(node.GetAttribute("Rents", "").Split(','), int.Parse);
                        // City is 0-based and XPath is 1-based: City 0 reads Cities/City[1].
                        Color color = ColorTranslator.FromHtml(Value(string.Format("Cities/City[{0}]/@Color", city + 1)));
                        a_Cards.Add(new HostPlace(IntAttribute(node, "Price"), city, index, hostPlaceIndex++,
                            IntAttribute(node, "HouseCost"), rents[0], rents[1], rents[2], rents[3], rents[4], rents[5],
                            color, a_GameModule));
                        break;
                    case "Lucky":
                        // The deck id is the count of Deck nodes before the one with that Type, so
                        // the third deck gives 2. A Type matching no deck also gives 0. It equals
                        // the LuckCardList type id only while every earlier deck has at least one
                        // card and its own Type.
                        int deckId = Count(string.Format("LuckyCards/Deck[@Type='{0}']/preceding-sibling::Deck", node.GetAttribute("Deck", "")));
                        a_Cards.Add(new LuckyCard(index, deckId));
                        break;
                    case "IncomeTax":
                        a_Cards.Add(new IncomeTaxCard(index, IntAttribute(node, "Percent"), a_GameModule));
                        break;
                    case "TransportStation":
                        a_Cards.Add(new TransportStation(index, transportStationIndex++, IntAttribute(node, "Price"), a_GameModule));
                        break;
                    case "PublicCompany":
                        a_Cards.Add(new PublicCompany(index, publicCompanyIndex++, IntAttribute(node, "Price"), a_GameModule));
                        break;
                    case "Jail":
                        a_Cards.Add(new JailCard(index));
                        break;
                    case "GotoJail":
                        a_Cards.Add(new GotoJailCard(index));
                        break;
                    case "Parking":
                        a_Cards.Add(new ParkingLotCard(index));
                        break;
                    default:
                        // Any unknown square stops the build with an exception; squares already
                        // added stay in a_Cards.
                        throw new InvalidDataException(FILE_NAME + ": unknown square " + node.LocalName);
                }
            }
        }

        /// <summary>
        /// Builds the lucky cards deck by deck; the first deck added gets the type id 0.
        /// </summary>
        public void BuildLuckyCardList(LuckCardList a_LuckCardList, GameModule a_GameModule)
        {
            foreach (XPathNavigator deck in Root.Select("LuckyCards/Deck"))
            {
                string type = deck.GetAttribute("Type", "");
                string picture = deck.GetAttribute("Picture", "");
                // Taken before the deck's first AddCard. For a new Type this is the id AddCard is
                // about to assign.
                int typeId = a_LuckCardList.CardTypeIdByCardTypeText(type);
                // Position within this deck. It equals the card's place in the LuckCardList list
                // only while no other deck shares this Type.
                int index = 0;
                foreach (XPathNavigator node in deck.SelectChildren(XPathNodeType.Element))
                {
                    string text = node.GetAttribute("Text", "");
                    string shortText = node.GetAttribute("ShortText", "");
                    LuckCard card;
                    switch (node.LocalName)
                    {
                        case "MoveToTheClosest":
                            // MoveTo must be an eMoveTo name or number; anything else throws
                            // ArgumentException.
                            card = new MoveToTheClosestLuckCard(text, shortText, type, picture,
                                (MoveToTheClosestLuckCard.eMoveTo)Enum.Parse(typeof(MoveToTheClosestLuckCard.eMoveTo), node.GetAttribute("MoveTo", "")),
                                a_GameModule, index, typeId);
                            break;
                        case "GetOutOfJail":
                            card = new GetOutOfJailLuckCard(text, shortText, type, picture, index, typeId);
                            break;
                        case "GoToJail":
                            card = new GoToJailLuckCard(text, shortText, type, picture, index, typeId);
                            break;
                        case "Park":
                            card = new ParkLuckCard(text, shortText, type, picture, index, typeId);
                            break;
                        case "ConstantPayment":
                            card = new ConstantPaymentLuckCard(text, shortText, type, picture, WhoToWho(node, "From"),
                                WhoToWho(node, "To"), IntAttribute(node, "Sum"), index, typeId);
                            break;
                        case "PercentPayment":
                            card = new PercentPaymentLuckCard(text, shortText, type, picture, IntAttribute(node, "Percent"),
                                a_GameModule, index, typeId);
                            break;
                        case "PerHouseAndHotelPayment":
                            card = new PerHouseAndHotelPaymentLuckCard(text, shortText, type, picture,
                                IntAttribute(node, "PerHouse"), IntAttribute(node, "PerHotel"), a_GameModule, index, typeId);
                            break;
                        default:
                            throw new InvalidDataException(FILE_NAME + ": unknown lucky card " + node.LocalName);
                    }
                    // A missing or empty LogItem attribute leaves null, meaning no log icon.
                    card.LogItem = Attribute(node, "LogItem");
                    a_LuckCardList.AddCard(card, type);
                    index++;
                }
            }
        }

        #endregion

        #region Rules

        /// <summary>
        /// The most players a game takes.
        /// </summary>
        public int MaxPlayers()
        {
            return Int("Rules/@MaxPlayers");
        }

        /// <summary>
        /// The turns a player stays in jail at most.
        /// </summary>
        public int MaxTurnsInJail()
        {
            return Int("Rules/@MaxTurnsInJail");
        }

        /// <summary>
        /// The doubles in a row that send a player to jail.
        /// </summary>
        public int MaxDoubleAllowed()
        {
            return Int("Rules/@MaxDoubleAllowed");
        }

        /// <summary>
        /// What a player pays to get out of jail.
        /// </summary>
        public int GetOutOfJailPayment()
        {
            return Int("Rules/@OutOfJailPayment");
        }

        /// <summary>
        /// What a player gets when passing Good Speed.
        /// </summary>
        public int GetMoneyGivenPerRound()
        {
            return Int("Rules/@MoneyGivenPerRound");
        }

        /// <summary>
        /// The money of each player at the start.
        /// </summary>
        public int GetStartingMoney()
        {
            return Int("Rules/@StartingMoney");
        }

        /// <summary>
        /// The count of player pictures, the first ("no picture chosen yet") included.
        /// </summary>
        public int GetPlayerPicturesCount()
        {
            return Count("Players/Player");
        }

        /// <summary>
        /// The rent of a transport station; the index is the owner's station count - 1.
        /// </summary>
        public int GetTransportStationRent(int a_Index)
        {
            // An owner with 1 station passes index 0 and reads Rent[1].
            return Int(string.Format("TransportStationRents/Rent[{0}]/@Value", a_Index + 1));
        }

        /// <summary>
        /// The count of transport station rents.
        /// </summary>
        public int GetTransportStationCount()
        {
            return Count("TransportStationRents/Rent");
        }

        /// <summary>
        /// The dice multiple of a company whose owner holds a_OwnedCount companies.
        /// </summary>
        public int GetCompanyMultiple(int a_OwnedCount)
        {
            // The count goes unchanged into the 1-based XPath: 1 reads Multiple[1]. 0 matches
            // nothing, and Int throws.
            return Int(string.Format("CompanyMultiples/Multiple[{0}]/@Value", a_OwnedCount));
        }

        #endregion

        #region Names

        /// <summary>
        /// The name of a transport station by its index among the stations.
        /// </summary>
        public string GetTransportStation(int a_Index)
        {
            return Value(string.Format("Board/TransportStation[{0}]/@Name", a_Index + 1));
        }

        /// <summary>
        /// The name of a public company by its index among the companies.
        /// </summary>
        public string GetCompany(int a_Index)
        {
            return Value(string.Format("Board/PublicCompany[{0}]/@Name", a_Index + 1));
        }

        /// <summary>
        /// The name of the city of a classification.
        /// </summary>
        public string GetCity(int a_Classification)
        {
            return Value(string.Format("Cities/City[{0}]/@Name", a_Classification + 1));
        }

        /// <summary>
        /// The street of a host place by its index among the host places.
        /// </summary>
        public string GetStreet(int a_HostPlaceIndex)
        {
            return Value(string.Format("Board/HostPlace[{0}]/@Street", a_HostPlaceIndex + 1));
        }

        #endregion

        #region Timers

        /// <summary>
        /// The seconds of the total-sell screen.
        /// </summary>
        public int GetTotalSellTime()
        {
            return Int("Timers/@TotalSell");
        }

        /// <summary>
        /// The seconds to end the turn after a jail turn.
        /// </summary>
        public int GetEndTurnAfterJailTime()
        {
            return Int("Timers/@EndTurnAfterJail");
        }

        /// <summary>
        /// The seconds to end a turn with nothing to do.
        /// </summary>
        public int GetEndTurnNothingToDoTime()
        {
            return Int("Timers/@EndTurnNothingToDo");
        }

        /// <summary>
        /// The seconds to end the turn.
        /// </summary>
        public int GetEndTurnTime()
        {
            return Int("Timers/@EndTurn");
        }

        /// <summary>
        /// The seconds to drop the dice in jail.
        /// </summary>
        public int GetDropDiceJailTime()
        {
            return Int("Timers/@DropDiceJail");
        }

        /// <summary>
        /// The seconds to drop the dice.
        /// </summary>
        public int GetDropDiceTime()
        {
            return Int("Timers/@DropDice");
        }

        /// <summary>
        /// The seconds to drop the dice again after a double.
        /// </summary>
        public int GetDropDiceAgainTime()
        {
            return Int("Timers/@DropDiceAgain");
        }

        /// <summary>
        /// The seconds to get out of the minus.
        /// </summary>
        public int GetGetOutTheMinusTime()
        {
            return Int("Timers/@GetOutTheMinus");
        }

        #endregion

        #region GUI

        public string GetSoundPath(eSounds a_Sound)
        {
            // The enum formats as its name here, e.g. BuyHouse. A missing sound gives null, and
            // Path.Combine throws ArgumentNullException. An absolute Path is returned as it is.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Value(string.Format("Sounds/Sound[@Name='{0}']/@Path", a_Sound)));
        }

        /// <summary>
        /// The image of a square.
        /// </summary>
        public string GetCardImage(int a_CardIndex)
        {
            // The card index is 0-based and XPath is 1-based, so card 0 is the first Board child.
            return Value(string.Format("Board/*[{0}]/@Image", a_CardIndex + 1));
        }

        /// <summary>
        /// The log icon key of a square; null for a square without one.
        /// </summary>
        public string GetCardLogIcon(int a_CardIndex)
        {
            return Value(string.Format("Board/*[{0}]/@LogIcon", a_CardIndex + 1));
        }

        /// <summary>
        /// The image of a log icon key; null for an unknown key.
        /// </summary>
        public string GetLogIcon(string a_Key)
        {
            return Value(string.Format("LogIcons/Icon[@Key='{0}']/@Path", a_Key));
        }

        public LocationAndSize GetCardLocationAndSize(int a_CardIndex)
        {
            // An index past the last square gives a null node, and the reads below throw
            // NullReferenceException.
            XPathNavigator node = Root.SelectSingleNode(string.Format("Board/*[{0}]", a_CardIndex + 1));
            LocationAndSize location = new LocationAndSize();
            location.Left = IntAttribute(node, "Left");
            location.Top = IntAttribute(node, "Top");
            location.Width = IntAttribute(node, "Width");
            location.Height = IntAttribute(node, "Height");
            location.OwnerIndicatorLocation = (eOwnerIdicatorLocation)Enum.Parse(typeof(eOwnerIdicatorLocation), node.GetAttribute("Owner", ""));
            return location;
        }

        /// <summary>
        /// The image of the focused log button.
        /// </summary>
        public string GetFocusedLogButton()
        {
            return GetImage("LogButtonFocused");
        }

        /// <summary>
        /// The image of an unfocused log button.
        /// </summary>
        public string GetUnfocusedLogButton()
        {
            return GetImage("LogButtonUnfocused");
        }

        /// <summary>
        /// The picture of the sound on.
        /// </summary>
        public string GetSoundPicture()
        {
            return GetImage("Sound");
        }

        /// <summary>
        /// The picture of the sound off.
        /// </summary>
        public string GetNoSoundPicture()
        {
            return GetImage("NoSound");
        }

        /// <summary>
        /// The image of a die showing a_Die.
        /// </summary>
        public string GetKubeImage(int a_Die)
        {
            // @Value is compared as a number, so it is not quoted.
            return Value(string.Format("Kubes/Kube[@Value={0}]/@Image", a_Die));
        }

        /// <summary>
        /// The image of the left die showing a_Die while it rolls.
        /// </summary>
        public string GetLeftKubeImage(int a_Die)
        {
            return Value(string.Format("Kubes/Kube[@Value={0}]/@Left", a_Die));
        }

        /// <summary>
        /// The image of the right die showing a_Die while it rolls.
        /// </summary>
        public string GetRightKubeImage(int a_Die)
        {
            return Value(string.Format("Kubes/Kube[@Value={0}]/@Right", a_Die));
        }

        /// <summary>
        /// The image of a key of the Images node.
        /// </summary>
        public string GetImage(string a_Key)
        {
            return Value(string.Format("Images/Image[@Key='{0}']/@Path", a_Key));
        }

        /// <summary>
        /// The back colour of a form; Color.Empty (the default colour) when the form has none.
        /// </summary>
        public Color GetFormColor(string a_FormName)
        {
            return ColorTranslator.FromHtml(Value(string.Format("Layouts/Layout[@Name='{0}']/@Color", a_FormName)) ?? "");
        }

        public int GetFrameWidth(string a_FormName)
        {
            string width = Value(string.Format("Layouts/Layout[@Name='{0}']/@FrameWidth", a_FormName));
            // A form without FrameWidth gets 0; a non-numeric value throws FormatException.
            return width == null ? 0 : int.Parse(width);
        }

        /// <summary>
        /// The list order is the picture index order. Missing attributes come back as empty
        /// strings.
        /// </summary>
        public List<BoardPlayer> GetPlayerPictures()
        {
            List<BoardPlayer> players = new List<BoardPlayer>();
            foreach (XPathNavigator node in Root.Select("Players/Player"))
            {
                players.Add(new BoardPlayer(node.GetAttribute("Select", ""), node.GetAttribute("Board", ""), node.GetAttribute("List", "")));
            }
            return players;
        }

        #endregion

        #region Layouts

        /// <summary>
        /// The layout of a form or control; null for one without a layout.
        /// </summary>
        public XPathNavigator GetFormLayout(string a_FormName)
        {
            return Node(string.Format("Layouts/Layout[@Name='{0}']", a_FormName));
        }

        /// <summary>
        /// The layout of a host place's card details.
        /// </summary>
        public XPathNavigator GetHostPlaceDetailsNode()
        {
            return Node("CardDetails/HostPlace");
        }

        /// <summary>
        /// The layout of a transport station's card details.
        /// </summary>
        public XPathNavigator GetTransportStationDetailsNode()
        {
            return Node("CardDetails/TransportStation");
        }

        /// <summary>
        /// The layout of a public company's card details.
        /// </summary>
        public XPathNavigator GetPublicCompanyDetailsNode()
        {
            return Node("CardDetails/PublicCompany");
        }

        /// <summary>
        /// The layout of the card details of one card index; null for a card without one.
        /// </summary>
        public XPathNavigator GetSpecificCardDetails(int a_CardIndex)
        {
            // @Index holds the card index itself, compared numerically, not an XPath position.
            return Node(string.Format("CardDetails/Card[@Index={0}]", a_CardIndex));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A navigator of its own for each query: navigators are not safe to share between threads.
        /// </summary>
        private XPathNavigator Root
        {
            get
            {
                return m_Root.Clone();
            }
        }

        private XPathNavigator Node(string a_XPath)
        {
            return Root.SelectSingleNode(a_XPath);
        }

        private string Value(string a_XPath)
        {
            XPathNavigator node = Node(a_XPath);
            // Returns null when nothing matches; callers read that as "not set".
            return node == null ? null : node.Value;
        }

        private int Int(string a_XPath)
        {
            // A missing node passes null, so int.Parse throws ArgumentNullException. Non-numeric
            // text throws FormatException.
            return int.Parse(Value(a_XPath));
        }

        private int Count(string a_XPath)
        {
            // XPath count() yields a double, converted to int here.
            return Convert.ToInt32(Root.Evaluate("count(" + a_XPath + ")"));
        }

        private static string Attribute(XPathNavigator a_Node, string a_Name)
        {
            string value = a_Node.GetAttribute(a_Name, "");
            // GetAttribute returns "" for a missing attribute, so missing and empty both become
            // null.
            return value.Length == 0 ? null : value;
        }

        private static int IntAttribute(XPathNavigator a_Node, string a_Name)
        {
            // A missing attribute gives "", so int.Parse throws FormatException.
            return int.Parse(a_Node.GetAttribute(a_Name, ""));
        }

        private static GiveOrTakeLuckCard.eWhoToWho WhoToWho(XPathNavigator a_Node, string a_Name)
        {
            // Case-sensitive: the value must be You, All or Bank, or a number.
            return (GiveOrTakeLuckCard.eWhoToWho)Enum.Parse(typeof(GiveOrTakeLuckCard.eWhoToWho), a_Node.GetAttribute(a_Name, ""));
        }

        #endregion
    }
}
