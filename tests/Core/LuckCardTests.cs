/*
 * Tests the lucky cards by opening chosen cards for the player on turn, then checking the moves,
 * jail and park states, money transfers and the texts the GUI gets. The constructor subscribes to
 * PreOpenLuckCard, so m_ShownText and m_LogText hold a card's texts from before the card acts.
 * Open walks the deck types in order and opens the first card that a predicate accepts; OpenMoveTo
 * and OpenPayment only build such predicates. The game, the players and the square constants come
 * from GameTestBase.
 */
using System;
using MonopolXP;
using Xunit;

namespace MoneyPolyTests.Core;

public class LuckCardTests : GameTestBase
{
    /// <summary>
    /// Written only by the PreOpenLuckCard handler, so they hold the texts of the last card opened
    /// and stay null until a card is opened.
    /// </summary>
    private string m_ShownText, m_LogText;

    public LuckCardTests()
    {
        // What the GUI shows and logs, read before the card acts.
        m_Game.PreOpenLuckCard += (sender, e) =>
        {
            m_ShownText = e.LuckCard.Text;
            // ShortText is a format string whose {0} takes the current player's name, giving for
            // example "Ann received 150$ of interest".
            m_LogText = string.Format(e.LuckCard.ShortText, m_Game.GetCurrentPlayer().PlayerName);
        };
    }

    /// <summary>
    /// Opens, for the player on turn, the first card of the decks that a_Which picks.
    /// </summary>
    private LuckCard Open(Func<LuckCard, bool> a_Which)
    {
        LuckCardList list = m_Game.LuckyCards;
        // Types are numbered from 0 upward, and the walk stops at the first number HasLuckCardType
        // rejects.
        for (int type = 0; list.HasLuckCardType(type); type++)
        {
            for (int index = 0; index < list.GetCardsCountForType(type); index++)
            {
                LuckCard card = list.GetCard(type, index);
                if (a_Which(card))
                {
                    // The index goes by ref, yet the loop ends at the return below, so whatever
                    // OpenLuckyCard leaves in it is never read.
                    m_Game.OpenLuckyCard(m_Game.CurrentTurn, type, true, ref index);
                    return card;
                }
            }
        }
        // A predicate that matches no card fails the test here instead of letting it pass without
        // opening anything.
        throw new Exception("no such lucky card in MetaData.xml");
    }

    private LuckCard OpenMoveTo(MoveToTheClosestLuckCard.eMoveTo a_MoveTo)
    {
        return Open(c => c is MoveToTheClosestLuckCard && ((MoveToTheClosestLuckCard)c).MoveTo == a_MoveTo);
    }

    private GiveOrTakeLuckCard OpenPayment(GiveOrTakeLuckCard.eWhoToWho a_From, GiveOrTakeLuckCard.eWhoToWho a_To, Func<int, bool> a_Sum)
    {
        // The type test runs first, so the casts run only on constant payment cards; a_Sum sees
        // the sign of CalculatePayment, which tells a gain (sum > 0) from a loss (sum < 0).
        return (GiveOrTakeLuckCard)Open(c => c is ConstantPaymentLuckCard && ((GiveOrTakeLuckCard)c).FromWho == a_From
            && ((GiveOrTakeLuckCard)c).ToWho == a_To && a_Sum(((GiveOrTakeLuckCard)c).CalculatePayment()));
    }

    [Fact]
    public void TheLogItemOfALuckCardIsALogIcon()
    {
        Assert.NotNull(MetaData.Instance.GetLogIcon(m_Game.LuckyCards.GetCard(1, 0).LogItem));
    }

    [Fact]
    public void MoveToTheClosestTransportStationCompanyOrPlayer()
    {
        m_Ann.PlayerLocation = 36;
        OpenMoveTo(MoveToTheClosestLuckCard.eMoveTo.TransportStation);
        Assert.Equal(HEATHROW, m_Ann.PlayerLocation);
        Assert.Equal(1700, m_Ann.Money);

        OpenMoveTo(MoveToTheClosestLuckCard.eMoveTo.PublicCompany);
        Assert.Equal(ELECTRIC, m_Ann.PlayerLocation);

        // From ELECTRIC, the closest-player card must pick Carl's square 22 over Bob's square 35.
        m_Bob.PlayerLocation = 35;
        m_Carl.PlayerLocation = 22;
        OpenMoveTo(MoveToTheClosestLuckCard.eMoveTo.Player);
        Assert.Equal(22, m_Ann.PlayerLocation);
    }

    [Fact]
    public void JailAndParkCards()
    {
        // A jail card's short text keeps the {0} placeholder for the player name.
        Assert.Contains("{0}", Open(c => c is GetOutOfJailLuckCard).ShortText);
        Assert.True(m_Game.PlayerHasOutOfJailCard(m_Ann));

        Open(c => c is GoToJailLuckCard);
        Assert.True(m_Ann.IsInJail);
        Assert.Equal(JAIL, m_Ann.PlayerLocation);

        Open(c => c is ParkLuckCard);
        Assert.True(m_Ann.IsParking);
    }

    [Fact]
    public void ConstantPaymentsBetweenBankYouAndAll()
    {
        OpenPayment(GiveOrTakeLuckCard.eWhoToWho.Bank, GiveOrTakeLuckCard.eWhoToWho.You, sum => sum > 0);
        int afterGain = m_Ann.Money;
        Assert.True(afterGain > 1500);
        OpenPayment(GiveOrTakeLuckCard.eWhoToWho.Bank, GiveOrTakeLuckCard.eWhoToWho.You, sum => sum < 0);
        Assert.True(m_Ann.Money < afterGain);

        m_Ann.Money = 1500;
        // With Carl jailed, the test expects him to neither pay nor receive, so his money stays at
        // 1500 through both cards.
        m_Carl.IsInJail = true;
        // On an All-to-You card each other player pays Ann; with Carl jailed only Bob pays, so Ann
        // gains one gift.
        int gift = OpenPayment(GiveOrTakeLuckCard.eWhoToWho.All, GiveOrTakeLuckCard.eWhoToWho.You, sum => true).CalculatePayment();
        Assert.Equal(1500 + gift, m_Ann.Money);
        Assert.Equal(1500 - gift, m_Bob.Money);
        Assert.Equal(1500, m_Carl.Money);

        // On an All-to-Bank card Ann and Bob each pay the tax, and Carl is skipped again.
        int tax = OpenPayment(GiveOrTakeLuckCard.eWhoToWho.All, GiveOrTakeLuckCard.eWhoToWho.Bank, sum => true).CalculatePayment();
        Assert.Equal(1500 + gift - tax, m_Ann.Money);
        Assert.Equal(1500 - gift - tax, m_Bob.Money);
        Assert.Equal(1500, m_Carl.Money);
    }

    [Fact]
    public void PercentAndPerHousePaymentsShowTheirAmount()
    {
        Open(c => c is PercentPaymentLuckCard && ((PercentPaymentLuckCard)c).CalculatePayment() > 0);
        // From 1500 the paying percent card gives 150 (10 percent); the charging card then takes
        // 165, which is 10 percent of 1650.
        Assert.Equal(1650, m_Ann.Money);
        Assert.Contains("150", m_ShownText);
        Assert.Equal("Ann received 150$ of interest", m_LogText);
        Open(c => c is PercentPaymentLuckCard && ((PercentPaymentLuckCard)c).CalculatePayment() < 0);
        Assert.Equal(1650 - 165, m_Ann.Money);

        m_Game.BuyProperty(1, NILE);
        m_Game.BuyProperty(1, TAHRIR);
        ((HostPlace)m_Game.GetCards()[NILE]).NumberOfHouses = 2;
        ((HostPlace)m_Game.GetCards()[TAHRIR]).NumberOfHouses = 5;
        int money = m_Ann.Money;
        Open(c => c is PerHouseAndHotelPaymentLuckCard);
        // The expected 250 counts NumberOfHouses 5 as four houses plus a hotel: (2 + 4) houses at
        // 25 each plus one hotel at 100.
        Assert.Equal(money - (6 * 25 + 100), m_Ann.Money);
        Assert.Contains("250", m_ShownText);
        Assert.Equal("Ann paid 250$ for repairs", m_LogText);
    }
}
