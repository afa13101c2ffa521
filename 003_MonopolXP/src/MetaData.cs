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
        public enum eSounds
        {
            PlayerMoveFinish, GotOfferRequest, ElseOfferRejected, GotMoneyFromPlayer, PlayerGoToJail, BuyProperty,
            ProposalAccepted, ChatMessage, BuyHouse, PlayerEndTurn, GameStart, PlayerEnterGame, GetOutOfJailByKubes, PlayerMove
        }

        public enum eOwnerIdicatorLocation { Top, Bottom, Left, Right }

        public enum eAddOrNew { Add, New }

        private const string FILE_NAME = "MetaData.xml";

        private static MetaData m_Instance;
        private static readonly object m_Lock = new object();
        private XPathNavigator m_Root;

        private MetaData()
        {
            LoadData();
        }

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
                        int[] rents = Array.ConvertAll(node.GetAttribute("Rents", "").Split(','), int.Parse);
                        Color color = ColorTranslator.FromHtml(Value(string.Format("Cities/City[{0}]/@Color", city + 1)));
                        a_Cards.Add(new HostPlace(IntAttribute(node, "Price"), city, index, hostPlaceIndex++,
                            IntAttribute(node, "HouseCost"), rents[0], rents[1], rents[2], rents[3], rents[4], rents[5],
                            color, a_GameModule));
                        break;
                    case "Lucky":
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
                int typeId = a_LuckCardList.CardTypeIdByCardTypeText(type);
                int index = 0;
                foreach (XPathNavigator node in deck.SelectChildren(XPathNodeType.Element))
                {
                    string text = node.GetAttribute("Text", "");
                    string shortText = node.GetAttribute("ShortText", "");
                    LuckCard card;
                    switch (node.LocalName)
                    {
                        case "MoveToTheClosest":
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
                    card.LogItem = Attribute(node, "LogItem");
                    a_LuckCardList.AddCard(card, type);
                    index++;
                }
            }
        }

        #endregion

        #region Rules

        public int MaxPlayers() { return Int("Rules/@MaxPlayers"); }
        public int MaxTurnsInJail() { return Int("Rules/@MaxTurnsInJail"); }
        public int MaxDoubleAllowed() { return Int("Rules/@MaxDoubleAllowed"); }
        public int GetOutOfJailPayment() { return Int("Rules/@OutOfJailPayment"); }
        public int GetMoneyGivenPerRound() { return Int("Rules/@MoneyGivenPerRound"); }
        public int GetStartingMoney() { return Int("Rules/@StartingMoney"); }
        public int GetPlayersCount() { return Count("Players/Player"); }

        /// <summary>
        /// The rent of a transport station; the index is the owner's station count - 1.
        /// </summary>
        public int GetTransportStationRent(int a_Index) { return Int(string.Format("TransportStationRents/Rent[{0}]/@Value", a_Index + 1)); }
        public int GetTransportStationCount() { return Count("TransportStationRents/Rent"); }

        /// <summary>
        /// The dice multiple of a company whose owner holds a_OwnedCount companies.
        /// </summary>
        public int GetCompanyMultiple(int a_OwnedCount) { return Int(string.Format("CompanyMultiples/Multiple[{0}]/@Value", a_OwnedCount)); }

        #endregion

        #region Names

        public string GetTransportStation(int a_Index) { return Value(string.Format("Board/TransportStation[{0}]/@Name", a_Index + 1)); }
        public string GetCompany(int a_Index) { return Value(string.Format("Board/PublicCompany[{0}]/@Name", a_Index + 1)); }
        public string GetCity(int a_Classification) { return Value(string.Format("Cities/City[{0}]/@Name", a_Classification + 1)); }
        public string GetStreet(int a_HostPlaceIndex) { return Value(string.Format("Board/HostPlace[{0}]/@Street", a_HostPlaceIndex + 1)); }

        #endregion

        #region Timers

        public int GetTotalSellTime() { return Int("Timers/@TotalSell"); }
        public int GetEndTurnAfterJailTime() { return Int("Timers/@EndTurnAfterJail"); }
        public int GetEndTurnNothingToDoTime() { return Int("Timers/@EndTurnNothingToDo"); }
        public int GetEndTurnTime() { return Int("Timers/@EndTurn"); }
        public int GetDropDiceJailTime() { return Int("Timers/@DropDiceJail"); }
        public int GetDropDiceTime() { return Int("Timers/@DropDice"); }
        public int GetDropDiceAgainTime() { return Int("Timers/@DropDiceAgain"); }
        public int GetGetOutTheMinusTime() { return Int("Timers/@GetOutTheMinus"); }

        #endregion

        #region GUI

        public string GetSoundPath(eSounds a_Sound)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Value(string.Format("Sounds/Sound[@Name='{0}']/@Path", a_Sound)));
        }

        public string GetCardImage(int a_CardIndex) { return Value(string.Format("Board/*[{0}]/@Image", a_CardIndex + 1)); }
        public string GetCardLogIcon(int a_CardIndex) { return Value(string.Format("Board/*[{0}]/@LogIcon", a_CardIndex + 1)); }
        public string GetLogIcon(string a_Key) { return Value(string.Format("LogIcons/Icon[@Key='{0}']/@Path", a_Key)); }

        public LocationAndSize GetCardLocationAndSize(int a_CardIndex)
        {
            XPathNavigator node = Root.SelectSingleNode(string.Format("Board/*[{0}]", a_CardIndex + 1));
            LocationAndSize location = new LocationAndSize();
            location.Left = IntAttribute(node, "Left");
            location.Top = IntAttribute(node, "Top");
            location.Width = IntAttribute(node, "Width");
            location.Height = IntAttribute(node, "Height");
            location.OwnerIndicatorLocation = (eOwnerIdicatorLocation)Enum.Parse(typeof(eOwnerIdicatorLocation), node.GetAttribute("Owner", ""));
            return location;
        }

        public string GetFocusedLogButton() { return GetImage("LogButtonFocused"); }
        public string GetUnfocusedLogButton() { return GetImage("LogButtonUnfocused"); }
        public string GetSoundPicture() { return GetImage("Sound"); }
        public string GetNoSoundPicture() { return GetImage("NoSound"); }
        public string GetKubeImage(int a_Die) { return Value(string.Format("Kubes/Kube[@Value={0}]/@Image", a_Die)); }
        public string GetLeftKubeImage(int a_Die) { return Value(string.Format("Kubes/Kube[@Value={0}]/@Left", a_Die)); }
        public string GetRightKubeImage(int a_Die) { return Value(string.Format("Kubes/Kube[@Value={0}]/@Right", a_Die)); }
        public string GetImage(string a_Key) { return Value(string.Format("Images/Image[@Key='{0}']/@Path", a_Key)); }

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
            return width == null ? 0 : int.Parse(width);
        }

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

        public XPathNavigator GetFormLayout(string a_FormName) { return Node(string.Format("Layouts/Layout[@Name='{0}']", a_FormName)); }
        public XPathNavigator GetHostPlaceDetailsNode() { return Node("CardDetails/HostPlace"); }
        public XPathNavigator GetTransportStationDetailsNode() { return Node("CardDetails/TransportStation"); }
        public XPathNavigator GetPublicCompanyDetailsNode() { return Node("CardDetails/PublicCompany"); }
        public XPathNavigator GetSpesificCardDetails(int a_CardIndex) { return Node(string.Format("CardDetails/Card[@Index={0}]", a_CardIndex)); }

        #endregion

        #region Helpers

        /// <summary>
        /// A navigator of its own for each query: navigators are not safe to share between threads.
        /// </summary>
        private XPathNavigator Root
        {
            get { return m_Root.Clone(); }
        }

        private XPathNavigator Node(string a_XPath)
        {
            return Root.SelectSingleNode(a_XPath);
        }

        private string Value(string a_XPath)
        {
            XPathNavigator node = Node(a_XPath);
            return node == null ? null : node.Value;
        }

        private int Int(string a_XPath)
        {
            return int.Parse(Value(a_XPath));
        }

        private int Count(string a_XPath)
        {
            return Convert.ToInt32(Root.Evaluate("count(" + a_XPath + ")"));
        }

        private static string Attribute(XPathNavigator a_Node, string a_Name)
        {
            string value = a_Node.GetAttribute(a_Name, "");
            return value.Length == 0 ? null : value;
        }

        private static int IntAttribute(XPathNavigator a_Node, string a_Name)
        {
            return int.Parse(a_Node.GetAttribute(a_Name, ""));
        }

        private static GiveOrTakeLuckCard.eWhoToWho WhoToWho(XPathNavigator a_Node, string a_Name)
        {
            return (GiveOrTakeLuckCard.eWhoToWho)Enum.Parse(typeof(GiveOrTakeLuckCard.eWhoToWho), a_Node.GetAttribute(a_Name, ""));
        }

        #endregion
    }
}
