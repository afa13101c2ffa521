/*
 * Exercises the game window's features against a loopback game server, mostly from a state built
 * by the helpers at the end: OpenOwnTurn joins, shows the window and starts with this player on
 * turn, and OpenAsObserver joins as a watcher of a two-player game. Each test sends server
 * messages or presses controls, pumps the loop until the window shows the result, and checks money
 * against the card, price and house values read from the GUI module, taking 1500 as every player's
 * starting money.
 */
using System.Linq;
using System.Windows.Forms;
using General;
using MonopolXP;
using MonopolXP.GUI;
using MonopolXP.GUI.CardDetails;
using Xunit;
using static GameWindow;
using Message = MonopolXP.Message;

/// <summary>
/// Lucky cards, card details with houses, bank rub, observers, the sound picture and the turn timer as the game
/// window joins them against a loopback game server.
/// </summary>
public class GameFeaturesTests
{
    [Fact]
    public void ALuckyCardShowsInItsFrameAndPays()
    {
        // The first argument opens the window with this player already on turn, so the drop dice
        // button can be pressed at once.
        Run(peer => OpenOwnTurn(peer), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // Click waits until the button inside PlayPanelFrame is visible before pressing it.
            Click(Find<Control>(form, "PlayPanelFrame"), "DropDiceButton");
            peer.Receive<DropDiceRequestMessage>();
            peer.Send(new DropDiceAnswerMessage(OWN_ID, 1, 1));  // 0 -> 2, a lucky square

            // Square 2's CardType selects the deck that the card is drawn from.
            int type = ((LuckyCard)gui.GetCards()[2]).CardType;
            GiveOrTakeLuckCard card = (GiveOrTakeLuckCard)gui.LuckyCards.GetCard(type, 4);  // every player gives you
            Assert.Equal(GiveOrTakeLuckCard.eWhoToWho.All, card.FromWho);
            // The answer names the deck, card 4 in it and this player as the one who drew it.
            peer.Send(new LuckyCardAnswerMessage(type, 4, OWN_ID));

            LuckyCardFrame frame = null;
            // The assignment inside the lambda keeps the frame that was found; only a visible
            // LuckyCardFrame counts.
            PumpUntil(() => (frame = Application.OpenForms.OfType<LuckyCardFrame>().FirstOrDefault(f => f.Visible)) != null, "the card");
            Assert.Equal(card.Text, frame.Controls["CardInfoLabel"].Text);
            // With two players at 1500 each, this player gains CalculatePayment() and Other loses
            // the same amount; a payment of 50 would give 1550 and 1450.
            Assert.Equal(1500 + card.CalculatePayment(), gui.Players.GetOwnPlayer().Money);
            Assert.Equal(1500 - card.CalculatePayment(), gui.Players.GetPlayerByID(OTHER_ID).Money);

            ((IButtonControl)frame.Controls["CloseButton"]).PerformClick();
            // After the close button the frame is no longer visible.
            Assert.False(frame.Visible);
        });
    }

    [Fact]
    public void DetailsOfAnOwnCityBuyAndSellAHouse()
    {
        Run(peer => OpenOwnTurn(peer), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            HostPlace street = (HostPlace)gui.GetCards()[3];
            foreach (int index in new int[] { 1, 3 })  // city 0: Nile Street and Tahrir Square
            {
                // The server announces both purchases with this player's id; the window sends no
                // request for them.
                peer.Send(new BuyPropertyMessage(index) { UserID = OWN_ID });
            }
            // Both owners must be set before card 3's details are opened.
            PumpUntil(() => ((PropertyCard)gui.GetCards()[1]).OwnerID == OWN_ID && street.OwnerID == OWN_ID, "the purchases");

            // Clicking the CardLayout of card 3 opens the CardDetails panel for that card.
            Click(AllControls(form).OfType<CardLayout>().Single(c => c.RelatedCard.CardIndex == 3));
            Control details = Find<Control>(form, "CardDetails");
            Assert.True(details.Visible);
            Control streetName = details.Controls.Find("StreetNameLabel", true).Single();
            Assert.True(streetName.Visible);
            // The street name label shows the metadata's street for the card's HostPlaceIndex.
            Assert.Equal(MetaData.Instance.GetStreet(street.HostPlaceIndex), streetName.Text);

            Click(details, "BuyButton");
            // The buy button only sends a request for property 3; the house is added when the
            // server echoes it back.
            BuyHouseMessage buy = peer.Receive<BuyHouseMessage>();
            Assert.Equal(3, buy.PropertyID);
            peer.Send(new BuyHouseMessage(3) { UserID = OWN_ID });
            PumpUntil(() => street.NumberOfHouses == 1, "the house");
            int money = gui.Players.GetOwnPlayer().Money;
            // The money is 1500 minus card 1's price, minus card 3's price, minus one house cost.
            Assert.Equal(1500 - ((PropertyCard)gui.GetCards()[1]).Price - street.Price - street.HouseCost, money);

            Click(details, "SellButton");
            // Selling first asks for confirmation in a HalfPriceWarningForm.
            HalfPriceWarningForm warning = null;
            PumpUntil(() => (warning = Application.OpenForms.OfType<HalfPriceWarningForm>().FirstOrDefault()) != null, "the warning");
            ((IButtonControl)warning.Controls["ConfirmButton"]).PerformClick();
            Assert.Equal(3, peer.Receive<SellHouseMessage>().PropertyID);
            peer.Send(new SellHouseMessage(3) { UserID = OWN_ID });
            PumpUntil(() => street.NumberOfHouses == 0, "the sale");
            // A sale returns half the house cost with integer division: a cost of 50 returns 25,
            // and an odd cost of 75 returns 37.
            Assert.Equal(money + street.HouseCost / 2, gui.Players.GetOwnPlayer().Money);
        });
    }

    [Fact]
    public void BankRubAfterYesRemovesThePlayer()
    {
        Run((peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // Other starts, so the bank rub button is pressed while it is not this player's turn.
            peer.Send(new StartGameMessage(OTHER_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");

            Click(form, "BankRubButton");
            YesNoBox box = null;
            PumpUntil(() => (box = Application.OpenForms.OfType<YesNoBox>().FirstOrDefault()) != null, "the question");
            ((IButtonControl)box.Controls["YesButton"]).PerformClick();
            BankRubMessage bankRub = peer.Receive<BankRubMessage>();

            // The server announces the bank rub by echoing the player's own message; this player
            // leaves and Other stays.
            peer.Send(bankRub);  // with the player's id
            PumpUntil(() => gui.Players.GetPlayerByID(OWN_ID) == null, "the player to leave");
            Assert.NotNull(gui.Players.GetPlayerByID(OTHER_ID));
            // The bank rub button is hidden once this player has left.
            Assert.False(Find<Control>(form, "BankRubButton").Visible);
        });
    }

    [Fact]
    public void AnObserverSeesNoPlayControlsAndOtherObserversAreLogged()
    {
        // The window watches the game and joins no player to it.
        Run(peer => OpenAsObserver(peer), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            peer.Send(new StartGameMessage(OWN_ID));
            PumpUntil(() => gui.IsGameStarted, "the start");
            foreach (string name in new string[] { "PlayPanelFrame", "JailPlayPanelFrame", "GameSettings", "BankRubButton", "ProposeButton" })
            {
                // The control's name is the assert's message, so a failure names the control that
                // was still visible.
                Assert.False(Find<Control>(form, name).Visible, name);
            }
            // An observer gets no SelectPlayerControl at all.
            Assert.Empty(AllControls(form).OfType<SelectPlayerControl>());

            ListBox log = Find<ListBox>(form, "LogListBox");
            peer.Send(new ObserverJoinedMessage());
            // Log lines are compared with the translated text.
            PumpUntil(() => log.Items.Cast<object>().Any(i => i.ToString() == Translator.Translate("@Observer joined")), "the joined line");
            peer.Send(new ObserverLeftMessage());
            PumpUntil(() => log.Items.Cast<object>().Any(i => i.ToString() == Translator.Translate("@Observer Left")), "the left line");
        });
    }

    [Fact]
    public void TheSoundPictureTogglesAndTheOwnTurnTimerCountsDown()
    {
        Run(peer => OpenOwnTurn(peer), (peer, form) =>
        {
            PictureBox sound = Find<PictureBox>(form, "UseSoundPictureBox");
            System.Drawing.Image soundOn = sound.Image;
            Click(sound);
            // Each click swaps the picture; the second click restores the very same Image
            // instance.
            Assert.NotSame(soundOn, sound.Image);
            Click(sound);
            Assert.Same(soundOn, sound.Image);

            // The countdown starts at the drop dice time and is shown as "(n)".
            int seconds = MetaData.Instance.GetDropDiceTime();
            PumpUntil(() => OwnTimerShows(form, seconds - 1), "the first second");
            // Two successive values show that the timer keeps counting down and did not just show
            // once.
            PumpUntil(() => OwnTimerShows(form, seconds - 2), "the next second");
        });
    }

    #region Helpers
    /// <summary>Whether the turn timer beside the own player in the players list shows a_Seconds.</summary>
    private static bool OwnTimerShows(MainForm a_Form, int a_Seconds)
    {
        // Tag is an object holding a boxed id, so Equals compares values where == would compare
        // references.
        return a_Form.Controls.OfType<Label>().Any(l => OWN_ID.Equals(l.Tag) && l.Text == "(" + a_Seconds + ")");
    }

    /// <summary>The game window joined and started with the own turn.</summary>
    private static MainForm OpenOwnTurn(LoopbackPeer a_Peer)
    {
        MainForm form = Join(a_Peer);
        // Showing the form is needed because a child control's Visible reads false while its form
        // is hidden, and Click waits on Visible.
        form.Show();
        a_Peer.Send(new StartGameMessage(OWN_ID));
        // Both conditions are needed: the game must have started and the turn must be this
        // player's.
        PumpUntil(() => GuiOf(form).IsGameStarted && GuiOf(form).CurrentTurn == OWN_ID, "the own turn");
        return form;
    }

    /// <summary>The game window opened to watch the game of "Me" and "Other".</summary>
    private static MainForm OpenAsObserver(LoopbackPeer a_Peer)
    {
        // The server game holds "Me"; "Other" is added with token 2, so the watcher sees a
        // two-player game.
        GameModule server = NewServerGame();
        server.AddPlayer(OTHER_ID, OTHER_PK, "Other", 2, 0, 0, 0, 0, 0);
        PersonalDetails.PlayerName = "Watcher";
        // The static own id is reset so that nothing from an earlier test carries over.
        Message.m_OwnPlayerID = 0;
        MainForm form = new MainForm(7, 105, "127.0.0.1", a_Peer.Port, true, false);
        // The window was opened with true in the fifth argument, and its hello asks to watch.
        Assert.True(a_Peer.Receive<HelloMessage>().Watch);

        // Player id 0 and false, as for a watcher that gets no player id.
        a_Peer.Send(new GamePortMessage(a_Peer.Port, 0, false, false));
        a_Peer.Send(new GameJoinAnswerMessage(server, true));
        // The count of 2 shows that the watcher was not added as a player.
        PumpUntil(() => GuiOf(form).Players.Count == 2, "the players");
        return form;
    }
    #endregion
}
