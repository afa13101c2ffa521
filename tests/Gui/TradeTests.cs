/*
 * Plays trades and a forced sale in a real game window, with the LoopbackPeer acting as a server
 * that only passes messages on. StartGame joins with two or three players, starts the own turn and
 * hands out cards by sending purchases under each owner's ID. Each test either sends an offer from
 * another player and answers it in ProposalControl, or builds an offer on the board and checks the
 * request the window sends. Replies are echoed back so the window applies them, and then
 * highlights, buttons, owners and money are asserted. The last test works a debt off through
 * TotalSellScreen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MonopolXP;
using MonopolXP.GUI;
using Xunit;
using static GameWindow;

/// <summary>
/// Trade and debt: ProposalControl and TotalSellScreen in the game window, against a loopback
/// game server that passes the messages on.
/// </summary>
public class TradeTests
{
    /// <summary>
    /// Board squares; they double as indexes into GetCards and as suffixes of the CardLayout and
    /// SellCardCheckBox control names.
    /// </summary>
    private const int NILE = 1, HEATHROW = 5, ORLY = 15, REGENT = 31, OXFORD = 32, BOND = 34, PARK_AVENUE = 37, FIFTH_AVENUE = 39;

    /// <summary>
    /// Joins the game as player 1 with "Other" (2) and, when asked, "Third" (3), starts it on player 1's
    /// turn and lets the server pass on the purchases: each card in a_Cards goes to the player given beside it.
    /// </summary>
    private static MainForm StartGame(LoopbackPeer a_Peer, bool a_WithThird, params int[] a_Cards)
    {
        // No prepared server game is passed; owners are set only by the purchases sent below.
        MainForm form = Join(a_Peer, null, a_WithThird);
        GUIModule gui = GuiOf(form);
        a_Peer.Send(new StartGameMessage(OWN_ID));
        // a_Cards alternates card and owner, so NILE, OWN_ID, HEATHROW, OTHER_ID gives Nile to
        // player 1 and Heathrow to player 2; it must hold at least one pair.
        for (int i = 0; i < a_Cards.Length; i += 2)
        {
            // UserID marks the buyer, as it does when the server passes a purchase on.
            a_Peer.Send(new BuyPropertyMessage(a_Cards[i]) { UserID = a_Cards[i + 1] });
        }

        int lastCard = a_Cards[a_Cards.Length - 2];
        // Only the last pair is awaited, since all the purchases are sent in order over one
        // connection.
        PumpUntil(() => CardOf(gui, lastCard).OwnerID == a_Cards[a_Cards.Length - 1], "the purchases");
        return form;
    }

    private static PropertyCard CardOf(GUIModule a_Gui, int a_Index)
    {
        return (PropertyCard)a_Gui.GetCards()[a_Index];
    }

    [Fact]
    public void AcceptedProposalMovesTheCardsAndTheMoneyOnBothSides()
    {
        Run(peer => StartGame(peer, false, NILE, OWN_ID, HEATHROW, OTHER_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Player me = gui.Players.GetPlayerByID(OWN_ID);
            Player other = gui.Players.GetPlayerByID(OTHER_ID);
            int myMoney = me.Money;
            int otherMoney = other.Money;

            // Other offers Heathrow and 100 for Nile (passed on by the server)
            peer.Send(new ProposalRequestMessage(new List<int> { HEATHROW }, new List<int> { NILE }, OWN_ID, 100, false) { UserID = OTHER_ID });
            // The offer opens ProposalControl and highlights both offered cards on the board.
            ProposalControl proposal = Find<ProposalControl>(form, "ProposalControl");
            PumpUntil(() => proposal.Visible, "the received offer");
            Assert.True(Find<CardLayout>(form, "CardLayout" + NILE).Selected);
            Assert.True(Find<CardLayout>(form, "CardLayout" + HEATHROW).Selected);
            // This offer was sent with its last argument false and shows no counter offer button;
            // the tests that send true click that button.
            Assert.False(Find<Control>(proposal, "CounterOfferButton").Visible);

            Click(proposal, "AcceptButton");
            ProposalAcceptMessage accept = peer.Receive<ProposalAcceptMessage>();
            // The accept repeats the offer as Other made it: Heathrow sent, Nile got, Other as the
            // player proposed to, 100 given.
            Assert.Equal(new List<int> { HEATHROW }, accept.SendProperties);
            Assert.Equal(new List<int> { NILE }, accept.GetProperties);
            Assert.Equal(OTHER_ID, accept.ProposeToPlayerID);
            Assert.Equal(100, accept.MoneyGiven);
            // Answering closes the control and clears the board highlights at once, before any
            // reply from the server.
            Assert.False(proposal.Visible);
            Assert.False(Find<CardLayout>(form, "CardLayout" + NILE).Selected);

            // the server passes the accept on to all
            peer.Send(new ProposalAcceptMessage(accept.SendProperties, accept.GetProperties, OTHER_ID, 100) { UserID = OWN_ID });
            // Cards and money move only on the echoed accept: Nile goes to Other, Heathrow to
            // player 1, and 100 from Other to player 1.
            PumpUntil(() => CardOf(gui, NILE).OwnerID == OTHER_ID, "the deal");
            Assert.Equal(OWN_ID, CardOf(gui, HEATHROW).OwnerID);
            Assert.Equal(myMoney + 100, me.Money);
            Assert.Equal(otherMoney - 100, other.Money);
        });
    }

    [Fact]
    public void ProposalPutTogetherOnTheBoardGoesOutAndItsRejectionTellsTheProposer()
    {
        Run(peer => StartGame(peer, false, NILE, OWN_ID, HEATHROW, OTHER_ID, ORLY, OTHER_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // ProposeButton opens an empty offer that the board clicks then fill.
            Click(form, "ProposeButton");
            ProposalControl proposal = Find<ProposalControl>(form, "ProposalControl");
            Assert.True(proposal.Visible);

            // a click on one of Other's cards picks Other; a click on Orly takes it out again
            Find<CardLayout>(form, "CardLayout" + ORLY).PerformClick();
            Find<CardLayout>(form, "CardLayout" + HEATHROW).PerformClick();
            Find<CardLayout>(form, "CardLayout" + ORLY).PerformClick();
            Find<CardLayout>(form, "CardLayout" + NILE).PerformClick();
            // The first click on Orly picks Other as partner and the second takes Orly out again,
            // so only Heathrow is asked for and only Nile is given.
            Assert.False(Find<CardLayout>(form, "CardLayout" + ORLY).Selected);
            Find<NumericUpDown>(proposal, "MoneyUpDown").Value = 50;
            Find<RadioButton>(proposal, "GetMoneyRadio").Checked = true;

            Click(proposal, "SendButton");
            ProposalRequestMessage request = peer.Receive<ProposalRequestMessage>();
            Assert.Equal(new List<int> { NILE }, request.SendProperties);
            Assert.Equal(new List<int> { HEATHROW }, request.GetProperties);
            Assert.Equal(OTHER_ID, request.ProposeToPlayerID);
            // Choosing to get money makes MoneyGiven negative, so 50 to get goes out as -50.
            Assert.Equal(-50, request.MoneyGiven);
            Assert.False(proposal.Visible);
            // While the offer waits for its answer, the cancel button takes the place of the
            // propose button.
            Assert.True(Find<Control>(form, "CancelProposeButton").Visible);

            // Other rejects; a message that comes while the box is open is handled after OK
            List<string> told = new List<string>();
            RichTextBox chatBox = Find<RichTextBox>(form, "ChatBox");
            // Starts true so that the check fails if the lambda never runs.
            bool chatWhileShown = true;
            // The lambda runs while the rejection box is open; it sends a chat message and looks
            // whether the chat box already shows it.
            using (AnswerBoxes(told, () =>
            {
                peer.Send(new ChatMessage(true, 0, "meanwhile") { UserID = OTHER_ID });
                // Waiting and pumping gives the chat message time to arrive, so a false reading
                // means it was held back, not merely late.
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                chatWhileShown = chatBox.Text.Contains("meanwhile");
            }))
            {
                peer.Send(new ProposalRejectMessage(OWN_ID, true, false, false) { UserID = OTHER_ID });
                PumpUntil(() => told.Count == 1, "the rejection box");
            }
            // The rejection box names the player who rejected the offer.
            Assert.Contains("Other", told[0]);
            Assert.False(chatWhileShown);
            // Once the box is answered, the held chat message is shown.
            PumpUntil(() => chatBox.Text.Contains("meanwhile"), "the message after OK");
            Assert.True(Find<Control>(form, "ProposeButton").Visible);
            // The rejection ends the wait: propose shows again, cancel hides, and Nile stays with
            // player 1.
            Assert.False(Find<Control>(form, "CancelProposeButton").Visible);
            Assert.Equal(OWN_ID, CardOf(gui, NILE).OwnerID);
        });
    }

    [Fact]
    public void ACounterOfferStaysWhenADealWithAnotherPlayerIsAskedForAndItsCancelRejectsTheOffer()
    {
        Run(peer => StartGame(peer, true, NILE, OWN_ID, HEATHROW, OTHER_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // With the last argument true, a counter offer is allowed.
            peer.Send(new ProposalRequestMessage(new List<int> { HEATHROW }, new List<int> { NILE }, OWN_ID, 0, true) { UserID = OTHER_ID });
            ProposalControl proposal = Find<ProposalControl>(form, "ProposalControl");
            PumpUntil(() => proposal.Visible, "the received offer");
            // A counter offer keeps the control open on Other's offer.
            Click(proposal, "CounterOfferButton");

            // the players details propose a deal to Third meanwhile (PlayersDetailsForm.ProposeButton_Click)
            gui.OpenProposalControl(gui.Players.GetPlayerByID(THIRD_ID));
            Click(proposal, "CancelButton");
            // Cancelling rejects Other's offer and not a deal with Third, so the control kept the
            // counter offer while the other deal was asked for.
            Assert.Equal(OTHER_ID, peer.Receive<ProposalRejectMessage>().RejectedPlayer);
        });
    }

    [Fact]
    public void OfferOfCardsSoldMeanwhileIsRejectedAsNotActual()
    {
        Run(peer => StartGame(peer, false, NILE, OWN_ID, HEATHROW, OTHER_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            peer.Send(new ProposalRequestMessage(new List<int> { HEATHROW }, new List<int> { NILE }, OWN_ID, 0, true) { UserID = OTHER_ID });
            ProposalControl proposal = Find<ProposalControl>(form, "ProposalControl");
            PumpUntil(() => proposal.Visible, "the received offer");

            // Other sells Heathrow before the answer
            peer.Send(new NextTurnMessage(OTHER_ID, new List<int> { 1440, 1300 }));
            // The sale comes from Other after the turn has passed to Other; the offer on screen
            // still names Heathrow.
            peer.Send(new SellPropertyMessage(HEATHROW) { UserID = OTHER_ID });
            PumpUntil(() => CardOf(gui, HEATHROW).OwnerID == PropertyCard.BANK, "the sale");

            List<string> told = new List<string>();
            // Accepting now shows a box instead of making the deal, and its text is the translated
            // not-actual notice.
            using (AnswerBoxes(told))
            {
                Click(proposal, "AcceptButton");
            }
            Assert.Equal(General.Translator.Translate("@Proposal Not actual"), told.Single());
            ProposalRejectMessage reject = peer.Receive<ProposalRejectMessage>();
            Assert.Equal(OTHER_ID, reject.RejectedPlayer);
            // The reject tells Other that the offer is no longer actual, and no card moves.
            Assert.False(reject.IsActual);
            Assert.False(proposal.Visible);
            Assert.Equal(OWN_ID, CardOf(gui, NILE).OwnerID);
        });
    }

    [Fact]
    public void PlayerWaitingForAnAnswerRejectsAnotherOfferAsBusy()
    {
        Run(peer => StartGame(peer, true, NILE, OWN_ID, HEATHROW, OTHER_ID, ORLY, THIRD_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            // Opens an offer to Other directly, as the players details do, without the propose
            // button.
            gui.OpenProposalControl(gui.Players.GetPlayerByID(OTHER_ID));
            ProposalControl proposal = Find<ProposalControl>(form, "ProposalControl");
            Find<CardLayout>(form, "CardLayout" + HEATHROW).PerformClick();
            Click(proposal, "SendButton");
            // This request is taken off the queue so that the next Receive gets the reply to
            // Third.
            peer.Receive<ProposalRequestMessage>();

            // Third's offer comes while Other has not answered
            peer.Send(new ProposalRequestMessage(new List<int> { ORLY }, new List<int>(), OWN_ID, 0, false) { UserID = THIRD_ID });
            // While it waits for Other, the window rejects Third's offer by itself as busy and
            // still actual.
            ProposalRejectMessage reject = peer.Receive<ProposalRejectMessage>();
            Assert.Equal(THIRD_ID, reject.RejectedPlayer);
            Assert.True(reject.IsActual);
            Assert.True(reject.IsBusy);
            // The busy offer's highlight is cleared from the board without the control being
            // shown.
            PumpUntil(() => !Find<CardLayout>(form, "CardLayout" + ORLY).Selected, "the board to drop the busy offer");
            Assert.False(proposal.Visible);

            // the own deal is still on: the cancel button cancels it with Other
            Click(form, "CancelProposeButton");
            // The cancel still goes to Other, so Third's offer did not replace the pending deal.
            Assert.Equal(OTHER_ID, peer.Receive<ProposalCancelMessage>().PlayerToCancel);
        });
    }

    [Fact]
    public void TotalSellLeavesThePlayerOutOfMinus()
    {
        // All five cards go to player 1, which leaves the money below zero.
        Run(peer => StartGame(peer, false, FIFTH_AVENUE, OWN_ID, PARK_AVENUE, OWN_ID, BOND, OWN_ID, OXFORD, OWN_ID, REGENT, OWN_ID), (peer, form) =>
        {
            GUIModule gui = GuiOf(form);
            Player me = gui.Players.GetOwnPlayer();
            // The sale has to bring at least 170 to get back to zero.
            Assert.Equal(-170, me.Money);

            // the server refused the end of the turn
            peer.Send(new TotalSellScreenMessage(OWN_ID));
            // The server's TotalSellScreenMessage for the own player opens the sale screen.
            TotalSellScreen screen = Find<TotalSellScreen>(form, "TotalSellScreen");
            PumpUntil(() => screen.Visible, "the total sell screen");

            // the system recommends two London streets; without them the sale does not cover the debt
            Assert.True(Find<CheckBox>(screen, "SellCardCheckBox" + REGENT).Checked);
            Assert.True(Find<CheckBox>(screen, "SellCardCheckBox" + OXFORD).Checked);
            Assert.False(Find<CheckBox>(screen, "SellCardCheckBox" + FIFTH_AVENUE).Checked);
            // Unchecking Oxford leaves only Regent, which, as the refusal below shows, brings less
            // than the 170 needed.
            Find<CheckBox>(screen, "SellCardCheckBox" + OXFORD).Checked = false;
            List<string> told = new List<string>();
            using (AnswerBoxes(told))
            {
                Click(screen, "SellButton");
                // The refusal box comes while the screen stays open; nothing is sent, since the
                // next answer received already holds both cards.
                PumpUntil(() => told.Count == 1, "the refusal");
            }
            Assert.Equal(General.Translator.Translate("@The sale does not cover the debt"), told[0]);
            Assert.True(screen.Visible);

            Find<CheckBox>(screen, "SellCardCheckBox" + OXFORD).Checked = true;
            Click(screen, "SellButton");
            TotalSellAnswerMessage answer = peer.Receive<TotalSellAnswerMessage>();
            Assert.Equal(new List<int> { REGENT, OXFORD }, answer.Properties);
            // Each chosen card has one entry in SellingList, in the same order as Properties.
            Assert.Equal(new List<int> { 1, 1 }, answer.SellingList);
            // The screen closes as soon as the answer is sent, before the server replies.
            Assert.False(screen.Visible);

            // the server passes the sale on to all
            peer.Send(new TotalSellAnswerMessage(answer.Properties, answer.SellingList) { UserID = OWN_ID });
            PumpUntil(() => CardOf(gui, OXFORD).OwnerID == PropertyCard.BANK, "the sale");
            Assert.Equal(PropertyCard.BANK, CardOf(gui, REGENT).OwnerID);
            // The two sales together bring 300: -170 + 300 = 130.
            Assert.Equal(130, me.Money);
        });
    }
}
