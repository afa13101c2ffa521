/*
 * Drives the game window through GameWindow.Run, which opens and joins a window against a
 * LoopbackPeer playing the game server, runs the test body and then disposes every open form. Each
 * test either sends server messages through the peer and pumps the WinForms loop with PumpUntil
 * until the window shows the change, or triggers a UI action (a button click, Enter in the chat
 * box) and takes the resulting message from the peer. Join leaves two players in the game: this
 * player "Me" with id 1 and "Other" with id 2.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;
using static GameWindow;
using Message = MonopolXP.Message;

/// <summary>
/// The game window's controller (GameBusinessLogic) against a loopback game server.
/// </summary>
public class GameBusinessLogicTests
{
    [Fact]
    public void JoiningShowsThePlayersMadeOnTheUIThread()
    {
        // The one-argument Run opens the window through Join, so both players are already listed
        // when the body starts.
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Assert.Equal(OWN_ID, gui.Players.GetOwnPlayerID());
            // Join sets this static to 0 before opening the window, so the equality shows that the
            // join answer set the own id.
            Assert.Equal(OWN_ID, Message.m_OwnPlayerID);
            Assert.NotNull(gui.UserList.GetListItemForPlayerId(OWN_ID));
            Assert.NotNull(gui.UserList.GetListItemForPlayerId(OTHER_ID));

            // the tokens that the game's decoding created belong to the UI thread
            List<PlayerLayout> tokens = AllControls(form).OfType<PlayerLayout>().ToList();
            Assert.Equal(2, tokens.Count);
            // InvokeRequired is false only when a control's handle belongs to the calling thread,
            // and here that is the test's thread, which pumps the window's loop.
            Assert.All(tokens, token => Assert.False(token.InvokeRequired));

            // another player leaves (as the others see it)
            peer.Send(new UserDisconnectMessage { UserID = OTHER_ID });
            // The count drops from 2 to 1 only once the window's loop has handled the disconnect,
            // so the check pumps instead of asserting at once.
            PumpUntil(() => gui.Players.Count == 1, "the other player to leave");
        });
    }

    [Fact]
    public void RefusedPlayerIsToldAndTheWindowCloses()
    {
        // Opens the window itself instead of using Join, because this test answers the hello with
        // a refusal and not with a join.
        Run(peer =>
        {
            PersonalDetails.PlayerName = "Late";
            return new MainForm(7, 101, "127.0.0.1", peer.Port, false, false);
        }, (peer, form) =>
        {
            // The window's hello is taken from the peer before the reply is sent.
            peer.Receive<HelloMessage>();
            List<string> told = new List<string>();
            bool openWhileTold = false;
            // The timer presses OK on each box, and openWhileTold records whether the window was
            // still undisposed while a box was shown; that is how the order of "tell, then close"
            // is checked.
            using (AnswerBoxes(told, () => openWhileTold = !form.IsDisposed))
            {
                // Join sends this message with OWN_ID and false in the third place; player id 0
                // and true here make the window tell the player and then close.
                peer.Send(new GamePortMessage(peer.Port, 0, true, false));
                PumpUntil(() => form.IsDisposed, "the window to close");
            }
            // Exactly one box was shown, and it carried the translated refusal text.
            Assert.Equal(new[] { General.Translator.Translate("@The game has already started") }, told);
            Assert.True(openWhileTold);
        });
    }

    [Fact]
    public void AKickedPlayerIsToldBeforeTheWindowCloses()
    {
        Run((peer, form) =>
        {
            List<string> told = new List<string>();
            bool openWhileTold = false;
            using (AnswerBoxes(told, () => openWhileTold = !form.IsDisposed))
            {
                // The kick names this player's own id.
                peer.Send(new PlayerKickMessage(OWN_ID));
                PumpUntil(() => form.IsDisposed, "the window to close");
            }
            Assert.Equal(new[] { General.Translator.Translate("@You have been kicked from the game!") }, told);
            Assert.True(openWhileTold);
            // Besides telling the player and closing, the kick makes the window send a
            // QuitMessage.
            peer.Receive<QuitMessage>();
        });
    }

    [Fact]
    public void ChatGoesBothWays()
    {
        Run((peer, form) =>
        {
            TextBox sendBox = Find<TextBox>(form, "SendTextBox");
            sendBox.Text = "hello all";
            // OnKeyDown is protected on Control, so reflection calls it to press Enter in the send
            // box as the keyboard would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sendBox, new object[] { new KeyEventArgs(Keys.Enter) });
            ChatMessage sent = peer.Receive<ChatMessage>();
            // No addressee has been chosen yet, so the line goes to everybody.
            Assert.True(sent.IsForEveryBody);
            Assert.Equal("hello all", sent.MessageText);
            Assert.Equal(OWN_ID, sent.UserID);

            // A private line from Other to this player; the wait needs both the sender's name and
            // the text to show up in the chat box.
            peer.Send(new ChatMessage(false, OWN_ID, "psst") { UserID = OTHER_ID });
            RichTextBox chatBox = Find<RichTextBox>(form, "ChatBox");
            PumpUntil(() => chatBox.Text.Contains("Other") && chatBox.Text.Contains("psst"), "the private message");

            // a private message to Other, whom the addressee box lists with this player
            ComboBox addressees = Find<ComboBox>(form, "SelectUserCheckBox");
            // The addressee list also holds this player's own name.
            Assert.Contains("Me", addressees.Items.Cast<string>());
            addressees.Text = "Other";
            sendBox.Text = "psst back";
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sendBox, new object[] { new KeyEventArgs(Keys.Enter) });
            sent = peer.Receive<ChatMessage>();
            Assert.False(sent.IsForEveryBody);
            Assert.Equal(OTHER_ID, sent.ToUserID);
            // The window writes its own private line in the form "Me(<translated Private>): text",
            // and the line is already there once the message has reached the peer.
            Assert.Contains("Me(" + General.Translator.Translate("@Private") + "): psst back", chatBox.Text);
        });
    }

    [Fact]
    public void OwnerStartsTheGame()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            ((IButtonControl)Find<Control>(form, "StartGameButton")).PerformClick();
            // The start button only sends a request; the game counts as started once the server's
            // StartGameMessage comes back.
            peer.Receive<StartGameRequestMessage>();

            peer.Send(new StartGameMessage(OWN_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");
            Assert.Equal(OWN_ID, gui.CurrentTurn);
            // The drop dice button may show after IsGameStarted turns true, so it is waited for
            // separately.
            PumpUntil(() => Find<Control>(form, "DropDiceButton").Visible, "the drop dice button");
        });
    }

    /// <summary>
    /// Starts the game with this player on turn, presses the drop dice button (Click waits until it
    /// is visible) and takes the request; the server's dice answer is left to the caller.
    /// </summary>
    private static void StartAndDropDice(LoopbackPeer a_Peer, MainForm a_Form)
    {
        a_Peer.Send(new StartGameMessage(OWN_ID));
        Click(a_Form, "DropDiceButton");
        a_Peer.Receive<DropDiceRequestMessage>();
    }

    [Fact]
    public void ATurnDropsTheDiceMovesTheTokenAndEnds()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Player me = gui.Players.GetOwnPlayer();
            StartAndDropDice(peer, form);
            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 2));

            Control endTurn = Find<Control>(form, "EndTurnButton");
            PumpUntil(() => endTurn.Visible, "the end turn button");
            // The dice 1 and 2 move the token from square 0 to 0 + 1 + 2 = 3.
            Assert.Equal(3, me.PlayerLocation);
            PlayerLayout token = AllControls(form).OfType<PlayerLayout>().First(p => p.Player == me);
            // The token control has moved into the CardLayout of card 3.
            Assert.Equal(3, ((CardLayout)token.Parent).RelatedCard.CardIndex);

            ((IButtonControl)endTurn).PerformClick();
            peer.Receive<EndTurnMessage>();
            // The first entry of the money list, 1234, becomes this player's money, as the last
            // assert checks.
            peer.Send(new NextTurnMessage(OTHER_ID, new List<int> { 1234, 1500 }));
            PumpUntil(() => gui.CurrentTurn == OTHER_ID, "the next turn");
            Assert.Equal(1234, me.Money);
        });
    }

    [Fact]
    public void MessagesArrivingDuringTheMoveWaitForIt()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Player me = gui.Players.GetOwnPlayer();
            StartAndDropDice(peer, form);

            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 2));
            // Sent straight after the dice answer, so the turn change arrives while the token is
            // still moving.
            peer.Send(new NextTurnMessage(OTHER_ID, new List<int> { 1500, 1500 }));
            int locationWhenTurnChanged = -1;
            // Records this player's location the first time the turn is seen as Other's; after
            // that the condition holds and the value stays fixed.
            PumpUntil(() =>
            {
                if (gui.CurrentTurn == OTHER_ID)
                {
                    locationWhenTurnChanged = me.PlayerLocation;
                }
                return locationWhenTurnChanged != -1;
            }, "the next turn");
            // 3 shows that the move had finished before the turn change was applied.
            Assert.Equal(3, locationWhenTurnChanged);
        });
    }

    [Fact]
    public void ExitSendsQuitAndClosesAfterAStartedGameWithTheSummary()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // Other starts, so this player is not on turn when it exits.
            peer.Send(new StartGameMessage(OTHER_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");

            form.ExitButton.PerformClick();
            peer.Receive<QuitMessage>();
            // The window is already disposed by the time the quit has reached the peer.
            Assert.True(form.IsDisposed);
            // Exactly one summary form is open; Run's Close disposes it afterwards.
            Assert.Single(Application.OpenForms.OfType<GameSummaryForm>());
        });
    }

    [Fact]
    public void LostServerShowsTheFrameAndTurnsToWatching()
    {
        Run((peer, form) =>
        {
            Control settings = Find<Control>(form, "GameSettings");
            Assert.True(settings.Visible);
            // Drops the connection to the window as a lost server would.
            peer.Disconnect();
            PumpUntil(() => AllControls(form).OfType<ServerDisconnectedFrame>().Any(), "the disconnected frame");
            // The settings, visible before the loss, are hidden once the disconnected frame has
            // shown.
            Assert.False(settings.Visible);
        });
    }
}
