/*
 * Drives Form1 from xUnit against the LuisServer listener, which is started once for the "Form"
 * collection on a free loopback port that LUIS_ENDPOINT names. The tests expect the form and
 * Form1.Main2 to call that endpoint, as the down-service test shows by swapping it. Clicks go
 * through OnClick, and messages are pumped until an answer appears. The environment variable and
 * Console.Out are process-wide, so these tests share one collection and run in it one after
 * another.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LuisStandIn;
using Newtonsoft.Json.Linq;
using TestLUIS;
using Xunit;

// The LUIS stand-in on a free loopback port, with LUIS_ENDPOINT pointing at it.
public class LuisServerFixture : IDisposable
{
    private readonly HttpListener server;

    public LuisServerFixture()
    {
        Endpoint = FreeEndpoint();
        server = LuisServer.Start(Endpoint);
        Environment.SetEnvironmentVariable("LUIS_ENDPOINT", Endpoint);
    }

    public string Endpoint { get; }

    // An endpoint on a loopback port that nothing listens on.
    public static string FreeEndpoint()
    {
        // Port 0 lets the system pick a free port, and stopping the probe at once leaves that port
        // unused when it is returned.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var endpoint = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        return endpoint;
    }

    public void Dispose()
    {
        // Closing the listener makes GetContext fail while IsListening is false, which ends the
        // accept thread.
        server.Close();
        Environment.SetEnvironmentVariable("LUIS_ENDPOINT", null);
    }
}

[CollectionDefinition("Form")]
public class FormCollection : ICollectionFixture<LuisServerFixture>
{
}

[Collection("Form")]
public class FormTests
{
    private readonly LuisServerFixture luis;

    public FormTests(LuisServerFixture luis)
    {
        this.luis = luis;
    }

    // The form, with its answers arriving on this thread as under Application.Run.
    private static Form1 ShowForm()
    {
        // With this context, awaits in the form's handlers resume on this thread, but only when
        // messages are pumped, as WaitFor does.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        var form = new Form1();
        form.Show();
        return form;
    }

    private static void Click(Control button)
    {
        // OnClick is protected, so it is reached through reflection. The call dispatches
        // virtually, so overrides run and the Click handlers fire without a mouse event.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
    }

    private static string SendQuery(Form1 form, string query)
    {
        // The input box is the one TextBox other than the output; Single throws if the form has
        // any other number of them.
        form.Controls.OfType<TextBox>().Single(box => box != form.TextBoxOutput1).Text = query;
        // Emptying the output first lets WaitFor tell the new answer apart from earlier text.
        form.TextBoxOutput1.Text = "";
        Click(form.CheckBoxSendQuery);
        Assert.Equal("", form.TextBoxOutput1.Text); // the form is free while the request is under way
        WaitFor(() => form.TextBoxOutput1.Text != "");
        return form.TextBoxOutput1.Text;
    }

    private static void WaitFor(Func<bool> done)
    {
        // Polls every 20 ms, for at most 20000 ms or about 1000 rounds. On timeout it returns
        // quietly, and the caller's assertion fails instead.
        for (var waited = 0; waited < 20000 && !done(); waited += 20)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    private static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines);
    }

    [Fact]
    public void StartScreenShowsTheFourButtonsAndBothBoxes()
    {
        using (var form = ShowForm())
        {
            Assert.Equal(new[] { "SPANISH", "ENGLISH", "TEST", "SEND QUERY" },
                new[] { form.CheckBoxSpanish, form.CheckBoxEnglish, form.CheckBoxTest, form.CheckBoxSendQuery }.Select(button => button.Text));
            Assert.Equal("...", form.TextBoxOutput1.Text);
            Assert.Contains(form.Controls.OfType<TextBox>(), box => box.Text == "INPUTQUERY");
        }
    }

    [Fact]
    public void LanguageButtonsSwitchTheLanguage()
    {
        using (var form = ShowForm())
        {
            Click(form.CheckBoxEnglish);
            Assert.Equal("Language: ENGLISH", form.TextBoxOutput1.Text);
            Assert.Equal("ENGLISH", form.language);
            Click(form.CheckBoxSpanish);
            Assert.Equal("Language: SPANISH", form.TextBoxOutput1.Text);
            Assert.Equal("SPANISH", form.language);
        }
    }

    [Fact]
    public void SendQueryInSpanishShowsWhoWhatAndWhenWithEachWordsPartOfSpeech()
    {
        using (var form = ShowForm())
        {
            // Traced through LuisServer.Tag: amable ends in "ble", so it is ADJ. compra follows an
            // ADJ with no adjective ending and no verb seen yet, so it is VERB. grandes comes
            // after the verb, so it is ADJ, and mañana is a TIME word, so it starts Cuando.
            Assert.Equal(Lines("QUERY: El cliente amable compra las pizzas grandes mañana", "",
                "Quien? El cliente amable", "DESC: (El|ART) (cliente|SUST) (amable|ADJ) ", "",
                "Que? compra las pizzas grandes", "DESC: (compra|VERB) (las|ART) (pizzas|SUST) (grandes|ADJ) ", "",
                "Cuando? mañana"), SendQuery(form, "El cliente amable compra las pizzas grandes mañana"));

            // Cuando starts at the TIME word tarde and steps back over la (ART) and por (PREP).
            // rápidamente is ADV by its -mente ending.
            Assert.Equal(Lines("QUERY: El administrador del sistema cambia los datos y las claves rápidamente por la tarde", "",
                "Quien? El administrador del sistema", "DESC: (El|ART) (administrador|SUST) (del|PREP) (sistema|SUST) ", "",
                "Que? cambia los datos y las claves rápidamente",
                "DESC: (cambia|VERB) (los|ART) (datos|SUST) (y|CONJ) (las|ART) (claves|SUST) (rápidamente|ADV) ", "",
                "Cuando? por la tarde"), SendQuery(form, "El administrador del sistema cambia los datos y las claves rápidamente por la tarde"));
        }
    }

    [Fact]
    public void SendQueryWithAnEmptyInputLeavesTheSectionsEmpty()
    {
        using (var form = ShowForm())
        {
            // An empty query has no words, so no entity comes back, yet every heading is still
            // shown.
            Assert.Equal(Lines("QUERY: ", "", "Quien? ", "DESC: ", "", "Que? ", "DESC: ", "", "Cuando? "), SendQuery(form, ""));
        }
    }

    [Fact]
    public void SendQueryInEnglishShowsTheRawAnswer()
    {
        using (var form = ShowForm())
        {
            Click(form.CheckBoxEnglish);
            // The is ART, customer follows it as SUST, and orders becomes the verb, so Quien holds
            // customer.
            var answer = JObject.Parse(SendQuery(form, "The customer orders pizza today"));
            Assert.Equal("The customer orders pizza today", (string)answer["query"]);
            Assert.Equal("customer", (string)answer["prediction"]["entities"]["QuienEntity"][0]["SUST"][0]);
        }
    }

    [Fact]
    public void TestButtonCreatesAnAppAndPrintsThePredictionOfMain2sQuery()
    {
        var console = new StringWriter();
        var standardOutput = Console.Out;
        Console.SetOut(console);
        try
        {
            using (var form = ShowForm())
            {
                Click(form.CheckBoxTest);
                WaitFor(() => console.ToString().TrimEnd().EndsWith("}"));
            }
        }
        finally
        {
            Console.SetOut(standardOutput);
        }
        var output = console.ToString();
        Assert.StartsWith("KOKO", output);
        // The JSON starts at the first brace after the KOKO prefix. The spans come from Main2's
        // query, not from the input box, which still holds INPUTQUERY.
        var entities = JObject.Parse(output.Substring(output.IndexOf('{')))["prediction"]["entities"]["$instance"];
        Assert.Equal("El administrador", (string)entities["QuienEntity"][0]["text"]);
        Assert.Equal("cambia los datos", (string)entities["QueEntity"][0]["text"]);
    }

    [Fact]
    public void SendQueryAndTestShowTheErrorWhenTheServiceIsDown()
    {
        var down = LuisServerFixture.FreeEndpoint();
        // Gives the exact message the form should show when the request is refused.
        var error = Assert.Throws<WebException>(() => new WebClient().DownloadString(down)).Message;
        var console = new StringWriter();
        var standardOutput = Console.Out;
        Environment.SetEnvironmentVariable("LUIS_ENDPOINT", down);
        try
        {
            // Run before Console is redirected, so anything Main2 writes stays out of the captured
            // text.
            var testError = Assert.ThrowsAnyAsync<Exception>(Form1.Main2).Result.Message;
            Console.SetOut(console);
            using (var form = ShowForm())
            {
                Assert.Equal(error, SendQuery(form, "El cliente compra pizzas"));
                console.GetStringBuilder().Clear();
                Click(form.CheckBoxTest);
                WaitFor(() => console.ToString() != "");
                Assert.Equal(testError + Environment.NewLine, console.ToString());
            }
        }
        finally
        {
            Console.SetOut(standardOutput);
            // Restoring the fixture's endpoint lets later tests in the collection reach the
            // listener.
            Environment.SetEnvironmentVariable("LUIS_ENDPOINT", luis.Endpoint);
        }
    }
}
