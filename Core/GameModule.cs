using System;
using System.Collections.Generic;
using General;

namespace MonopolXP
{
    // Represnets a game in the Model View Controler paradigm.
    public class GameModule
    {
        /// <summary>
        /// Owner id meaning that no player owns the card. Owners are sent as single bytes, and 255
        /// still fits in one.
        /// </summary>
        private const int BANK = 255; //Bank ID for all proprties


        private int m_RealMoney;
        /// <summary>
        /// The outof card
        /// </summary>
        protected OutOfJailCard m_OutOfJailCard;
        /// <summary>
        /// The rand number generator
        /// </summary>
        protected Random m_RandNumberGenerator;
        /// <summary>
        /// Set in SetTurn when the current player was released for passing the jail turn limit.
        /// That turn then counts as already rolled.
        /// </summary>
        protected bool m_GotOutOfJailByMaxTurns;
        /// <summary>
        /// The cards
        /// </summary>
        protected List<Card> m_Cards;
        /// <summary>
        /// Host places.
        /// </summary>
        protected List<HostPlace> m_HostPlaces;
        /// <summary>
        /// Public Companies
        /// </summary>
        protected List<PublicCompany> m_PublicCompanies;
        /// <summary>
        /// The out of jail cards.
        /// </summary>
        protected List<OutOfJailCard> m_OutOfJailCards;
        /// <summary>
        /// A list of all the transport stations.
        /// </summary>
        protected List<TransportStation> m_TransportStations;
        /// <summary>
        /// The GoodSpeedCard found on the board. If several exist, the last one in card order is
        /// kept.
        /// </summary>
        protected GoodSpeedCard m_GoodSpeed;
        /// <summary>
        /// The lucky cards
        /// </summary>
        private LuckCardList m_LuckyCards;
        /// <summary>
        /// The money given per round.
        /// </summary>
        protected int m_MoneyGivenPerRound;
        /// <summary>
        /// Sum of the last roll, set in DropDice. It is 2 to 12 for random dice.
        /// </summary>
        private int m_DiceSum;
        /// <summary>
        /// Is teh game am owner
        /// </summary>
        protected bool m_GameOwner;
        /// <summary>
        /// The player id.
        /// </summary>
        protected int m_PlayerID;
        /// <summary>
        /// The current turn
        /// </summary>
        protected int m_CurrentTurn;
        /// <summary>
        /// The cards count
        /// </summary>
        protected int m_CardsCount;
        /// <summary>
        /// Is the game started.
        /// </summary>
        private bool m_GameStarted;
        /// <summary>
        /// Is the game ranked
        /// </summary>
        private bool m_RankedGame;
        /// <summary>
        /// The game started time.
        /// </summary>
        private DateTime m_GameStartedTime;
        /// <summary>
        /// The turn change time.
        /// </summary>
        private DateTime m_TurnChangeTime;
        /// <summary>
        /// The created time.
        /// </summary>
        private DateTime m_CreatedTime;
        /// <summary>
        /// The index of jail in the cards.
        /// </summary>
        private int m_JailCardIndex;
        /// <summary>
        /// Players joined the game.
        /// </summary>
        protected PlayersList m_Players;
        /// <summary>
        /// Players who quit the game.
        /// </summary>
        protected PlayersList m_QuitPlayers;
        /// <summary>
        /// Times played for each player who quitted.
        /// </summary>
        protected List<int> m_TimePlayed;
        /// <summary>
        /// Player has Kubes dropped.
        /// </summary>
        protected bool m_KubesDropped;
        /// <summary>
        /// Reset to false at the start of every turn in SetTurn.
        /// </summary>
        private bool m_UsedJumpToNextTS;
        /// <summary>
        /// Set by DropDice and cleared by jail, parking and the start of a turn.
        /// </summary>
        private bool m_IsDouble;
        /// <summary>
        /// Stores a list of what ladky card type associates with a listkey.
        /// </summary>
        private Dictionary<int, int> m_LuckyCardTypeToLastIndex;
        /// <summary>
        /// Order matters here. The board list is built first, and FindJail and the type lists read
        /// it. LoadData then appends the out-of-jail card last, so it lies past m_CardsCount and is
        /// not a board square.
        /// </summary>
        public GameModule(bool a_IsServer, bool a_RankedGame)
        {
            m_RankedGame = a_RankedGame;
            m_GameStartedTime = DateTime.MinValue;
            m_CreatedTime = DateTime.Now;
            m_GameStarted = false;
            m_RealMoney = 0;
            //Initialize the cards
            m_Cards = new List<Card>();
            m_LuckyCards = new LuckCardList();
            MetaData.Instance.BuildCardList(m_Cards, this, a_IsServer);
            m_LuckyCardTypeToLastIndex = new Dictionary<int, int>();
            //Find out where the jail is
            m_JailCardIndex = FindJail();
            //Create the host places list
            m_HostPlaces = new List<HostPlace>();
            m_PublicCompanies = new List<PublicCompany>();
            m_TransportStations = new List<TransportStation>();
            //Fill the list with host places objects.
            foreach (Card card in m_Cards)
            {
                // Each card goes into at most one list, chosen by the first type that matches.
                if (card is HostPlace)
                    m_HostPlaces.Add((HostPlace)card);
                else if (card is TransportStation)
                    m_TransportStations.Add((TransportStation)card);
                else if (card is PublicCompany)
                    m_PublicCompanies.Add((PublicCompany)card);
                else if (card is GoodSpeedCard)
                    m_GoodSpeed = (GoodSpeedCard)card;
            }
            MetaData.Instance.BuildLuckyCardList(m_LuckyCards, this);
            m_Players = new PlayersList();
            m_QuitPlayers = new PlayersList();
            m_TimePlayed = new List<int>();
            //Initialize the data
            LoadData();
            //Init no player to start.
            CurrentTurn = -1;
            //Is game owner
            m_GameOwner = false;
            //Create number generator
            m_RandNumberGenerator = new Random();
        }
        /// <summary>
        /// Picks uniformly among the joined players. The list must not be empty.
        /// </summary>
        public int SelectRandomPlayer()
        {
            int selected = m_RandNumberGenerator.Next(0, this.Players.Count);
            return this.Players[selected].PlayerID;
        }
        /// <summary>
        /// Is Game Started
        /// </summary>
        public bool IsGameStarted
        {
            get { return m_GameStarted; }
            set { m_GameStarted = value; }
        }
        /// <summary>
        /// Gets the is game full.
        /// </summary>
        /// <returns></returns>
        public bool IsGameFull()
        {
            // The game counts as full only when the count is exactly MaxPlayers.
            return m_Players.Count == MetaData.Instance.MaxPlayers();
        }
        /// <summary>
        /// Starts the game.
        /// </summary>
        /// <param name="a_PlayerTurnID">The player id.</param>
        public virtual void StartGame(int a_PlayerTurnID)
        {
            m_GameStarted = true;
            m_GameStartedTime = DateTime.Now;
            SetTurn(a_PlayerTurnID);
        }
        /// <summary>
        /// Jail turns are counted at the start of each turn spent in jail. Once the count exceeds
        /// MaxTurnsInJail the player is released. For example, with a limit of 3 and a count
        /// starting at 0, release comes on the fourth turn in jail.
        /// </summary>
        public virtual void SetTurn(int a_PlayerTurnID)
        {
            CurrentTurn = a_PlayerTurnID;
            Player player = this.GetCurrentPlayer();
            player.DoublesCount = 0;
            m_GotOutOfJailByMaxTurns = false;
            if (player.IsInJail)
                player.TurnsInJail = player.TurnsInJail + 1;
            if (player.TurnsInJail > MetaData.Instance.MaxTurnsInJail())
            {
                GetOutOfJailByMaxTurns(player);
                m_GotOutOfJailByMaxTurns = true;
            }
            // OnTurnStarted fires only when the turn goes to m_PlayerID, the own player of this
            // instance.
            if (m_CurrentTurn == m_PlayerID && OnTurnStarted != null)
                OnTurnStarted(this, new TurnChangedEventArgs(m_GotOutOfJailByMaxTurns));
            // After a forced release, the dice count as dropped for this turn.
            m_KubesDropped = m_GotOutOfJailByMaxTurns;
            UsedJumpToNextTS = false;
            m_IsDouble = false;
        }
        /// <summary>
        /// Gets the players list.
        /// </summary>
        /// <returns>PlayersList: The list of players.</returns>
        public PlayersList GetPlayersList()
        {
            return m_Players;
        }
        /// <summary>
        /// Determines whether player has nothing to do.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <returns>
        /// <c>true</c> if [is player has nothing to do]; otherwise, <c>false</c>.
        /// </returns>
        public bool PlayerHasNothingToDo(Player a_Player)
        {
            // Returns false when the player stands on a bank-owned property and either owns any
            // property or can afford this one. It also returns false when the player owns a
            // complete host-place classification.
            Card card = m_Cards[a_Player.PlayerLocation];
            if (card is PropertyCard)
            {
                PropertyCard propertyCard = (PropertyCard)card;
                if (propertyCard.OwnerID == BANK)//if property computer ownded
                {
                    List<Card> playerCards = GetPlayerCards(a_Player);
                    playerCards.Remove(GetOutOfJailCard());
                    //player owns cards or has enough money
                    if (playerCards.Count > 0 || propertyCard.Price <= a_Player.Money)
                        return false;
                }
            }
            if (PlayerOwnAnyHostPlaceMonopol(a_Player))
                return false;
            return true;
        }

        //returns true if player has at least one monopol
        /// <summary>
        /// Player owns any host place monopol.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <returns>
        /// true if player has at least one monopol.
        /// </returns>
        private bool PlayerOwnAnyHostPlaceMonopol(Player a_Player)
        {
            List<Card> playerCards = GetPlayerCards(a_Player);
            foreach (Card card in playerCards)
            {
                if (card is HostPlace)
                {
                    HostPlace hostPlace = (HostPlace)card;
                    if (UserOwnAllCity(hostPlace.Classification, a_Player.PlayerID))
                        return true;
                }
            }
            return false;
        }

        public bool PlayerOwnAllTransportStations(int playerId)
        {
            // Compares with the total number of stations, so with no stations on the board this is
            // true for any player.
            return GetTransportStationCount(playerId) == GetTransportStations().Count;
        }

        /// <summary>
        /// User owns all city.
        /// </summary>
        /// <param name="a_Classification">The classification.</param>
        /// <param name="a_PlayerID">The player ID.</param>
        /// <returns></returns>
        public bool UserOwnAllCity(int a_Classification, int a_PlayerID)
        {
            // Returns true when no host place has the classification at all.
            foreach (HostPlace hostPlace in m_HostPlaces)
            {
                if (hostPlace.Classification == a_Classification)
                    if (hostPlace.OwnerID != a_PlayerID)
                        return false;
            }
            return true;
        }
        /// <summary>
        /// Host place classification contains houses.
        /// </summary>
        /// <param name="a_Classification">The classification.</param>
        /// <returns></returns>
        public bool HostPlaceClassificationContainsHouses(int a_Classification)
        {
            foreach (HostPlace hostPlace in m_HostPlaces)
            {
                if (hostPlace.Classification == a_Classification)
                    if (hostPlace.NumberOfHouses > 0)
                        return true;
            }
            return false;
        }
        /// <summary>
        /// If the departure of the property are somewhere would lead to a monopol of opponents
        /// </summary>
        /// <param name="a_SelectedCardsIndex"></param>
        /// <param name="a_PlayerId"></param>
        /// <returns></returns>
        public bool DepartAnyMonopol(List<int> a_SelectedCardsIndex, int a_PlayerId)
        {
            // Every index must point at a PropertyCard, or the cast throws.
            List<PropertyCard> propertyCards = new List<PropertyCard>();
            foreach (int index in a_SelectedCardsIndex)
            {
                propertyCards.Add((PropertyCard)m_Cards[index]);
            }
            return DepartAnyMonopol(propertyCards, a_SelectedCardsIndex, a_PlayerId);
        }
        /// <summary>
        /// If the departure of the property are somewhere would lead to a monopol of opponents
        /// </summary>
        /// <param name="a_PropertyCards"></param>
        /// <param name="a_SelectedCardsIndex"></param>
        /// <param name="a_PlayerId"></param>
        /// <returns></returns>
        public bool DepartAnyMonopol(List<PropertyCard> a_PropertyCards, List<int> a_SelectedCardsIndex, int a_PlayerId)
        {
            // Returns true when a selected host place belongs to a fully owned classification with
            // houses, and another host place of that classification owned by the same owner is not
            // selected. In that case the selection would split a built-up set.
            foreach (PropertyCard propertyCard in a_PropertyCards)
            {
                if (propertyCard is HostPlace)
                {
                    HostPlace card = (HostPlace)propertyCard;
                    if (UserOwnAllCity(card.Classification, a_PlayerId))
                    {
                        if (HostPlaceClassificationContainsHouses(card.Classification))
                        {
                            List<HostPlace> hostPlaces = GetHostPlaces();
                            foreach (HostPlace hostPlace in hostPlaces)
                            {
                                if (hostPlace.OwnerID == card.OwnerID && hostPlace.Classification == card.Classification)
                                    if (!a_SelectedCardsIndex.Contains(hostPlace.CardIndex))
                                        return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the cards.
        /// </summary>
        /// <returns></returns>
        public List<Card> GetCards()
        {
            return m_Cards;
        }
        /// <summary>
        /// Gets the host places.
        /// </summary>
        /// <returns></returns>
        public List<HostPlace> GetHostPlaces()
        {
            return m_HostPlaces;
        }
        /// <summary>
        /// Gets the transport stations.
        /// </summary>
        /// <returns></returns>
        public List<TransportStation> GetTransportStations()
        {
            return m_TransportStations;
        }
        /// <summary>
        /// Gets the public companies.
        /// </summary>
        /// <returns></returns>
        public List<PublicCompany> GetPublicCompanies()
        {
            return m_PublicCompanies;
        }
        /// <summary>
        /// Gets the out of jail card.
        /// </summary>
        /// <returns></returns>
        public OutOfJailCard GetOutOfJailCard()
        {
            return m_OutOfJailCard;
        }

        /// <summary>
        /// Buys the property.
        /// </summary>
        /// <param name="a_UserID">The user ID.</param>
        /// <param name="a_PropertyID">The property ID.</param>
        public virtual void BuyProperty(int a_UserID, int a_PropertyID)
        {
            // Money may go below zero here. Bankruptcy is judged later, in NextTurn and DropDice.
            PropertyCard propertyCard = (PropertyCard)m_Cards[a_PropertyID];
            propertyCard.OwnerID = a_UserID;
            m_Players.GetPlayerByID(a_UserID).Money -= propertyCard.Price;
        }

        /// <summary>
        /// Moves the current player to next transport station.
        /// </summary>
        /// <param name="a_UserID">The user ID.</param>
        /// <returns></returns>
        public virtual bool MoveCurrentPlayerToNextTransportStation(int a_UserID)
        {
            this.UsedJumpToNextTS = true;
            Card nextTS = FindNextCardType(GetCurrentPlayer().PlayerLocation, typeof(TransportStation));
            return MovePlayerToNewLocation(false, nextTS.CardIndex, m_Players.GetPlayerByID(a_UserID));
        }

        /// <summary>
        /// Buys the house.
        /// </summary>
        /// <param name="a_PropertyID">The property ID.</param>
        public virtual bool BuyHouse(int a_PropertyID)
        {
            HostPlace hostPlace = (HostPlace)m_Cards[a_PropertyID];
            // A count of 5 means a hotel, so nothing more can be built.
            if (hostPlace.NumberOfHouses == 5)
                return false;
            // The cost is read before the count rises, so it is the price of the house being
            // built.
            m_Players.GetPlayerByID(hostPlace.OwnerID).Money -= hostPlace.GetNextHouseCost();
            hostPlace.NumberOfHouses++;
            return true;
        }
        /// <summary>
        /// Sells the house.
        /// </summary>
        /// <param name="a_PropertyID">The property ID.</param>
        public virtual bool SellHouse(int a_PropertyID)
        {
            HostPlace hostPlace = (HostPlace)m_Cards[a_PropertyID];
            //if there are no house, do nothing
            if (hostPlace.NumberOfHouses == 0)
                return false;
            // The count drops first, so GetNextHouseCost gives the price of the house just sold.
            // Half of it is refunded; with a cost of 100, the owner gets 50.
            hostPlace.NumberOfHouses--;
            m_Players.GetPlayerByID(hostPlace.OwnerID).Money += (hostPlace.GetNextHouseCost() / 2);
            return true;
        }


        /// <summary>
        /// Totals the sell.
        /// </summary>
        /// <param name="a_Properties">The properties.</param>
        /// <param name="a_SellingList">The selling list.</param>
        public void TotalSell(List<int> a_Properties, List<int> a_SellingList)
        {
            // a_Properties and a_SellingList are parallel lists. Each count sells houses first,
            // and anything left over sells the card itself. For example, a count of 3 on a card
            // with 2 houses sells both houses and then the card.
            for (int i = 0; i < a_Properties.Count; i++)
            {
                Int32 cardIndex = a_Properties[i];
                Int32 count = a_SellingList[i];
                if (m_Cards[cardIndex] is HostPlace)
                {
                    HostPlace hostPlace = (HostPlace)m_Cards[cardIndex];
                    while (hostPlace.NumberOfHouses > 0 && count > 0)
                    {
                        SellHouse(cardIndex);
                        count--;
                    }
                }
                if (count > 0)
                    SellProperty(cardIndex);
            }
        }
        /// <summary>
        /// Sells the property.
        /// </summary>
        /// <param name="a_PropertyID">The property ID.</param>
        public virtual bool SellProperty(int a_PropertyID)
        {
            PropertyCard propertyCard = (PropertyCard)m_Cards[a_PropertyID];
            //Check if this card is not belong to Bank
            if (propertyCard.OwnerID != BANK)
            {
                // Half the price is refunded, rounded down by integer division: a price of 150
                // gives 75.
                m_Players.GetPlayerByID(propertyCard.OwnerID).Money += (propertyCard.Price / 2);
                propertyCard.OwnerID = BANK;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Gets the out of jail by kubes.
        /// </summary>
        /// <param name="a_Kubes">The kubes.</param>
        public virtual bool GetOutOfJailByKubes(List<int> a_Kubes)
        {
            // The player stays in jail unless one of the three rolls in a_Kubes is a double.
            GetCurrentPlayer().IsInJail = !AreKubesOk(a_Kubes);
            m_KubesDropped = true;
            // Returns true when the player is still in jail.
            return GetCurrentPlayer().IsInJail;
        }

        /// <summary>
        /// Gets the out of jail by payment.
        /// </summary>
        public virtual void GetOutOfJailByPayment()
        {
            Player player = GetCurrentPlayer();
            player.IsInJail = false;
            player.Money -= MetaData.Instance.GetOutOfJailPayment();
            m_KubesDropped = true;
        }
        /// <summary>
        /// Gets the out of jail by card.
        /// </summary>
        public virtual void GetOutOfJailByCard()
        {
            Player player = GetCurrentPlayer();
            // The card goes back to the bank, so the out-of-jail lucky card can be drawn again.
            m_OutOfJailCard.OwnerID = BANK;
            player.IsInJail = false;
            m_KubesDropped = true;
        }
        public virtual void GetOutOfJailByMaxTurns(Player a_Player)
        {
            a_Player.IsInJail = false;
        }
        /// <summary>
        /// Clears the game.
        /// </summary>
        public void ClearGame()
        {
            ResetCards();
            m_Players.Clear();
            m_QuitPlayers.Clear();
            m_TimePlayed.Clear();
            m_GameStarted = false;
        }

        /// <summary>
        /// Proposals the accept.
        /// </summary>
        /// <param name="a_FromUserID">From user ID.</param>
        /// <param name="a_ToUserID">To user ID.</param>
        /// <param name="a_SendProperties">The send properties.</param>
        /// <param name="a_GetProperties">The get properties.</param>
        /// <param name="a_Money">The money.</param>
        public virtual void ProposalAccept(int a_FromUserID, int a_ToUserID, List<int> a_SendProperties, List<int> a_GetProperties, int a_Money)
        {
            // Only cards the giver still owns change hands. Money moves regardless, and a negative
            // a_Money flows the other way.
            MoveCardsFromUserToUser(a_FromUserID, a_ToUserID, a_SendProperties);
            MoveCardsFromUserToUser(a_ToUserID, a_FromUserID, a_GetProperties);
            Player fromPlayer = m_Players.GetPlayerByID(a_FromUserID);
            Player toPlayer = m_Players.GetPlayerByID(a_ToUserID);
            fromPlayer.Money -= a_Money;
            toPlayer.Money += a_Money;
        }


        /// <summary>
        /// Gets the companies count.
        /// </summary>
        /// <param name="a_PlayerID">The player ID.</param>
        /// <returns></returns>
        public int GetCompaniesCount(int a_PlayerID)
        {
            int res = 0;
            foreach (PublicCompany publicCompany in m_PublicCompanies)
            {
                if (publicCompany.OwnerID == a_PlayerID)
                    res++;
            }
            return res;
        }
        /// <summary>
        /// Gets the transport station count.
        /// </summary>
        /// <param name="a_PlayerID">The player ID.</param>
        /// <returns></returns>
        public int GetTransportStationCount(int a_PlayerID)
        {
            int res = 0;
            foreach (TransportStation transportStation in m_TransportStations)
            {
                if (transportStation.OwnerID == a_PlayerID)
                    res++;
            }
            return res;
        }
        /// <summary>
        /// Gets the income tax.
        /// </summary>
        /// <param name="a_Percent">The percent.</param>
        /// <returns></returns>
        public int GetIncomeTax(int a_Percent)
        {
            // Integer percent of the current money, rounded toward zero: 1500 at 10 percent gives
            // 150.
            return this.GetCurrentPlayer().Money * a_Percent / 100;
        }

        /// <summary>
        /// Gets the current player's money.
        /// </summary>
        /// <returns>int</returns>
        public int GetCurrentPlayerMoney()
        {
            return GetCurrentPlayer().Money;
        }
        /// <summary>
        /// Gets the current player.
        /// </summary>
        /// <returns></returns>
        public Player GetCurrentPlayer()
        {
            return m_Players.GetPlayerByID(m_CurrentTurn);
        }

        /// <summary>
        /// Gets the current player houses and hotels.
        /// </summary>
        /// <param name="a_Houses">The houses.</param>
        /// <param name="a_Hotels">The hotels.</param>
        public void GetCurrentPlayerHousesAndHotels(ref int a_Houses, ref int a_Hotels)
        {
            a_Houses = 0;
            a_Hotels = 0;
            foreach (HostPlace hostPlace in m_HostPlaces)
            {
                if (hostPlace.OwnerID == this.CurrentTurn)
                {
                    // A count of 5 is a hotel standing in for four houses, so it adds 4 houses and
                    // 1 hotel.
                    if (hostPlace.NumberOfHouses == 5)
                    {
                        a_Houses += 4;
                        a_Hotels += 1;
                    }
                    else
                    {
                        a_Houses += hostPlace.NumberOfHouses;
                    }
                }
            }
        }


        /// <summary>
        /// Determines whether [player has houses on classification] [the specified a_ classification].
        /// </summary>
        /// <param name="a_Classification">The a_ classification.</param>
        /// <param name="a_PlayerID">The a_ player.</param>
        /// <returns></returns>
        public bool PlayerHasHousesOnClassification(int a_Classification, int a_PlayerID)
        {
            foreach (HostPlace hostPlace in m_HostPlaces)
            {
                if (hostPlace.OwnerID == a_PlayerID)
                {
                    if (hostPlace.NumberOfHouses > 0 && hostPlace.OwnerID == a_PlayerID && hostPlace.Classification == a_Classification)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the player cards.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <returns></returns>
        public List<Card> GetPlayerCards(Player a_Player)
        {
            List<Card> playerCards = new List<Card>();
            // Only board squares below m_CardsCount are scanned, so the out-of-jail card appended
            // after them is never included.
            for (int i = 0; i < m_CardsCount; i++)
            {
                Card card = m_Cards[i];
                if (card is PropertyCard)
                    if (((PropertyCard)card).OwnerID == a_Player.PlayerID)
                        playerCards.Add(card);
            }
            return playerCards;
        }

        /// <summary>
        /// Get the dice Sum
        /// </summary>
        /// <returns>int - the dice sum.</returns>
        public int GetDiceSum()
        {
            return m_DiceSum;
        }

        /// <summary>
        /// Adds the player.
        /// </summary>
        /// <param name="a_PlayerID">The player ID.</param>
        /// <param name="a_PlayerPK">The player pk.</param>
        /// <param name="a_PlayerName">Name of the player.</param>
        /// <param name="a_RealMoney"></param>
        /// <param name="a_PlayerPoints"></param>
        /// <param name="a_PlayerRanking"></param>
        /// <param name="a_PlayerSecondaryPoints"></param>
        /// <param name="a_PlayerSecondaryRanking"></param>
        /// <returns></returns>
        public Player AddPlayer(int a_PlayerID, int a_PlayerPK, string a_PlayerName, int a_RealMoney, int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
        {
            // Uses picture id 0.
            return AddPlayer(a_PlayerID, a_PlayerPK, a_PlayerName, 0, a_RealMoney, a_PlayerPoints, a_PlayerRanking, a_PlayerSecondaryPoints, a_PlayerSecondaryRanking);
        }

        /// <summary>
        /// Add new player.
        /// </summary>
        /// <param name="a_PlayerID">The player ID.</param>
        /// <param name="a_PlayerPK">The player pk.</param>
        /// <param name="a_PlayerName">Name of the player.</param>
        /// <param name="a_PlayerPictureID"></param>
        /// <param name="a_RealMoney"></param>
        /// <param name="a_PlayerPoints"></param>
        /// <param name="a_PlayerRanking"></param>
        /// <param name="a_PlayerSecondaryPoints"></param>
        /// <param name="a_PlayerSecondaryRanking"></param>
        public virtual Player AddPlayer(int a_PlayerID, int a_PlayerPK, string a_PlayerName, int a_PlayerPictureID, int a_RealMoney, int a_PlayerPoints, int a_PlayerRanking, int a_PlayerSecondaryPoints, int a_PlayerSecondaryRanking)
        {
            // The new player is marked as the own player when its id equals m_PlayerID.
            Player player = new Player(a_PlayerID, a_PlayerPK, a_PlayerName, m_PlayerID == a_PlayerID, a_PlayerPictureID, a_RealMoney, a_PlayerPoints, a_PlayerRanking, a_PlayerSecondaryPoints, a_PlayerSecondaryRanking);
            AddPlayer(player, true);
            return player;
        }

        public bool RemovePlayer(int a_PlayerID)
        {
            Player player = m_Players.GetPlayerByID(a_PlayerID);
            if (null != player)
                RemovePlayer(player);
            return null != player;
        }


        /// <summary>
        /// Must be set before players are added or read. AddPlayer and ReadPlayerList compare
        /// against this id.
        /// </summary>
        public void SetPlayerID(int a_PlayerID)
        {
            m_PlayerID = a_PlayerID;
        }


        /// <summary>
        /// Writes the cards list.
        /// </summary>
        /// <param name="a_ByteStream">The byte stream.</param>
        public void WriteCardsList(ByteStream a_ByteStream)
        {
            // The byte layout must match ReadCardsList. A host place writes its owner then its
            // house count, any other property card writes only its owner, and all other cards
            // write nothing.
            foreach (Card card in m_Cards)
            {
                if (card is HostPlace)
                {
                    a_ByteStream.WriteByte((byte)((HostPlace)card).OwnerID);
                    a_ByteStream.WriteByte((byte)((HostPlace)card).NumberOfHouses);
                }
                else if (card is PropertyCard)
                {
                    a_ByteStream.WriteByte((byte)((PropertyCard)card).OwnerID);
                }
            }
        }

        /// <summary>
        /// Reads the cards list.
        /// </summary>
        /// <param name="a_ByteStream">The byte stream.</param>
        public void ReadCardsList(ByteStream a_ByteStream)
        {
            foreach (Card card in m_Cards)
            {
                if (card is HostPlace)
                {
                    ((HostPlace)card).OwnerID = a_ByteStream.ReadByte();
                    ((HostPlace)card).NumberOfHouses = a_ByteStream.ReadByte();
                }
                else if (card is PropertyCard)
                {
                    ((PropertyCard)card).OwnerID = a_ByteStream.ReadByte();
                }
            }
        }
        /// <summary>
        /// Writes the user list.
        /// </summary>
        /// <param name="a_ByteStream">The byte stream.</param>
        public void WritePlayerList(ByteStream a_ByteStream)
        {
            // The count is a single byte, so at most 255 players fit in the list.
            a_ByteStream.WriteByte((byte)m_Players.Count);
            Player[] players = m_Players.CopyPlayers();
            foreach (Player player in players)
            {
                player.ToBuffer(a_ByteStream);
            }
        }
        /// <summary>
        /// Reads the user list.
        /// </summary>
        /// <param name="a_ByteStream">The byte stream.</param>
        public void ReadPlayerList(ByteStream a_ByteStream)
        {
            //Get the count of users
            int count = a_ByteStream.ReadByte();
            for (int i = 0; i < count; i++)
            {
                // Each player is built with m_PlayerID, so it can tell whether it is the own
                // player.
                Player player = new Player(a_ByteStream, m_PlayerID);
                AddPlayer(player, false);
            }
            if (count == 1)//that is only the server, no game was started
                if (m_Players.GetOwnPlayer() != null)
                    m_GameOwner = true;
        }

        /// <summary>
        /// A player below zero who could still cover the debt by selling keeps the turn. In that
        /// case a_NextTurn is -1 and false is returned.
        /// </summary>
        public bool NextTurn(out int a_NextTurn)
        {
            Player player = GetCurrentPlayer();
            if (player.Money < 0)
            {
                if (PlayerStillInTheGame(m_CurrentTurn))
                {
                    a_NextTurn = -1;
                    return false;
                }
            }
            a_NextTurn = NextTurn();
            return true;
        }

        //Called by the server.
        /// <summary>
        /// Turns to the next player
        /// </summary>
        /// <returns>int - the id of the next player.</returns>
        public int NextTurn()
        {
            Player oldPlayer = GetCurrentPlayer();
            // The next player is chosen before a bankrupt player is removed, so the order follows
            // the list as it stands now.
            Player player = m_Players.GetNextPlayer(m_CurrentTurn);

            // A player whose money plus property value is still negative is removed and reported
            // through OnPlayerLost.
            if (oldPlayer != null && oldPlayer.Money < 0)
            {
                if (!PlayerStillInTheGame(m_CurrentTurn))
                {
                    PlayerLost(oldPlayer);
                    if (OnPlayerLost != null)
                        OnPlayerLost(this, new PlayerIdEventArgs(m_CurrentTurn));
                }
            }
            // A parking player loses one turn. The flag is cleared as the turn passes over them,
            // so they miss only that one turn.
            while (player.IsParking)
            {
                player.IsParking = false;
                player = m_Players.GetNextPlayer(player.PlayerID);
            }
            SetTurn(player.PlayerID);

            return m_CurrentTurn;
        }


        //called by the server
        /// <summary>
        /// Drops the dice
        /// </summary>
        /// <returns>bool - is double.</returns>
        public virtual bool DropDice(bool a_GivenDice, ref int a_FirstDice, ref int a_SecondDice)
        {
            // The steps run in this order: bankruptcy check, roll, doubles count, then jail or
            // move. A bankrupt player who could still sell gets false. One who cannot is treated
            // as out: the dice are -1 and the player does not move.
            Player player = this.GetCurrentPlayer();
            bool playerOutOfGame = false;
            if (player.Money < 0)
            {
                //if the player is bankrupt and he is in the game, then the user cannot drop dices
                if (PlayerStillInTheGame(m_CurrentTurn))
                {
                    return false;
                }

                playerOutOfGame = true;
            }

            if (playerOutOfGame)
            {
                IsDouble = false;
                a_FirstDice = -1;
                a_SecondDice = -1;
            }
            else
            {
                if (!a_GivenDice)
                {
                    // The upper bound is exclusive, so each die gives 1 to 6.
                    a_FirstDice = m_RandNumberGenerator.Next(1, 7);
                    a_SecondDice = m_RandNumberGenerator.Next(1, 7);
                }
                m_DiceSum = a_FirstDice + a_SecondDice;
                IsDouble = a_FirstDice == a_SecondDice;
                bool showDiceLog = true;
                if (IsDouble)//if doubles count reaches the maximum goto jail
                {
                    player.DoublesCount++;
                    // Reaching MaxDoubleAllowed doubles in a row sends the player to jail instead
                    // of moving, and this double no longer counts.
                    if (player.DoublesCount >= MetaData.Instance.MaxDoubleAllowed())
                    {
                        player.IsInJail = true;
                        showDiceLog = false;
                        IsDouble = false;
                        if (CurrentPlayerGotIntoJailByMaxDiceDrops != null)
                            CurrentPlayerGotIntoJailByMaxDiceDrops(this, EventArgs.Empty);
                    }
                }
                else
                {
                    player.DoublesCount = 0;
                }
                // A player already in jail does not move. HandleGotoJailCard puts them back on the
                // jail square.
                if (player.IsInJail)
                {
                    HandleGotoJailCard(player, showDiceLog);
                    if (PostActionEvent != null)
                        PostActionEvent(this, EventArgs.Empty);
                }
                else //if the player is not in jail then make the move!
                    MovePlayerByCount(player, a_FirstDice + a_SecondDice);
            }
            m_KubesDropped = true;
            return true;
        }

        /// <summary>
        /// Opens the lucky card.
        /// </summary>
        /// <param name="a_PlayerID">The user ID.</param>
        /// <param name="a_LuckyCardType">Type of the lucky card.</param>
        /// <param name="a_GivenLuckyCardIndex">If set to <c>true</c> [given lucky card index].</param>
        /// <param name="a_LuckyCardIndex">Index of the lucky card.</param>
        public virtual void OpenLuckyCard(int a_PlayerID, int a_LuckyCardType, bool a_GivenLuckyCardIndex, ref int a_LuckyCardIndex)
        {
            // When no index is given, cards are drawn until a usable one comes up. A draw is
            // rejected if it is the out-of-jail card while that card is held, a per-house payment
            // that would cost nothing, or the same index as the last draw of this type.
            LuckCard luckCard = null;
            if (!a_GivenLuckyCardIndex)
            {
                while (luckCard == null || (luckCard is GetOutOfJailLuckCard && this.HasGetOutOfJailCardGiven()))
                {
                    a_LuckyCardIndex = m_RandNumberGenerator.Next(0, m_LuckyCards.GetCardsCountForType(a_LuckyCardType));
                    luckCard = m_LuckyCards.GetCard(a_LuckyCardType, a_LuckyCardIndex);
                    if (luckCard is PerHouseAndHotelPaymentLuckCard)
                    {
                        if (((PerHouseAndHotelPaymentLuckCard)luckCard).CalculatePayment() == 0)//nothing to pay
                            luckCard = null;//the same as this card doesnt exists
                    }
                    //an exceptional case where a card can occure as dobules
                    if (!m_LuckyCardTypeToLastIndex.ContainsKey(a_LuckyCardType))
                        m_LuckyCardTypeToLastIndex.Add(a_LuckyCardType, -1);
                    // The stored index starts at -1, so the first draw of each type is never
                    // rejected as a repeat.
                    if (m_LuckyCardTypeToLastIndex[a_LuckyCardType] == a_LuckyCardIndex)//the last oppened card of the same type
                        luckCard = null;//the same as this card doesnt exists
                    else
                        m_LuckyCardTypeToLastIndex[a_LuckyCardType] = a_LuckyCardIndex;
                }
            }
            else
            {
                // A given index is used as it is, without the checks above.
                luckCard = m_LuckyCards.GetCard(a_LuckyCardType, a_LuckyCardIndex);
            }
            if (PreOpenLuckCard != null)
                PreOpenLuckCard(this, new LuckCardEventArgs(luckCard));
            if (luckCard is GiveOrTakeLuckCard)
            {
                HandleGiveOrTakeLuckCard((GiveOrTakeLuckCard)luckCard);
            }
            else if (luckCard is ChangeLocationLuckCard)
            {
                Player player = GetCurrentPlayer();
                HandleChangeLocationLuckCard((ChangeLocationLuckCard)luckCard);
                // After the move, the action of the new square runs straight away.
                DoAction(player);
            }
            else if (luckCard is GetOutOfJailLuckCard)
            {
                HandleGetOutOfJailLuckCard();
            }
            else if (luckCard is GoToJailLuckCard)
            {
                HandleGoToJailLuckCard();
            }
            else if (luckCard is ParkLuckCard)
            {
                HandleParkLuckCard();
            }
            if (PostOpenLuckCard != null)
                PostOpenLuckCard(this, new LuckCardEventArgs(luckCard));
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        private void LoadData()
        {
            // m_CardsCount is taken before the out-of-jail card is appended, so the board size
            // excludes that card.
            m_CardsCount = m_Cards.Count;
            m_OutOfJailCard = new OutOfJailCard(m_Cards.Count);
            m_Cards.Add(m_OutOfJailCard);
            m_MoneyGivenPerRound = MetaData.Instance.GetMoneyGivenPerRound();
        }

        /// <summary>
        /// Check if we are the owner of the out of card
        /// </summary>
        /// <param name="a_Player"></param>
        /// <returns></returns>
        public bool PlayerHasOutOfJailCard(Player a_Player)
        {
            return a_Player.PlayerID == m_OutOfJailCard.OwnerID;
        }


        /// <summary>
        /// Moves the cards from user to user.
        /// </summary>
        /// <param name="a_FromUserID">From user ID.</param>
        /// <param name="a_ToUserID">To user ID.</param>
        /// <param name="a_CardsIndexesList">The cards indexes.</param>
        private void MoveCardsFromUserToUser(int a_FromUserID, int a_ToUserID, List<int> a_CardsIndexesList)
        {
            foreach (int cardIndex in a_CardsIndexesList)
            {
                PropertyCard card = (PropertyCard)m_Cards[cardIndex];
                // Cards that the giver no longer owns are skipped without notice.
                if (card.OwnerID == a_FromUserID)
                    card.OwnerID = a_ToUserID;
            }
        }
        /// <summary>
        /// Resets the cards.
        /// </summary>
        private void ResetCards()
        {
            foreach (Card card in m_Cards)
            {
                if (card is PropertyCard)
                    ((PropertyCard)card).OwnerID = BANK;
                if (card is HostPlace)
                    ((HostPlace)card).NumberOfHouses = 0;
            }
        }
        /// <summary>
        /// Ares the kubes ok.
        /// </summary>
        /// <param name="a_Kubes">The kubes.</param>
        /// <returns></returns>
        private bool AreKubesOk(List<int> a_Kubes)
        {
            // a_Kubes holds three rolls as pairs: entries 0 and 1, 2 and 3, 4 and 5. Any equal
            // pair succeeds; {2,5,3,3,1,6} succeeds on the second pair. At least six entries are
            // needed.
            for (int i = 0; i < 3; i++)
            {
                if (a_Kubes[i * 2] == a_Kubes[i * 2 + 1])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Finds the jail.
        /// </summary>
        /// <returns></returns>
        private int FindJail()
        {
            foreach (Card card in m_Cards)
            {
                if (card is JailCard)
                    return card.CardIndex;
            }
            // Returns 0 when the board has no JailCard.
            return 0;
        }
        /// <summary>
        /// Gets the game total value.
        /// </summary>
        /// <returns></returns>
        protected int GetGameTotalValue()
        {
            // Total of all players' money plus the TotalValue of every card that a player owns.
            int sum = 0;
            Player[] players = m_Players.CopyPlayers();
            foreach (Player player in players)
            {
                sum += player.Money;
            }

            foreach (Card card in m_Cards)
            {
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID != BANK)
                        sum += propertyCard.TotalValue;
                }
            }

            return sum;
        }
        /// <summary>
        /// Gets the new player picture ID.
        /// </summary>
        /// <returns></returns>
        private int GetNewPlayerPictureID()
        {
            // Returns the first picture index no player uses, or 0 when all are taken.
            for (int i = 0; i < MetaData.Instance.GetPlayerPicturesCount(); i++)
            {
                Player player = m_Players.GetPlayerByPictureID(i);
                if (player == null)
                    return i;
            }
            return 0;
        }

        public event EventHandler<LuckCardEventArgs> PreOpenLuckCard;
        public event EventHandler<LuckCardEventArgs> PostOpenLuckCard;
        public event EventHandler<PlayerIdEventArgs> OnPlayerLost;
        public event EventHandler<TurnChangedEventArgs> OnTurnStarted;
        public event EventHandler CurrentPlayerGotIntoJailByMaxDiceDrops;
        public EventHandler PostActionEvent;


        private bool HasGetOutOfJailCardGiven()
        {
            return m_OutOfJailCard.OwnerID != BANK;
        }
        /// <summary>
        /// Handles the get out of jail lucky card.
        /// </summary>
        protected virtual void HandleGetOutOfJailLuckCard()
        {
            // The current player now holds the card. Later draws skip the out-of-jail lucky card
            // until it goes back to the bank.
            m_OutOfJailCard.OwnerID = m_CurrentTurn;
        }

        protected virtual void HandleGoToJailLuckCard()
        {
            Player player = GetCurrentPlayer();
            HandleGotoJailCard(player, false);
        }

        protected virtual void HandleParkLuckCard()
        {
            Player player = GetCurrentPlayer();
            player.IsParking = true;
            // Parking cancels any double, and NextTurn skips this player once.
            m_IsDouble = false;
        }
        /// <summary>
        /// Handles the teleport lucky card.
        /// </summary>
        protected virtual bool HandleChangeLocationLuckCard(ChangeLocationLuckCard a_LuckCard)
        {
            Player player = GetCurrentPlayer();
            int newLocation;
            bool ignoreGoodSpeed;
            a_LuckCard.GetNewLocation(out newLocation, out ignoreGoodSpeed);
            return MovePlayerToNewLocation(ignoreGoodSpeed, newLocation, player);
        }

        /// <summary>
        /// <returns>true when the player passed good speed</returns>
        /// </summary>
        private static bool MovePlayerToNewLocation(bool a_IgnoreGoodSpeed, int a_NewLocation, Player a_Player)
        {
            bool goodSpeed = false;
            // Passing start pays only on a backward jump, meaning the board wrapped. A target of 0
            // or a_IgnoreGoodSpeed pays nothing. Moving from 35 to 5 pays; moving from 5 to 35
            // does not.
            if (a_NewLocation < a_Player.PlayerLocation && a_NewLocation != 0 && !a_IgnoreGoodSpeed)
            {
                a_Player.Money += MetaData.Instance.GetMoneyGivenPerRound();
                goodSpeed = true;
            }
            a_Player.PlayerLocation = a_NewLocation;
            return goodSpeed;
        }

        /// <summary>
        /// Searches forward from the square after a_From, wrapping around to the start. Only the
        /// exact runtime type matches, so subclasses of a_Type are not found.
        /// </summary>
        public Card FindNextCardType(int a_From, Type a_Type)
        {
            int i = a_From + 1;
            while (i != a_From)
            {
                if (i >= m_Cards.Count)
                    i = 0;
                if (m_Cards[i].GetType() == a_Type)
                    return m_Cards[i];
                i++;
            }
            return null;
        }

        /// <summary>
        /// Handles the give or take lucky card.
        /// </summary>
        protected virtual void HandleGiveOrTakeLuckCard(GiveOrTakeLuckCard a_GiveOrTakeLuckCard)
        {
            int payment = a_GiveOrTakeLuckCard.CalculatePayment();
            Player player = GetCurrentPlayer();
            // Money moves only from or to players who are not in jail. The current player is in
            // the list too, so their own share cancels out. With 4 free players and 50 each, the
            // current player gains 150.
            if (a_GiveOrTakeLuckCard.FromWho == GiveOrTakeLuckCard.eWhoToWho.All && a_GiveOrTakeLuckCard.ToWho == GiveOrTakeLuckCard.eWhoToWho.You)
            {//each player takes money from the current player
                foreach (Player tempPlayer in m_Players.CopyPlayers())
                {
                    if (!tempPlayer.IsInJail)
                    {
                        tempPlayer.Money -= payment;
                        player.Money += payment;
                    }
                }
            }
            else if (a_GiveOrTakeLuckCard.FromWho == GiveOrTakeLuckCard.eWhoToWho.All && a_GiveOrTakeLuckCard.ToWho == GiveOrTakeLuckCard.eWhoToWho.Bank)
            {//each player takes money from bank
                foreach (Player tempPlayer in m_Players.CopyPlayers())
                {
                    if (!tempPlayer.IsInJail)
                        tempPlayer.Money -= payment;
                }
            }
            else if (a_GiveOrTakeLuckCard.FromWho == GiveOrTakeLuckCard.eWhoToWho.Bank && a_GiveOrTakeLuckCard.ToWho == GiveOrTakeLuckCard.eWhoToWho.You)
            {//player takes money from a bank
                player.Money += payment;
            }
            else
                throw new Exception("Exception while handling GiveOrTakeLuckCard");
        }

        /// <summary>
        /// Moves the current player on the grid X positions.
        /// </summary>
        /// <param name="a_Player"></param>
        /// <param name="a_MoveCount">The move count.</param>
        public virtual void MovePlayerByCount(Player a_Player, int a_MoveCount)
        {
            //Move the player Dice of sum units.
            a_Player.PlayerLocation += a_MoveCount;
            //Check if the player pass the last cirecle.
            while (a_Player.PlayerLocation >= m_CardsCount)
            {
                // For example, with 40 squares, moving 5 from 38 lands on 3 and pays; moving 2
                // lands on 0 and pays nothing.
                a_Player.PlayerLocation -= m_CardsCount; //remove the last circle full cards count
                                                         //The player passed 0 while he is not stands in 0 already
                if (a_Player.PlayerLocation != 0)
                {
                    a_Player.Money += m_MoneyGivenPerRound; //Raise to the player the money asset.
                }
            }

            DoAction(a_Player);
        }


        /// <summary>
        /// Player still in the game.
        /// </summary>
        /// <param name="a_PlayerId">The player id.</param>
        /// <returns></returns>
        public bool PlayerStillInTheGame(int a_PlayerId)
        {
            // Money plus the TotalValue of owned cards must not be negative. Money of -300 with a
            // card worth 250 gives -50, so the player is out.
            Player player = m_Players.GetPlayerByID(a_PlayerId);
            int sum = player.Money;
            foreach (Card card in m_Cards)
            {
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (propertyCard.OwnerID == a_PlayerId)
                    {
                        sum += propertyCard.TotalValue;
                    }
                }
            }
            return sum >= 0;
        }

        /// <summary>
        /// Builds a selling plan that brings money back to zero or above, as card to count in the
        /// TotalSell format. It takes, in order: unbuilt host places outside a complete set,
        /// companies, stations, complete sets without houses, houses street by street, then what is
        /// left.
        /// </summary>
        public Dictionary<Card, Int32> GetSystemRecommended(Player a_Player)
        {
            Dictionary<Card, Int32> selling = new Dictionary<Card, Int32>();
            int money = a_Player.Money;
            int i = 0;
            //take any host place of this player without houses that is not part of a monopol
            while (money < 0 && i < m_HostPlaces.Count)
            {
                if (m_HostPlaces[i].OwnerID == a_Player.PlayerID && m_HostPlaces[i].NumberOfHouses == 0 && !this.UserOwnAllCity(m_HostPlaces[i].Classification, a_Player.PlayerID))
                {
                    // A card is valued at half its price, the same amount SellProperty refunds.
                    money += m_HostPlaces[i].Price / 2;
                    selling.Add(m_HostPlaces[i], 1);
                }
                i++;
            }
            i = 0;
            while (money < 0 && i < m_PublicCompanies.Count)
            {
                if (m_PublicCompanies[i].OwnerID == a_Player.PlayerID)
                {
                    money += m_PublicCompanies[i].Price / 2;
                    selling.Add(m_PublicCompanies[i], 1);
                }
                i++;
            }
            i = 0;
            while (money < 0 && i < m_TransportStations.Count)
            {
                if (m_TransportStations[i].OwnerID == a_Player.PlayerID)
                {
                    money += m_TransportStations[i].Price / 2;
                    selling.Add(m_TransportStations[i], 1);
                }
                i++;
            }
            //take all properties that is only one in I already did not take its house/hotel
            bool selectedFromHostPlace = true;
            while (selectedFromHostPlace)
            {
                i = 0;
                while (money < 0 && i < m_HostPlaces.Count)
                {
                    HostPlace hp = m_HostPlaces[i];
                    if (selling.ContainsKey(hp) && selling[hp] < hp.PropertiesCount)
                    {
                        money += hp.Price / 2;
                        selling[hp]++;
                    }
                    else if (hp.OwnerID == a_Player.PlayerID && hp.NumberOfHouses == 0 && UserOwnAllCity(hp.Classification, a_Player.PlayerID) && !this.HostPlaceClassificationContainsHouses(hp.Classification))
                    {
                        money += hp.Price / 2;
                        selling.Add(hp, 1);
                    }
                    i++;
                }
                selectedFromHostPlace = false;
                //sell a host place by a certain class (sell a party in the street)
                i = 0;
                int lastClass = -1;
                while (money < 0 && i < m_HostPlaces.Count)//after monopols are destructed of any kind
                {
                    //if I never touched this property
                    if (m_HostPlaces[i].OwnerID == a_Player.PlayerID && UserOwnAllCity(m_HostPlaces[i].Classification, a_Player.PlayerID) && m_HostPlaces[i].NumberOfHouses > 0 && !selling.ContainsKey(m_HostPlaces[i]))
                    {
                        // Houses are taken from only one classification per pass. The outer loop
                        // repeats while any house was taken.
                        if (lastClass != -1 && lastClass != m_HostPlaces[i].Classification)//a different host place class (different street)
                            break;
                        int housesLeft = m_HostPlaces[i].NumberOfHouses;
                        selling.Add(m_HostPlaces[i], 0);
                        while (money < 0 && housesLeft > 0)
                        {
                            // A count of 5 is a hotel, so the first removal is valued at half
                            // HotelCost.
                            if (housesLeft == 5)
                                money += m_HostPlaces[i].HotelCost / 2;
                            else
                                money += m_HostPlaces[i].HouseCost / 2;
                            selectedFromHostPlace = true;
                            selling[m_HostPlaces[i]]++;
                            housesLeft--;
                        }
                        lastClass = m_HostPlaces[i].Classification;
                    }
                    i++;
                }
            }
            i = 0;
            while (money < 0 && i < m_HostPlaces.Count)
            {
                HostPlace hp = m_HostPlaces[i];
                //if I sell the houses these must be in my account
                if (hp.OwnerID == a_Player.PlayerID && !selling.ContainsKey(hp))
                {
                    selling.Add(hp, 0);
                    int housesLeft = m_HostPlaces[i].NumberOfHouses;
                    while (housesLeft > 0 && money < 0)
                    {
                        if (housesLeft == 5)
                            money += hp.HotelCost / 2;
                        else
                            money += hp.HouseCost / 2;
                        selling[hp]++;
                        housesLeft--;
                    }
                    // Houses alone were not enough, so the card itself is added as well, making
                    // the count houses + 1.
                    if (money < 0)//wasnt handled in the loop above
                    {
                        selling[hp]++;
                        money += hp.Price / 2;
                    }
                }
                i++;
            }
            return selling;
        }
        /// <summary>
        /// Player lost.
        /// </summary>
        /// <param name="a_PlayerID">The user id.</param>
        public bool PlayerLost(int a_PlayerID)
        {
            Player player = m_Players.GetPlayerByID(a_PlayerID);
            if (null != player)
                PlayerLost(player);
            return null != player;
        }
        /// <summary>
        /// Player lost.
        /// </summary>
        /// <param name="Player">The player.</param>
        public virtual void PlayerLost(Player a_Player)
        {
            RemovePlayer(a_Player);
        }

        /// <summary>
        /// Does the action on the current player
        /// </summary>
        /// <param name="a_Player"></param>
        private void DoAction(Player a_Player)
        {
            Card card = m_Cards[a_Player.PlayerLocation];
            // Landing anywhere clears parking. HandleParkingLotCard sets it again on a parking
            // square.
            a_Player.IsParking = false;
            if (card is PropertyCard)
            {
                HandlePropertyCard(a_Player, (PropertyCard)card);
            }
            else if (card is TakeOrGetCard)
            {
                HandleTakeOrGetCard(a_Player, (TakeOrGetCard)card);
            }
            else if (card is GotoJailCard)
            {
                HandleGotoJailCard(a_Player, true);
            }
            else if (card is LuckyCard)
            {
                HandleLuckyCard(a_Player, (LuckyCard)card);
            }
            else if (card is ParkingLotCard)
            {
                HandleParkingLotCard(a_Player);
            }
            if (PostActionEvent != null)
                PostActionEvent(this, EventArgs.Empty);
        }
        /// <summary>
        /// Handles the property card.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <param name="a_PropertyCard">The property card.</param>
        protected virtual void HandlePropertyCard(Player a_Player, PropertyCard a_PropertyCard)
        {
            //Check if the property owned by someone else.
            if (a_PropertyCard.OwnerID != a_Player.PlayerID && BANK != a_PropertyCard.OwnerID)
            {
                // No rent is paid to an owner who is in jail.
                if (!m_Players.GetPlayerByID(a_PropertyCard.OwnerID).IsInJail)//if the owner is not in jail
                    TransferMoneyBetweenPlayers(a_Player, a_PropertyCard);
            }
        }
        /// <summary>
        /// Handles the take or get card.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <param name="a_TakeOrGetCard">The take or get card.</param>
        protected virtual void HandleTakeOrGetCard(Player a_Player, TakeOrGetCard a_TakeOrGetCard)
        {
            a_Player.Money += a_TakeOrGetCard.CalculatePayment();
        }
        /// <summary>
        /// Handles the lucky card.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <param name="a_LuckyCard">The lucky card.</param>
        protected virtual void HandleLuckyCard(Player a_Player, LuckyCard a_LuckyCard)
        {
        }

        protected virtual void HandleParkingLotCard(Player a_Player)
        {
            a_Player.IsParking = true;
            m_IsDouble = false;
        }
        public virtual void HandleGotoJailCard(Player a_Player, bool a_ShowLog)
        {
            a_Player.IsInJail = true;
            a_Player.PlayerLocation = m_JailCardIndex;
            m_IsDouble = false;
        }
        /// <summary>
        /// Transper money between players.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <param name="a_PropertyCard">The property card.</param>
        protected virtual void TransferMoneyBetweenPlayers(Player a_Player, PropertyCard a_PropertyCard)
        {
            Player ownerPlayer = m_Players.GetPlayerByID(a_PropertyCard.OwnerID);

            // CalculatePayment is called twice, and both sides rely on it returning the same
            // amount.
            ownerPlayer.Money += a_PropertyCard.CalculatePayment();
            a_Player.Money -= a_PropertyCard.CalculatePayment();
        }
        /// <summary>
        /// Looks for the next free picture after the current one, wrapping to 1 and skipping 0.
        /// With 6 pictures and the current one 3, it tries 4, 5, 1, 2. When none is free it returns
        /// false and leaves the picture unchanged.
        /// </summary>
        public bool SetAvailablePictureID(int a_PlayerID, ref int a_NewPictureID)
        {
            Player player = m_Players.GetPlayerByID(a_PlayerID);
            for (int i = player.PlayerPictureID + 1; i != player.PlayerPictureID; i++)
            {
                if (i >= MetaData.Instance.GetPlayerPicturesCount())
                {
                    //every picture from 1 on was tried: picture 0 (none) and 1 never come round again
                    if (player.PlayerPictureID <= 1)
                        return false;
                    i = 1;
                }
                if (m_Players.GetPlayerByPictureID(i) == null)
                {
                    player.PlayerPictureID = i;
                    a_NewPictureID = i;
                    return true;
                }
            }
            return false;
        }
        public void SetPlayerPictureId(int a_PlayerId, int a_PlayerPictureId)
        {
            m_Players.GetPlayerByID(a_PlayerId).PlayerPictureID = a_PlayerPictureId;
        }

        public virtual void UpdatePlayerPicture(int a_PlayerID, int a_PlayerPictureID)
        {
            Player player = m_Players.GetPlayerByID(a_PlayerID);
            player.PlayerPictureID = a_PlayerPictureID;
        }
        #region Properties
        /// <summary>
        /// Gets the players.
        /// </summary>
        public PlayersList Players
        {
            get { return m_Players; }
        }
        /// <summary>
        /// Gets or sets the current turn.
        /// </summary>
        public int CurrentTurn
        {
            get { return m_CurrentTurn; }
            set
            {
                // Every change of turn, including the -1 set in the constructor, restamps
                // TurnChangeTime.
                m_CurrentTurn = value;
                m_TurnChangeTime = DateTime.Now;
            }
        }
        public DateTime TurnChangeTime
        {
            get { return m_TurnChangeTime; }
            set { m_TurnChangeTime = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [kubes dropped].
        /// </summary>
        public bool KubesDropped
        {
            get { return m_KubesDropped; }
            set { m_KubesDropped = value; }
        }
        /// <summary>
        /// Players who quit the game.
        /// </summary>
        public PlayersList QuitPlayers
        {
            get { return m_QuitPlayers; }
        }
        /// <summary>
        /// Gets the time played.
        /// </summary>
        public List<int> TimePlayed
        {
            get { return m_TimePlayed; }
        }
        /// <summary>
        /// Gets or sets the game started time.
        /// </summary>
        public DateTime GameStartedTime
        {
            get { return m_GameStartedTime; }
            set { m_GameStartedTime = value; }
        }
        public DateTime CreatedTime
        {
            get { return m_CreatedTime; }
        }
        #endregion
        /// <summary>
        /// Add new player.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        /// <param name="a_PlaySound"></param>
        protected virtual void AddPlayer(Player a_Player, bool a_PlaySound)
        {
            // a_PlaySound is not used here. Overriders can use it.
            m_Players.Add(a_Player);
        }

        public bool RankedGame
        {
            get { return m_RankedGame; }
        }
        public int RealMoney
        {
            get { return m_RealMoney; }
            set { m_RealMoney = value; }
        }
        /// <summary>
        /// Remove a player.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        protected virtual void RemovePlayer(Player a_Player)
        {
            // The player's cards go back to the bank and their houses are removed. The player is
            // recorded as a quitter only if the game has started.
            m_Players.Remove(a_Player);
            foreach (Card card in m_Cards)
            {
                if (card is PropertyCard)
                {
                    PropertyCard propertyCard = (PropertyCard)card;
                    if (a_Player.PlayerID == propertyCard.OwnerID)
                    {
                        propertyCard.OwnerID = BANK;
                        if (card is HostPlace)
                        {
                            ((HostPlace)card).NumberOfHouses = 0;
                        }
                    }
                }
            }
            if (this.IsGameStarted)
                UpdateInformationLists(a_Player);
        }
        /// <summary>
        /// Updates the information lists.
        /// </summary>
        /// <param name="a_Player">The player.</param>
        public void UpdateInformationLists(Player a_Player)
        {
            int timePlayed = (int)DateTime.Now.Subtract(m_GameStartedTime).TotalMinutes;
            // Only players who stayed more than one minute are recorded, counted in whole minutes.
            // A stay of 1.9 minutes counts as 1 and is not recorded.
            if (timePlayed > 1)
            {
                m_QuitPlayers.Add(a_Player);
                m_TimePlayed.Add(timePlayed);
            }
        }

        public bool IsDouble
        {
            get { return m_IsDouble; }
            set { m_IsDouble = value; }
        }
        /// <summary>
        /// Gets or sets the lucky cards.
        /// </summary>
        /// <value>The lucky cards.</value>
        public LuckCardList LuckyCards
        {
            get { return m_LuckyCards; }
            set { m_LuckyCards = value; }
        }

        public bool UsedJumpToNextTS
        {
            get { return m_UsedJumpToNextTS; }
            set { m_UsedJumpToNextTS = value; }
        }
    }
}
