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
/// The GUI tests' shared helpers: pumping the message loop, reaching into the game window, and the game window
/// built as the program builds it, joined against a LoopbackPeer that plays the game server.
/// </summary>
internal static class GameWindow
{
    /// <summary>
    /// Ids and keys are kept distinct so a mix-up between them fails an assertion; Third's key 103
    /// is written inline.
    /// </summary>
    public const int OWN_ID = 1;
    public const int OTHER_ID = 2;
    public const int THIRD_ID = 3;
    public const int OWN_PK = 101;
    public const int OTHER_PK = 102;

    /// <summary>Pumps Application.DoEvents until a_Condition holds; fails naming a_What after a_TimeoutMs.</summary>
    public static void PumpUntil(Func<bool> a_Condition, string a_What = "the condition", int a_TimeoutMs = 10000)
    {
        // The deadline is computed once in UTC, so clock changes do not stretch it.
        DateTime l_End = DateTime.UtcNow.AddMilliseconds(a_TimeoutMs);
        // A condition that already holds returns without pumping at all.
        while (!a_Condition())
        {
            Assert.True(DateTime.UtcNow < l_End, "timed out waiting for " + a_What + " (" + a_TimeoutMs + " ms)");
            Application.DoEvents();
            // The short sleep keeps the loop from spinning a core between pumps.
            Thread.Sleep(10);
        }
    }

    public static GameBusinessLogic LogicOf(MainForm a_Form)
    {
        // The field is reached by its private name, so renaming it makes GetField return null and
        // every test fail here.
        FieldInfo l_Field = typeof(MainForm).GetField("m_GameBusinessLogic", BindingFlags.NonPublic | BindingFlags.Instance);
        return (GameBusinessLogic)l_Field.GetValue(a_Form);
    }

    public static GUIModule GuiOf(MainForm a_Form)
    {
        return LogicOf(a_Form).m_GUIModule;
    }

    public static IEnumerable<Control> AllControls(Control a_Parent)
    {
        // Depth-first, each parent before its children; the controls must not change while this is
        // enumerated.
        foreach (Control l_Child in a_Parent.Controls)
        {
            yield return l_Child;
            foreach (Control l_GrandChild in AllControls(l_Child))
            {
                yield return l_GrandChild;
            }
        }
    }

    /// <summary>The first control of type T named a_Name anywhere under a_Parent.</summary>
    public static T Find<T>(Control a_Parent, string a_Name) where T : Control
    {
        // First throws when nothing matches, so a renamed control fails loudly.
        return a_Parent.Controls.Find(a_Name, true).OfType<T>().First();
    }

    /// <summary>Clicks a control as the mouse does (Control.OnClick).</summary>
    public static void Click(Control a_Control)
    {
        // OnClick is protected, and invoking it raises Click on controls without PerformClick,
        // such as a PictureBox.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(a_Control, new object[] { EventArgs.Empty });
    }

    /// <summary>Waits for the button named a_Name under a_Parent to show, then presses it.</summary>
    public static void Click(Control a_Parent, string a_Name)
    {
        Control l_Button = Find<Control>(a_Parent, a_Name);
        // Button.PerformClick does nothing while the button cannot be selected, so its visibility
        // is awaited first.
        PumpUntil(() => l_Button.Visible, a_Name);
        ((IButtonControl)l_Button).PerformClick();
    }

    /// <summary>
    /// Answers each message box with OK, as the player does, until the returned timer is disposed (a box waits for OK,
    /// as a message box does); a_Told gets each box's text, a_WhileShown runs while the box is open.
    /// </summary>
    public static IDisposable AnswerBoxes(List<string> a_Told, Action a_WhileShown = null)
    {
        // A Forms timer ticks on the creating thread's message loop, so it also fires inside a
        // modal box's own loop.
        System.Windows.Forms.Timer l_Answer = new System.Windows.Forms.Timer { Interval = 50 };
        l_Answer.Tick += (a_Sender, a_Args) =>
        {
            // A snapshot is taken because pressing OK closes the box and changes OpenForms.
            foreach (MoneypolyBox l_Box in Application.OpenForms.OfType<MoneypolyBox>().Where(a_Box => a_Box.Visible).ToList())
            {
                // The box is still open here, before its text is read and OK is pressed.
                a_WhileShown?.Invoke();
                a_Told.Add(Find<Label>(l_Box, "Label1").Text);
                Click(l_Box, "moneypolyButton1");
            }
        };
        l_Answer.Start();
        return l_Answer;
    }

    /// <summary>The server's game with this player (id 1, the owner, token 1, "Me") in it.</summary>
    public static GameModule NewServerGame()
    {
        GameModule l_Server = new GameModule(true, false);
        l_Server.AddPlayer(OWN_ID, OWN_PK, "Me", 1, 0, 0, 0, 0, 0);
        return l_Server;
    }

    /// <summary>
    /// Opens the game window (game 7) against the peer and joins: this player joins a_Server (NewServerGame()
    /// when null), then "Other" (id 2, token 2) and, when asked, "Third" (id 3, token 3).
    /// </summary>
    public static MainForm Join(LoopbackPeer a_Peer, GameModule a_Server = null, bool a_WithThird = false)
    {
        PersonalDetails.PlayerName = "Me";
        PersonalDetails.PlayerPK = OWN_PK;
        // The own player id is static, so one test's id does not leak into the next.
        Message.m_OwnPlayerID = 0;
        MainForm l_Form = new MainForm(7, OWN_PK, "127.0.0.1", a_Peer.Port, false, false);
        GUIModule l_Gui = GuiOf(l_Form);

        HelloMessage l_Hello = a_Peer.Receive<HelloMessage>();
        Assert.Equal(7, l_Hello.GameId);
        Assert.Equal("Me", l_Hello.PlayerName);

        a_Peer.Send(new GamePortMessage(a_Peer.Port, OWN_ID, false, false));
        a_Peer.Send(new GameJoinAnswerMessage(a_Server ?? NewServerGame(), true));
        // Other connects after the join answer, into a game that holds only "Me".
        a_Peer.Send(new UserConnectedMessage(OTHER_ID, OTHER_PK, "Other", 2, 0, 0, 0, 0, 0));
        if (a_WithThird)
        {
            a_Peer.Send(new UserConnectedMessage(THIRD_ID, 103, "Third", 3, 0, 0, 0, 0, 0));
        }
        PumpUntil(() => l_Gui.Players.Count == (a_WithThird ? 3 : 2), "the players");
        return l_Form;
    }

    /// <summary>Stops the game window's connection and closes it and every other open form.</summary>
    public static void Close(MainForm a_Form)
    {
        if (!a_Form.IsDisposed)
        {
            // The connection is stopped before the window goes, so nothing arrives into a disposed
            // form.
            LogicOf(a_Form).UnInitialize();
            a_Form.Dispose();
        }
        // A copy is taken because Dispose removes forms from OpenForms.
        foreach (Form l_Open in Application.OpenForms.Cast<Form>().ToList())
        {
            l_Open.Dispose();
        }
        Application.DoEvents();
    }

    /// <summary>Runs a_Test on the game window that Join opens against a new peer, then closes the window.</summary>
    public static void Run(Action<LoopbackPeer, MainForm> a_Test)
    {
        Run(a_Peer => Join(a_Peer), a_Test);
    }

    /// <summary>Runs a_Test on the game window that a_Open opens against a new peer, then closes the window.</summary>
    public static void Run(Func<LoopbackPeer, MainForm> a_Open, Action<LoopbackPeer, MainForm> a_Test)
    {
        // The peer outlives the window, since Close runs in the finally inside this using block.
        using (LoopbackPeer l_Peer = new LoopbackPeer())
        {
            MainForm l_Form = a_Open(l_Peer);
            try
            {
                a_Test(l_Peer, l_Form);
            }
            finally
            {
                Close(l_Form);
            }
        }
    }
}
