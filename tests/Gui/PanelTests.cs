using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;

/// <summary>
/// The turn panels as GUIModule joins them (shared/JOBS.md 9, 12, 13): the game window is built as the program
/// builds it, connected to a LoopbackPeer that plays the game server, and its buttons are pressed.
/// </summary>
public class PanelTests
{
    private const int k_OwnID = 1;
    private const int k_OtherID = 2;

    [Fact]
    public void YesButtonBuysTheSquareTheDiceLandOn()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = OpenGame(peer, NewServerGame());
            try
            {
                Control playPanel = Find(form, "PlayPanelFrame");
                Click(playPanel, "DropDiceButton");
                peer.Receive<DropDiceRequestMessage>();
                peer.Send(new DropDiceAnswerMessage(k_OwnID, 1, 2));  // 0 -> 3, a street of the bank

                WaitFor(() => VisibleButton(playPanel, "OkButton") != null, 10000);
                VisibleButton(playPanel, "OkButton").PerformClick();
                BuyPropertyMessage buy = peer.Receive<BuyPropertyMessage>();
                Assert.Equal(3, buy.PropertyID);
                Assert.Null(VisibleButton(playPanel, "OkButton"));

                peer.Send(buy);  // the server passes it on to all (G11)
                PropertyCard street = (PropertyCard)Gui(form).GetCards()[3];
                WaitFor(() => street.OwnerID == k_OwnID);
                Assert.Equal(1500 - street.Price, Gui(form).Players.GetOwnPlayer().Money);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void JumpButtonMovesToTheNextOwnTransportStation()
    {
        GameModule server = NewServerGame();
        foreach (int station in new int[] { 5, 15, 25, 35 })
        {
            ((PropertyCard)server.GetCards()[station]).OwnerID = k_OwnID;
        }

        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = OpenGame(peer, server);
            try
            {
                Control playPanel = Find(form, "PlayPanelFrame");
                Click(playPanel, "DropDiceButton");
                peer.Receive<DropDiceRequestMessage>();
                peer.Send(new DropDiceAnswerMessage(k_OwnID, 1, 4));  // 0 -> 5, his own station

                WaitFor(() => VisibleButton(playPanel, "OkButton") != null, 10000);
                VisibleButton(playPanel, "OkButton").PerformClick();
                JumpToNextTransportStationMessage jump = peer.Receive<JumpToNextTransportStationMessage>();

                peer.Send(jump);  // G12
                WaitFor(() => Gui(form).Players.GetOwnPlayer().PlayerLocation == 15);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void ADoubleInTheJailThrowsFreesThePlayerAfterTheAnimation()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = OpenGame(peer, NewServerGameInJail(false));
            try
            {
                Control jailPanel = Find(form, "JailPlayPanelFrame");
                Assert.True(jailPanel.Visible);
                Assert.False(Find(form, "PlayPanelFrame").Visible);

                Click(jailPanel, "DropDiceButton");
                peer.Receive<DropDiceOutOfJailRequestMessage>();
                peer.Send(new DropDiceOutOfJailAnswerMessage(new List<int> { 1, 2, 4, 4, 5, 6 }));

                Player own = Gui(form).Players.GetOwnPlayer();
                WaitFor(() => jailPanel.Controls["EndTurnButton"].Visible);
                Assert.False(own.IsInJail);
                Assert.True(jailPanel.Controls["SecondThrowSecondKube"].Visible);
                Assert.False(jailPanel.Controls["ThirdThrowFirstKube"].Visible);  // the double ended the throws

                Click(jailPanel, "EndTurnButton");
                peer.Receive<EndTurnMessage>();
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void PayButtonPaysTheFineAndFreesThePlayer()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = OpenGame(peer, NewServerGameInJail(false));
            try
            {
                Control jailPanel = Find(form, "JailPlayPanelFrame");
                Assert.False(jailPanel.Controls["OutOfJailCardButton"].Visible);

                Click(jailPanel, "PayButton");
                PayOutOfJailMessage pay = peer.Receive<PayOutOfJailMessage>();

                peer.Send(pay);  // G16
                Player own = Gui(form).Players.GetOwnPlayer();
                WaitFor(() => !own.IsInJail);
                Assert.Equal(1500 - MetaData.Instance.GetOutOfJailPayment(), own.Money);
                Assert.True(jailPanel.Controls["EndTurnButton"].Visible);
                Assert.False(jailPanel.Controls["DropDiceButton"].Visible);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void OutOfJailCardButtonUsesTheCard()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = OpenGame(peer, NewServerGameInJail(true));
            try
            {
                Control jailPanel = Find(form, "JailPlayPanelFrame");
                Click(jailPanel, "OutOfJailCardButton");
                UseOutOfJailCardMessage useCard = peer.Receive<UseOutOfJailCardMessage>();

                peer.Send(useCard);  // G16
                Player own = Gui(form).Players.GetOwnPlayer();
                WaitFor(() => !own.IsInJail);
                Assert.False(Gui(form).PlayerHasOutOfJailCard(own));
                Assert.Equal(1500, own.Money);
                Assert.True(jailPanel.Controls["EndTurnButton"].Visible);
            }
            finally
            {
                Close(form);
            }
        }
    }

    #region Helpers
    private static GameModule NewServerGame()
    {
        GameModule server = new GameModule(true, false);
        server.AddPlayer(k_OwnID, 11, "Own", 1, 0, 0, 0, 0, 0);
        server.AddPlayer(k_OtherID, 12, "Other", 2, 0, 0, 0, 0, 0);
        return server;
    }

    private static GameModule NewServerGameInJail(bool a_WithOutOfJailCard)
    {
        GameModule server = NewServerGame();
        Player own = server.Players.GetPlayerByID(k_OwnID);
        own.PlayerLocation = 10;
        own.IsInJail = true;
        if (a_WithOutOfJailCard)
        {
            server.GetOutOfJailCard().OwnerID = k_OwnID;
        }
        return server;
    }

    /// <summary>
    /// The game window as the program opens it, joined (G1-G3) to a_ServerGame, and started with the own turn (G7).
    /// </summary>
    private static MainForm OpenGame(LoopbackPeer a_Peer, GameModule a_ServerGame)
    {
        MainForm form = new MainForm(1, 11, "127.0.0.1", a_Peer.Port, false, false);
        form.Show();
        a_Peer.Receive<HelloMessage>();
        a_Peer.Send(new GamePortMessage(a_Peer.Port, k_OwnID, false, false));
        a_Peer.Send(new GameJoinAnswerMessage(a_ServerGame, true));
        a_Peer.Send(new StartGameMessage(k_OwnID));
        WaitFor(() => Gui(form).IsGameStarted && Gui(form).CurrentTurn == k_OwnID);
        return form;
    }

    private static GameBusinessLogic BusinessLogic(MainForm a_Form)
    {
        FieldInfo field = typeof(MainForm).GetField("m_GameBusinessLogic", BindingFlags.NonPublic | BindingFlags.Instance);
        return (GameBusinessLogic)field.GetValue(a_Form);
    }

    private static GUIModule Gui(MainForm a_Form)
    {
        return BusinessLogic(a_Form).m_GUIModule;
    }

    private static Control Find(Control a_Parent, string a_Name)
    {
        return a_Parent.Controls.Find(a_Name, true).Single();
    }

    /// <summary>
    /// PlayPanelFrame names both its Yes and its Jump button "OkButton"; the question shows one of them.
    /// </summary>
    private static Button VisibleButton(Control a_Panel, string a_Name)
    {
        return a_Panel.Controls.Find(a_Name, false).OfType<Button>().SingleOrDefault(b => b.Visible);
    }

    private static void Click(Control a_Panel, string a_ButtonName)
    {
        Button button = (Button)a_Panel.Controls[a_ButtonName];
        WaitFor(() => button.Visible);
        button.PerformClick();
    }

    private static void WaitFor(Func<bool> a_Condition, int a_TimeoutMs = 5000)
    {
        DateTime end = DateTime.UtcNow.AddMilliseconds(a_TimeoutMs);
        while (!a_Condition())
        {
            if (DateTime.UtcNow > end)
            {
                throw new TimeoutException("condition not met within " + a_TimeoutMs + " ms");
            }
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static void Close(MainForm a_Form)
    {
        BusinessLogic(a_Form).UnInitialize();
        a_Form.Dispose();
        Application.DoEvents();
    }
    #endregion
}
