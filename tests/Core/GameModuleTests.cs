/*
 * Unit tests of the game rules in GameModule, each run on a fresh started three-player game built
 * by GameTestBase. A test moves the player on turn by setting PlayerLocation and calling Roll with
 * chosen dice, then checks money, square, jail and turn state against values counted by hand.
 * xUnit builds a new test class instance for each test, so no game state carries over from one
 * test to the next; the board still comes from the shared MetaData.Instance.
 */
using System.Collections.Generic;
using MonopolXP;
using Xunit;

namespace MoneyPolyTests.Core;

/// <summary>
/// A started game on the board of MetaData.xml with Ann (1, on turn), Bob (2) and Carl (3).
/// </summary>
public abstract class GameTestBase
{
    // Squares of the board in MetaData.xml.
    internal const int NILE = 1, TAHRIR = 3, HEATHROW = 5, JAIL = 10, ELECTRIC = 12, ORLY = 15, WATER = 28, FIFTH_AVENUE = 39;

    /// <summary>
    /// Each test starts from this game: all three players hold 1500 and stand on square 0, and Ann
    /// is on turn.
    /// </summary>
    internal GameModule m_Game = new GameModule(true, false);
    internal Player m_Ann, m_Bob, m_Carl;

    protected GameTestBase()
    {
        m_Game.SetPlayerID(1);
        // The fourth argument is the picture, so Ann, Bob and Carl hold pictures 1 to 3, and a
        // newcomer without one is given 4 in the picture test.
        m_Ann = m_Game.AddPlayer(1, 101, "Ann", 1, 0, 0, 0, 0, 0);
        m_Bob = m_Game.AddPlayer(2, 102, "Bob", 2, 0, 0, 0, 0, 0);
        m_Carl = m_Game.AddPlayer(3, 103, "Carl", 3, 0, 0, 0, 0, 0);
        m_Game.StartGame(1);
    }

    /// <summary>
    /// Moves the player on turn by the sum of the chosen dice. The tests rely on DropDice using the
    /// values passed in when its first argument is true. The result is false when the roll is
    /// refused, as it is for a player in minus.
    /// </summary>
    internal bool Roll(int a_First, int a_Second)
    {
        return m_Game.DropDice(true, ref a_First, ref a_Second);
    }
}

public class GameModuleTests : GameTestBase
{
    [Fact]
    public void TheOutOfJailCardFollowsTheBoardAndEveryLuckySquareHasItsDeck()
    {
        List<Card> cards = m_Game.GetCards();
        Assert.Same(m_Game.GetOutOfJailCard(), cards[40]);
        Assert.All(cards.FindAll(c => c is LuckyCard), c => Assert.True(m_Game.LuckyCards.HasLuckCardType(((LuckyCard)c).CardType)));
    }

    [Fact]
    public void RentOfAStreetDoublesForAWholeCityWithoutHouses()
    {
        m_Game.BuyProperty(2, TAHRIR);
        // From square 0, a roll of 1+2 lands Ann on TAHRIR. She pays Bob a rent of 4, and Bob has
        // already spent 60 on the street.
        Roll(1, 2);
        Assert.Equal(1500 - 4, m_Ann.Money);
        Assert.Equal(1500 - 60 + 4, m_Bob.Money);

        m_Game.BuyProperty(2, NILE);
        // With NILE as well, Bob holds the whole city, so the rent without houses doubles from 4
        // to 8. One house raises it to 20.
        Assert.Equal(8, ((HostPlace)m_Game.GetCards()[TAHRIR]).CalculatePayment());
        m_Game.BuyHouse(TAHRIR);
        Assert.Equal(20, ((HostPlace)m_Game.GetCards()[TAHRIR]).CalculatePayment());
    }

    [Fact]
    public void RentOfTransportStationsAndCompaniesGrowsWithTheOwnedCount()
    {
        m_Game.BuyProperty(2, HEATHROW);
        m_Game.BuyProperty(2, ORLY);
        // A roll of 2+3 lands on HEATHROW, and with two stations owned the rent is 50.
        Roll(2, 3);
        Assert.Equal(1500 - 50, m_Ann.Money);

        m_Game.BuyProperty(2, ELECTRIC);
        m_Ann.PlayerLocation = 8;
        // From square 8, a roll of 1+3 reaches ELECTRIC. With one company owned the rent is 4
        // times the dice sum of 4, which makes 16. Owning WATER as well raises it to 10 times the
        // sum.
        Roll(1, 3);
        Assert.Equal(1500 - 50 - 4 * 4, m_Ann.Money);
        m_Game.BuyProperty(2, WATER);
        Assert.Equal(10 * 4, ((PublicCompany)m_Game.GetCards()[ELECTRIC]).CalculatePayment());
    }

    [Fact]
    public void PassingTheStartPaysAndLandingOnItPaysOnce()
    {
        m_Ann.PlayerLocation = 38;
        // From 38, a roll of 4 wraps round to square 2 and pays 200 for passing the start. From
        // 36, the same roll lands on 0 and pays only one more 200.
        Roll(1, 3);
        Assert.Equal(2, m_Ann.PlayerLocation);
        Assert.Equal(1700, m_Ann.Money);

        m_Ann.PlayerLocation = 36;
        Roll(1, 3);
        Assert.Equal(0, m_Ann.PlayerLocation);
        Assert.Equal(1900, m_Ann.Money);
    }

    [Fact]
    public void GoToJailSquareAndTheThirdDoubleJail()
    {
        m_Ann.PlayerLocation = 26;
        // From 26, a roll of 4 reaches square 30, which sends Ann to JAIL.
        Roll(1, 3);
        Assert.True(m_Ann.IsInJail);
        Assert.Equal(JAIL, m_Ann.PlayerLocation);

        // The game restarts with Bob on turn. After two doubles he is still free and IsDouble is
        // set. The third double jails him, raises the event and clears IsDouble.
        m_Game.StartGame(2);
        bool jailedByDoubles = false;
        m_Game.CurrentPlayerGotIntoJailByMaxDiceDrops += (sender, e) => jailedByDoubles = true;
        Roll(1, 1);
        Roll(2, 2);
        Assert.False(m_Bob.IsInJail);
        Assert.True(m_Game.IsDouble);
        Roll(3, 3);
        Assert.True(jailedByDoubles);
        Assert.True(m_Bob.IsInJail);
        Assert.Equal(JAIL, m_Bob.PlayerLocation);
        Assert.False(m_Game.IsDouble);
    }

    [Fact]
    public void GettingOutOfJailByDicePaymentCardOrMaxTurns()
    {
        m_Game.HandleGotoJailCard(m_Ann, false);
        // The six dice are read as three pairs. With no equal pair the call returns true, while
        // the double 4,4 returns false and frees Ann.
        Assert.True(m_Game.GetOutOfJailByKubes(new List<int> { 1, 2, 3, 4, 5, 6 }));
        Assert.False(m_Game.GetOutOfJailByKubes(new List<int> { 1, 2, 4, 4, 5, 6 }));
        Assert.False(m_Ann.IsInJail);

        m_Game.HandleGotoJailCard(m_Ann, false);
        m_Game.GetOutOfJailByPayment();
        Assert.False(m_Ann.IsInJail);
        // Paying out of jail costs 50.
        Assert.Equal(1450, m_Ann.Money);

        m_Game.HandleGotoJailCard(m_Ann, false);
        m_Game.GetOutOfJailCard().OwnerID = 1;
        Assert.True(m_Game.PlayerHasOutOfJailCard(m_Ann));
        m_Game.GetOutOfJailByCard();
        Assert.False(m_Ann.IsInJail);
        Assert.False(m_Game.PlayerHasOutOfJailCard(m_Ann));

        m_Game.HandleGotoJailCard(m_Ann, false);
        // Three turns in jail keep Ann there. On the fourth she is freed and marked as having
        // rolled.
        for (int turn = 1; turn <= 3; turn++)
        {
            m_Game.SetTurn(1);
            Assert.True(m_Ann.IsInJail);
        }
        m_Game.SetTurn(1);
        Assert.False(m_Ann.IsInJail);
        Assert.True(m_Game.KubesDropped);
    }

    [Fact]
    public void NextTurnSkipsAParkedPlayerOnce()
    {
        m_Ann.PlayerLocation = 17;
        // Landing on 17+3 parks Ann. The turn then goes Bob, Carl and back to Bob, skipping her
        // once and clearing the flag, so she is on turn again after Carl.
        Roll(1, 2);
        Assert.True(m_Ann.IsParking);
        Assert.Equal(2, m_Game.NextTurn());
        Assert.Equal(3, m_Game.NextTurn());
        Assert.Equal(2, m_Game.NextTurn());
        Assert.False(m_Ann.IsParking);
        Assert.Equal(3, m_Game.NextTurn());
        Assert.Equal(1, m_Game.NextTurn());
    }

    [Fact]
    public void APlayerInMinusStaysWhileHisPropertiesCoverIt()
    {
        m_Game.BuyProperty(1, FIFTH_AVENUE);
        // At -150, owning FIFTH_AVENUE keeps Ann in the game: the turn does not pass and a roll is
        // refused. At -250 she is out, so she is removed, the turn goes to Bob and her street
        // returns to the bank.
        m_Ann.Money = -150;
        Assert.True(m_Game.PlayerStillInTheGame(1));
        int next;
        Assert.False(m_Game.NextTurn(out next));
        Assert.False(Roll(1, 2));

        m_Ann.Money = -250;
        Assert.False(m_Game.PlayerStillInTheGame(1));
        Assert.True(m_Game.NextTurn(out next));
        Assert.Equal(2, next);
        Assert.Null(m_Game.Players.GetPlayerByID(1));
        Assert.Equal(PropertyCard.BANK, ((PropertyCard)m_Game.GetCards()[FIFTH_AVENUE]).OwnerID);
    }

    [Fact]
    public void TotalSellSellsHousesFirstThenTheProperties()
    {
        m_Game.BuyProperty(2, NILE);
        m_Game.BuyProperty(2, TAHRIR);
        m_Game.BuyHouse(NILE);
        // Bob paid 60 for each street and 50 for the house. Selling returns 25 for the house and
        // 30 for each street.
        Assert.Equal(1500 - 60 - 60 - 50, m_Bob.Money);

        m_Game.TotalSell(new List<int> { NILE, TAHRIR }, new List<int> { 2, 1 });
        Assert.Equal(1330 + 25 + 30 + 30, m_Bob.Money);
        Assert.Equal(0, ((HostPlace)m_Game.GetCards()[NILE]).NumberOfHouses);
        Assert.Empty(m_Game.GetPlayerCards(m_Bob));
    }

    [Fact]
    public void ProposalAcceptSwapsCardsAndMoney()
    {
        m_Game.BuyProperty(1, NILE);
        m_Game.BuyProperty(2, HEATHROW);
        // Ann gives NILE and 100 for HEATHROW, which Bob had bought for 200.
        m_Game.ProposalAccept(1, 2, new List<int> { NILE }, new List<int> { HEATHROW }, 100);
        Assert.Equal(2, ((PropertyCard)m_Game.GetCards()[NILE]).OwnerID);
        Assert.Equal(1, ((PropertyCard)m_Game.GetCards()[HEATHROW]).OwnerID);
        Assert.Equal(1500 - 60 - 100, m_Ann.Money);
        Assert.Equal(1500 - 200 + 100, m_Bob.Money);

        // a street of a city with houses goes only with the whole city; the owner's streets elsewhere may stay
        m_Game.BuyProperty(2, TAHRIR);
        m_Game.BuyProperty(2, FIFTH_AVENUE);
        m_Game.BuyHouse(TAHRIR);
        Assert.True(m_Game.DepartAnyMonopol(new List<int> { NILE }, 2));
        Assert.False(m_Game.DepartAnyMonopol(new List<int> { NILE, TAHRIR }, 2));
    }

    [Fact]
    public void ANewPictureIsLookedForOnceRoundAndAnUnknownPlayerIsNotRemoved()
    {
        int picture = 0;
        m_Game.AddPlayer(4, 104, "Dan", 0, 0, 0, 0, 0, 0);
        Assert.True(m_Game.SetAvailablePictureID(4, ref picture));
        Assert.Equal(4, picture);
        for (int id = 5; id < MetaData.Instance.GetPlayerPicturesCount(); id++)
        {
            m_Game.AddPlayer(id, 100 + id, "P" + id, id, 0, 0, 0, 0, 0);
        }

        // every picture is taken: the one without (0) and the first one (1) find none, and the search ends
        m_Game.AddPlayer(20, 120, "Eve", 0, 0, 0, 0, 0, 0);
        foreach (int playerId in new[] { 20, 1, 2 })
        {
            // Each search runs on a task with a two-second wait, so a search that never ends fails
            // the test instead of hanging it.
            System.Threading.Tasks.Task<bool> search = System.Threading.Tasks.Task.Run(() => m_Game.SetAvailablePictureID(playerId, ref picture));
            Assert.True(search.Wait(2000));
            Assert.False(search.Result);
        }

        int count = m_Game.Players.Count;
        // No player has the id 99, so Remove leaves the count as it was.
        m_Game.Players.Remove(99);
        Assert.Equal(count, m_Game.Players.Count);
    }

    [Fact]
    public void SystemRecommendationSellsStreetsOutsideACityMonopolyFirst()
    {
        m_Game.BuyProperty(1, NILE);
        m_Game.BuyProperty(1, HEATHROW);
        m_Game.BuyProperty(1, FIFTH_AVENUE);
        m_Ann.Money = -100;

        // Ann is 100 in minus and owns two streets and a station. The recommendation picks one
        // unit each of NILE and FIFTH_AVENUE and leaves HEATHROW.
        Dictionary<Card, int> selling = m_Game.GetSystemRecommended(m_Ann);
        Assert.Equal(2, selling.Count);
        Assert.Equal(1, selling[m_Game.GetCards()[NILE]]);
        Assert.Equal(1, selling[m_Game.GetCards()[FIFTH_AVENUE]]);
    }
}
