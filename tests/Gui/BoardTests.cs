/*
 * Each test hands a lambda to Run from GameWindow and gets a peer and the MainForm. Through
 * peer.Send the test delivers server messages, and through peer.Receive it takes what the client
 * sent. PumpUntil is given a condition plus a description of what is awaited. Square, Token and
 * NewestLogLine search the form's control tree by card index, player id or control name. Single
 * makes each lookup fail unless exactly one control matches. OWN_ID, OTHER_ID and the PK constants
 * come from GameWindow through the static using.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using General;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;
using Message = MonopolXP.Message;
using static GameWindow;

/// <summary>
/// The board, the players list, the log, the kick marks and the players details / ban forms, as the game window
/// joins them against a loopback game server.
/// </summary>
public class BoardTests
{
    private static CardLayout Square(MainForm a_Form, int a_CardIndex)
    {
        return AllControls(a_Form).OfType<CardLayout>().Single(c => c.RelatedCard.CardIndex == a_CardIndex);
    }

    private static PlayerLayout Token(MainForm a_Form, int a_PlayerId)
    {
        return AllControls(a_Form).OfType<PlayerLayout>().Single(p => p.Player.PlayerID == a_PlayerId);
    }

    private static string NewestLogLine(MainForm a_Form)
    {
        ListBox log = (ListBox)a_Form.Controls.Find("LogListBox", true).Single();
        // An empty log gives an empty string instead of failing on index -1.
        return log.Items.Count == 0 ? string.Empty : log.Items[log.Items.Count - 1].ToString();
    }

    [Fact]
    public void TheOtherPlayersTokenMovesToTheSquareItsDiceGive()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            PlayerLayout mine = Token(form, OWN_ID);
            PlayerLayout others = Token(form, OTHER_ID);
            // Both tokens start on square 0, and the layout must place them apart.
            Assert.Same(Square(form, 0), others.Parent);
            Assert.False(mine.Bounds.IntersectsWith(others.Bounds), "two tokens on one square stand side by side");

            // Starting the game with OTHER_ID gives the other player the turn; once started, no
            // kick mark may remain.
            peer.Send(new StartGameMessage(OTHER_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");
            Assert.DoesNotContain(AllControls(form).OfType<Label>(), l => l.Text == Translator.Translate("@Kick"));
            Control myItem = gui.UserList.GetListItemForPlayerId(OWN_ID);
            Control otherItem = gui.UserList.GetListItemForPlayerId(OTHER_ID);
            // The two list items must differ in background, which tells the player on turn from
            // the others.
            Assert.NotEqual(myItem.BackColor, otherItem.BackColor);

            peer.Send(new DropDiceAnswerMessage(OTHER_ID, 2, 3));
            // Dice of 2 and 3 move the other token from 0 to square 5, both in the board control
            // tree and in the player data.
            PumpUntil(() => others.Parent == Square(form, 5) && others.Player.PlayerLocation == 5, "the token on square 5");
            Assert.Same(Square(form, 0), mine.Parent);
        });
    }

    [Fact]
    public void BuyingMarksTheOwnerOnTheBoardInTheListAndInTheLog()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Player me = gui.Players.GetOwnPlayer();
            peer.Send(new StartGameMessage(OWN_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");
            // Dice of 1 and 2 take the own player from 0 to square 3, the square the purchase is
            // made on.
            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 2));
            PumpUntil(() => me.PlayerLocation == 3, "the move to square 3");

            CardLayout square = Square(form, 3);
            Bitmap before = new Bitmap(square.Width, square.Height);
            square.DrawToBitmap(before, new Rectangle(0, 0, square.Width, square.Height));

            int money = me.Money;
            int price = ((PropertyCard)square.RelatedCard).Price;
            // UserID marks the purchase as the own player's, so it is charged to that player.
            peer.Send(new BuyPropertyMessage(3) { UserID = OWN_ID });
            PumpUntil(() => ((PropertyCard)square.RelatedCard).OwnerID == OWN_ID, "the purchase");
            // Lets the pending repaint run before the square is drawn again.
            Application.DoEvents();

            // the owner's mark sits in the strip that faces the board's centre (the top of a bottom-row square)
            Bitmap after = new Bitmap(square.Width, square.Height);
            square.DrawToBitmap(after, new Rectangle(0, 0, square.Width, square.Height));
            // Pixel (5, 6) must change once the owner mark is drawn.
            Assert.NotEqual(before.GetPixel(5, 6), after.GetPixel(5, 6));

            Control moneyLabel = gui.UserList.GetListItemForPlayerId(OWN_ID).Controls["MoneyLabel"];
            // The list shows money less the price at the start of its label text.
            Assert.StartsWith((money - price).ToString(), moneyLabel.Text);
            Assert.Equal(((PropertyCard)square.RelatedCard).GetBuyString("Me"), NewestLogLine(form));
        });
    }

    [Fact]
    public void TheOwnersKickMarkKicksTheOtherPlayer()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            string kickText = Translator.Translate("@Kick");
            // Before the start there is exactly one kick mark, and its Tag holds the id of the
            // player it kicks.
            List<Label> marks = AllControls(form).OfType<Label>().Where(l => l.Text == kickText).ToList();
            Label mark = Assert.Single(marks);
            Assert.Equal(OTHER_ID, (int)mark.Tag);

            // The click only sends a PlayerKickMessage; the player is removed once the server
            // sends the kick back.
            Click(mark);
            Assert.Equal(OTHER_ID, peer.Receive<PlayerKickMessage>().PlayerToKick);

            peer.Send(new PlayerKickMessage(OTHER_ID));
            PumpUntil(() => gui.Players.Count == 1, "the kicked player to leave");
            // The mark is taken off the form together with the kicked player.
            Assert.Null(mark.Parent);
            Assert.Null(gui.UserList.GetListItemForPlayerId(OTHER_ID));
        });
    }

    [Fact]
    public void PlayersDetailsOfferADealWithTheOtherPlayer()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            peer.Send(new StartGameMessage(OTHER_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");

            // Clicking the other player's list item opens the players details form.
            Click(gui.UserList.GetListItemForPlayerId(OTHER_ID));
            PlayersDetailsForm details = Application.OpenForms.OfType<PlayersDetailsForm>().Single();
            Assert.True(PlayersDetailsForm.IsOpen);
            Control otherRow = details.Controls.Find("PlayerRow" + OTHER_ID, true).Single();
            // The own row has no propose button, so no one can offer a deal to themselves.
            Assert.Empty(details.Controls.Find("PlayerRow" + OWN_ID, true).Single().Controls.Find("ProposeButton", false));
            Assert.Contains("1500", otherRow.Controls["MoneyLabel"].Text);

            ((IButtonControl)otherRow.Controls["ProposeButton"]).PerformClick();
            // Proposing closes the details form and shows the proposal control on the main form.
            PumpUntil(() => form.Controls["ProposalControl"].Visible, "the proposal control");
            Assert.False(PlayersDetailsForm.IsOpen);
        });
    }

    [Fact]
    public void AnInspectorsBanIsSentAndReachesTheGame()
    {
        Run((peer, form) =>
        {
            // Created before the try so the finally can dispose it.
            System.Windows.Forms.Timer fillBanForm = new System.Windows.Forms.Timer();
            // Inspector is static, so the finally resets it to keep it from reaching other tests.
            PersonalDetails.Inspector = true;
            try
            {
                GUIModule gui = GuiOf(form);
                Click(gui.UserList.GetListItemForPlayerId(OWN_ID));
                PlayersDetailsForm details = Application.OpenForms.OfType<PlayersDetailsForm>().Single();
                Assert.Empty(details.Controls.Find("PlayerRow" + OWN_ID, true).Single().Controls.Find("BanButton", false));
                Control banButton = details.Controls.Find("PlayerRow" + OTHER_ID, true).Single().Controls["BanButton"];

                // BanPlayerForm is modal: fill it in from its own message loop
                fillBanForm.Interval = 50;
                fillBanForm.Tick += (sender, e) =>
                {
                    BanPlayerForm banForm = Application.OpenForms.OfType<BanPlayerForm>().FirstOrDefault();
                    if (banForm != null && banForm.Visible)
                    {
                        // Stopping first makes the form get filled and submitted once, even if the
                        // click leaves it visible.
                        fillBanForm.Stop();
                        banForm.Controls["ReasonTextBox"].Text = "cheating";
                        ((NumericUpDown)banForm.Controls["HoursUpDown"]).Value = 24;
                        ((NumericUpDown)banForm.Controls["PointsUpDown"]).Value = 10;
                        ((CheckBox)banForm.Controls["KickCheckBox"]).Checked = true;
                        ((IButtonControl)banForm.Controls["BanButton"]).PerformClick();
                    }
                };
                fillBanForm.Start();
                ((IButtonControl)banButton).PerformClick();

                // The message must carry what was typed into the ban form, together with the
                // inspector and the banned player's PKs.
                BanPlayerMessage sent = peer.Receive<BanPlayerMessage>();
                Assert.Equal(7, sent.GameId);
                Assert.Equal(OWN_PK, sent.InspectorPK);
                Assert.Equal(OTHER_PK, sent.PlayerPKToBan);
                Assert.Equal("cheating", sent.Reason);
                Assert.Equal(24, sent.Hours);
                Assert.Equal(10, sent.Points);
                Assert.True(sent.KickFromGame);

                peer.Send(new BanPlayerMessage(7, OWN_PK, OTHER_PK, "cheating", 24, 10, true, "127.0.0.1"));
                // The server's copy of the ban must add a log line that names the banned player.
                PumpUntil(() => NewestLogLine(form).Contains("Other"), "the ban in the log");
            }
            finally
            {
                PersonalDetails.Inspector = false;
                fillBanForm.Dispose();
            }
        });
    }

    [Fact]
    public void ABannedPlayerIsToldTheReasonAndAKickGivesUpTheGame()
    {
        Run((peer, form) =>
        {
            List<string> told = new List<string>();
            // The texts gathered by AnswerBoxes go to told while the using block is open.
            using (AnswerBoxes(told))
            {
                // A ban with kick set targets the own player; the client is then expected to send
                // a BankRubMessage.
                peer.Send(new BanPlayerMessage(7, 103, OWN_PK, "cheating", 24, 10, true, "127.0.0.1"));
                peer.Receive<BankRubMessage>();
            }
            // Exactly one text must be gathered, and it must contain the ban reason.
            Assert.Contains("cheating", told.Single());
        });
    }
}
