using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;
using Message = MonopolXP.Message;

/// <summary>
/// The game window's controller (GameBusinessLogic) against a loopback game server: jobs 5-8 and 20.
/// </summary>
public class GameBusinessLogicTests
{
    private const int k_OwnId = 1;
    private const int k_OtherId = 2;

    private static void PumpUntil(Func<bool> a_Condition, string a_What, int a_TimeoutMs = 8000)
    {
        DateTime end = DateTime.UtcNow.AddMilliseconds(a_TimeoutMs);
        while (!a_Condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting for " + a_What);
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static GameBusinessLogic LogicOf(MainForm a_Form)
    {
        return (GameBusinessLogic)typeof(MainForm).GetField("m_GameBusinessLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a_Form);
    }

    private static T Find<T>(Control a_Parent, string a_Name) where T : Control
    {
        return (T)a_Parent.Controls.Find(a_Name, true).First(c => c is T);
    }

    private static IEnumerable<Control> AllControls(Control a_Parent)
    {
        foreach (Control child in a_Parent.Controls)
        {
            yield return child;
            foreach (Control grandChild in AllControls(child))
            {
                yield return grandChild;
            }
        }
    }

    /// <summary>
    /// Opens the game window against the peer and plays G1-G4: this player (id 1, the owner) joins, then player 2.
    /// </summary>
    private static MainForm Join(LoopbackPeer a_Peer)
    {
        PersonalDetails.PlayerName = "Me";
        Message.m_OwnPlayerID = 0;
        MainForm form = new MainForm(7, 101, "127.0.0.1", a_Peer.Port, false, false);
        GUIModule gui = LogicOf(form).m_GUIModule;

        HelloMessage hello = a_Peer.Receive<HelloMessage>();
        Assert.Equal(7, hello.GameId);
        Assert.Equal("Me", hello.PlayerName);

        GameModule server = new GameModule(true, false);
        server.AddPlayer(k_OwnId, 101, "Me", 1, 0, 0, 0, 0, 0);
        a_Peer.Send(new GamePortMessage(a_Peer.Port, k_OwnId, false, false));
        a_Peer.Send(new GameJoinAnswerMessage(server, true));
        a_Peer.Send(new UserConnectedMessage(k_OtherId, 102, "Other", 2, 0, 0, 0, 0, 0));
        PumpUntil(() => gui.Players.Count == 2, "both players");
        return form;
    }

    private static void Close(MainForm a_Form)
    {
        if (!a_Form.IsDisposed)
        {
            LogicOf(a_Form).UnInitialize();
            a_Form.Dispose();
        }
        foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
        {
            open.Dispose();
        }
    }

    [Fact]
    public void JoiningShowsThePlayersMadeOnTheUIThread()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                GUIModule gui = LogicOf(form).m_GUIModule;
                Assert.Equal(k_OwnId, gui.Players.GetOwnPlayerID());
                Assert.Equal(k_OwnId, Message.m_OwnPlayerID);
                Assert.NotNull(gui.UserList.GetListItemForPlayerId(k_OwnId));
                Assert.NotNull(gui.UserList.GetListItemForPlayerId(k_OtherId));

                // the tokens that G3's decoding created belong to the UI thread
                List<PlayerLayout> tokens = AllControls(form).OfType<PlayerLayout>().ToList();
                Assert.Equal(2, tokens.Count);
                Assert.All(tokens, token => Assert.False(token.InvokeRequired));

                // another player leaves (G22 as the others see it)
                peer.Send(new UserDisconnectMessage { UserID = k_OtherId });
                PumpUntil(() => gui.Players.Count == 1, "the other player to leave");
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void RefusedPlayerIsToldAndTheWindowCloses()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            PersonalDetails.PlayerName = "Late";
            MainForm form = new MainForm(7, 101, "127.0.0.1", peer.Port, false, false);
            try
            {
                peer.Receive<HelloMessage>();
                peer.Send(new GamePortMessage(peer.Port, 0, true, false));
                PumpUntil(() => form.IsDisposed, "the window to close");
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is MoneypolyBox);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void ChatGoesBothWays()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                TextBox sendBox = Find<TextBox>(form, "SendTextBox");
                sendBox.Text = "hello all";
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sendBox, new object[] { new KeyEventArgs(Keys.Enter) });
                ChatMessage sent = peer.Receive<ChatMessage>();
                Assert.True(sent.IsForEveryBody);
                Assert.Equal("hello all", sent.MessageText);
                Assert.Equal(k_OwnId, sent.UserID);

                peer.Send(new ChatMessage(false, k_OwnId, "psst") { UserID = k_OtherId });
                RichTextBox chatBox = Find<RichTextBox>(form, "ChatBox");
                PumpUntil(() => chatBox.Text.Contains("Other") && chatBox.Text.Contains("psst"), "the private message");
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void OwnerStartsTheGame()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                GUIModule gui = LogicOf(form).m_GUIModule;
                ((IButtonControl)Find<Control>(form, "StartGameButton")).PerformClick();
                peer.Receive<StartGameRequestMessage>();

                peer.Send(new StartGameMessage(k_OwnId));
                PumpUntil(() => gui.IsGameStarted, "the start");
                Assert.Equal(k_OwnId, gui.CurrentTurn);
                PumpUntil(() => Find<Control>(form, "DropDiceButton").Visible, "the drop dice button");
            }
            finally
            {
                Close(form);
            }
        }
    }

    private static void StartAndDropDice(LoopbackPeer a_Peer, MainForm a_Form)
    {
        a_Peer.Send(new StartGameMessage(k_OwnId));
        Control dropDice = Find<Control>(a_Form, "DropDiceButton");
        PumpUntil(() => dropDice.Visible, "the drop dice button");
        ((IButtonControl)dropDice).PerformClick();
        a_Peer.Receive<DropDiceRequestMessage>();
    }

    [Fact]
    public void ATurnDropsTheDiceMovesTheTokenAndEnds()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                GUIModule gui = LogicOf(form).m_GUIModule;
                Player me = gui.Players.GetOwnPlayer();
                StartAndDropDice(peer, form);
                peer.Send(new DropDiceAnswerMessage(k_OwnId, 1, 2));

                Control endTurn = Find<Control>(form, "EndTurnButton");
                PumpUntil(() => endTurn.Visible, "the end turn button");
                Assert.Equal(3, me.PlayerLocation);
                PlayerLayout token = AllControls(form).OfType<PlayerLayout>().First(p => p.Player == me);
                Assert.Equal(3, ((CardLayout)token.Parent).RelatedCard.CardIndex);

                ((IButtonControl)endTurn).PerformClick();
                peer.Receive<EndTurnMessage>();
                peer.Send(new NextTurnMessage(k_OtherId, new List<int> { 1234, 1500 }));
                PumpUntil(() => gui.CurrentTurn == k_OtherId, "the next turn");
                Assert.Equal(1234, me.Money);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void MessagesArrivingDuringTheMoveWaitForIt()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                GUIModule gui = LogicOf(form).m_GUIModule;
                Player me = gui.Players.GetOwnPlayer();
                StartAndDropDice(peer, form);

                peer.Send(new DropDiceAnswerMessage(k_OwnId, 1, 2));
                peer.Send(new NextTurnMessage(k_OtherId, new List<int> { 1500, 1500 }));
                int locationWhenTurnChanged = -1;
                PumpUntil(() =>
                {
                    if (gui.CurrentTurn == k_OtherId)
                    {
                        locationWhenTurnChanged = me.PlayerLocation;
                    }
                    return locationWhenTurnChanged != -1;
                }, "the next turn");
                Assert.Equal(3, locationWhenTurnChanged);
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void ExitSendsQuitAndClosesAfterAStartedGameWithTheSummary()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                GUIModule gui = LogicOf(form).m_GUIModule;
                peer.Send(new StartGameMessage(k_OtherId));
                PumpUntil(() => gui.IsGameStarted, "the start");

                form.ExitButton.PerformClick();
                peer.Receive<QuitMessage>();
                Assert.True(form.IsDisposed);
                Assert.Single(Application.OpenForms.OfType<GameSummaryForm>());
            }
            finally
            {
                Close(form);
            }
        }
    }

    [Fact]
    public void LostServerShowsTheFrameAndTurnsToWatching()
    {
        using (LoopbackPeer peer = new LoopbackPeer())
        {
            MainForm form = Join(peer);
            try
            {
                Control settings = Find<Control>(form, "GameSettings");
                Assert.True(settings.Visible);
                peer.Disconnect();
                PumpUntil(() => AllControls(form).OfType<ServerDisconnectedFrame>().Any(), "the disconnected frame");
                Assert.False(settings.Visible);
            }
            finally
            {
                Close(form);
            }
        }
    }
}
