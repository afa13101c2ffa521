/*
 * Drives the play panel and the jail panel of a real game window through whole turns. OpenGame
 * joins the window to a prepared server-side GameModule, starts the game and waits for the own
 * turn. Each test then clicks a panel button and takes the window's request off the LoopbackPeer.
 * It sends back the server's answer, or echoes the client's own message the way the server passes
 * it on, and pumps until the window follows. Money, location, jail state and which buttons show
 * are then asserted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;
using static GameWindow;

/// <summary>
/// The turn panels as GUIModule joins them: the game window is built as the program
/// builds it, connected to a LoopbackPeer that plays the game server, and its buttons are pressed.
/// </summary>
public class PanelTests
{
    [Fact]
    public void YesButtonBuysTheSquareTheDiceLandOn()
    {
        // Run gets the window from the first lambda and hands it, with the peer, to the second.
        Run(peer => OpenGame(peer, NewServerGame()), (peer, form) =>
        {
            Control playPanel = Find<Control>(form, "PlayPanelFrame");
            Click(playPanel, "DropDiceButton");
            peer.Receive<DropDiceRequestMessage>();
            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 2));  // 0 -> 3, a street of the bank

            // The question is only asked after the move, so the test waits for the Yes button
            // instead of clicking it at once.
            PumpUntil(() => VisibleButton(playPanel, "OkButton") != null, "the question");
            VisibleButton(playPanel, "OkButton").PerformClick();
            BuyPropertyMessage buy = peer.Receive<BuyPropertyMessage>();
            Assert.Equal(3, buy.PropertyID);
            // Once answered, the question hides; VisibleButton gives null only when no button of
            // that name shows.
            Assert.Null(VisibleButton(playPanel, "OkButton"));

            peer.Send(buy);  // the server passes it on to all
            // The card list is indexed by board square, so index 3 is the square the throw of 1
            // and 2 reached from square 0.
            PropertyCard street = (PropertyCard)GuiOf(form).GetCards()[3];
            PumpUntil(() => street.OwnerID == OWN_ID, "the purchase");
            // The window deducts the price only when the echoed purchase arrives; the player
            // starts with 1500.
            Assert.Equal(1500 - street.Price, GuiOf(form).Players.GetOwnPlayer().Money);
        });
    }

    [Fact]
    public void JumpButtonMovesToTheNextOwnTransportStation()
    {
        // The stations are given to the own player on the server game before the window joins it,
        // so the window starts out owning all four.
        GameModule server = NewServerGame();
        foreach (int station in new int[] { 5, 15, 25, 35 })
        {
            ((PropertyCard)server.GetCards()[station]).OwnerID = OWN_ID;
        }

        Run(peer => OpenGame(peer, server), (peer, form) =>
        {
            Control playPanel = Find<Control>(form, "PlayPanelFrame");
            Click(playPanel, "DropDiceButton");
            peer.Receive<DropDiceRequestMessage>();
            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 4));  // 0 -> 5, his own station

            PumpUntil(() => VisibleButton(playPanel, "OkButton") != null, "the question");
            VisibleButton(playPanel, "OkButton").PerformClick();
            JumpToNextTransportStationMessage jump = peer.Receive<JumpToNextTransportStationMessage>();

            peer.Send(jump);
            // Stepping on from square 5, the next station the player owns is 15.
            PumpUntil(() => GuiOf(form).Players.GetOwnPlayer().PlayerLocation == 15, "the jump");
        });
    }

    [Fact]
    public void ADoubleInTheJailThrowsFreesThePlayerAfterTheAnimation()
    {
        Run(peer => OpenGame(peer, NewServerGameInJail(false)), (peer, form) =>
        {
            Control jailPanel = Find<Control>(form, "JailPlayPanelFrame");
            Assert.True(jailPanel.Visible);
            Assert.False(Find<Control>(form, "PlayPanelFrame").Visible);

            Click(jailPanel, "DropDiceButton");
            peer.Receive<DropDiceOutOfJailRequestMessage>();
            // The six numbers are read as three throws of two dice: 1 and 2, then 4 and 4, then 5
            // and 6; the second throw is a double.
            peer.Send(new DropDiceOutOfJailAnswerMessage(new List<int> { 1, 2, 4, 4, 5, 6 }));

            Player own = GuiOf(form).Players.GetOwnPlayer();
            // The end turn button comes only after the dice animation, and by then the jail flag
            // must already be cleared.
            PumpUntil(() => jailPanel.Controls["EndTurnButton"].Visible, "the end turn button");
            Assert.False(own.IsInJail);
            Assert.True(jailPanel.Controls["SecondThrowSecondKube"].Visible);
            Assert.False(jailPanel.Controls["ThirdThrowFirstKube"].Visible);  // the double ended the throws

            Click(jailPanel, "EndTurnButton");
            peer.Receive<EndTurnMessage>();
        });
    }

    [Fact]
    public void PayButtonPaysTheFineAndFreesThePlayer()
    {
        Run(peer => OpenGame(peer, NewServerGameInJail(false)), (peer, form) =>
        {
            Control jailPanel = Find<Control>(form, "JailPlayPanelFrame");
            // This game gave the player no card, so the card button stays hidden.
            Assert.False(jailPanel.Controls["OutOfJailCardButton"].Visible);

            Click(jailPanel, "PayButton");
            PayOutOfJailMessage pay = peer.Receive<PayOutOfJailMessage>();

            peer.Send(pay);
            Player own = GuiOf(form).Players.GetOwnPlayer();
            PumpUntil(() => !own.IsInJail, "the release");
            // The fine is read from MetaData, so the check holds whatever amount is configured.
            Assert.Equal(1500 - MetaData.Instance.GetOutOfJailPayment(), own.Money);
            Assert.True(jailPanel.Controls["EndTurnButton"].Visible);
            // After the release the turn can only be ended; throwing the dice is no longer
            // offered.
            Assert.False(jailPanel.Controls["DropDiceButton"].Visible);
        });
    }

    [Fact]
    public void OutOfJailCardButtonUsesTheCard()
    {
        Run(peer => OpenGame(peer, NewServerGameInJail(true)), (peer, form) =>
        {
            Control jailPanel = Find<Control>(form, "JailPlayPanelFrame");
            Click(jailPanel, "OutOfJailCardButton");
            UseOutOfJailCardMessage useCard = peer.Receive<UseOutOfJailCardMessage>();

            peer.Send(useCard);
            Player own = GuiOf(form).Players.GetOwnPlayer();
            PumpUntil(() => !own.IsInJail, "the release");
            // Using the card hands it back, and the release costs no money.
            Assert.False(GuiOf(form).PlayerHasOutOfJailCard(own));
            Assert.Equal(1500, own.Money);
            Assert.True(jailPanel.Controls["EndTurnButton"].Visible);
        });
    }

    #region Helpers
    /// <summary>
    /// Square 10 with IsInJail set puts the own player in jail before the window joins, so the
    /// window opens on the jail panel; the card is given only when a_WithOutOfJailCard is true.
    /// </summary>
    private static GameModule NewServerGameInJail(bool a_WithOutOfJailCard)
    {
        GameModule server = NewServerGame();
        Player own = server.Players.GetPlayerByID(OWN_ID);
        own.PlayerLocation = 10;
        own.IsInJail = true;
        if (a_WithOutOfJailCard)
        {
            server.GetOutOfJailCard().OwnerID = OWN_ID;
        }
        return server;
    }

    /// <summary>
    /// The game window as the program opens it, joined to a_ServerGame, and started with the own turn.
    /// </summary>
    private static MainForm OpenGame(LoopbackPeer a_Peer, GameModule a_ServerGame)
    {
        MainForm form = Join(a_Peer, a_ServerGame);
        form.Show();
        // Starting with OWN_ID makes the first turn the window's own.
        a_Peer.Send(new StartGameMessage(OWN_ID));
        PumpUntil(() => GuiOf(form).IsGameStarted && GuiOf(form).CurrentTurn == OWN_ID, "the own turn");
        return form;
    }

    /// <summary>
    /// PlayPanelFrame names both its Yes and its Jump button "OkButton"; the question shows one of them.
    /// </summary>
    private static Button VisibleButton(Control a_Panel, string a_Name)
    {
        // Only direct children are searched; SingleOrDefault gives null when neither button shows
        // and throws if both do.
        return a_Panel.Controls.Find(a_Name, false).OfType<Button>().SingleOrDefault(b => b.Visible);
    }
    #endregion
}
