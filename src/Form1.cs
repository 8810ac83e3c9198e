/*
 * Lets a user type a query, pick a language with toggle buttons and send the query to a LUIS
 * prediction endpoint, showing the result in a read-only text box. Form1_Load builds every control
 * in code and wires the Click handlers, which share state through the language, inTraining and
 * loggedIn fields. SEND QUERY first fires a raw HttpWebRequest, then downloads the prediction JSON
 * with WebClient for the selected language. For SPANISH it parses the JSON and prints entity texts
 * plus sub-entity words in sentence order; otherwise it shows the raw JSON. TEST runs Main2, which
 * creates an app through the authoring client, asks the runtime client for a prediction and writes
 * the result to the console.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Runtime;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring.Models;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Runtime.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net;

namespace TestLUIS
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // The designer code hooks Form1_Load to the Load event here, so the controls declared
            // as fields below only appear once the form has loaded.
            InitializeComponent();
        }

        // The LUIS endpoint: LUIS_ENDPOINT from the environment, read each time a URL is built.
        public static string Endpoint => Environment.GetEnvironmentVariable("LUIS_ENDPOINT") ?? "https://luis-resource.example/";

        /// <summary>
        /// Creates an app with the authoring client, then queries the "Production" slot of that new
        /// app id with a fixed query through the runtime client. Both clients share one credentials
        /// object and one endpoint. Output goes only to the console, and exceptions propagate to
        /// the caller, which is checkBoxTest_Click.
        /// </summary>
        public async static Task Main2()
        {
            var key = "YOUR_LUIS_KEY";
            // Endpoint is read from the environment once here, so both clients use the same value
            // even if LUIS_ENDPOINT changes during the awaits.
            var predictionEndpoint = Endpoint;
            var appName = "Contoso Pizza Company";
            var versionId = "0.1";
            var intentName = "OrderPizzaIntent";

            var credentials = new ApiKeyServiceClientCredentials(key);

            var client = new LUISAuthoringClient(credentials)
            {
                Endpoint = predictionEndpoint
            };

            var newApp = new ApplicationCreateObject
            {
                Culture = "en-us",
                Name = appName,
                InitialVersionId = versionId,
            };
            // The id returned for the new app is the one the prediction call below targets.
            var appId = await client.Apps.AddAsync(newApp);
            Console.WriteLine("KOKO");
            // Create endpoint runtime API client
            var runtimeClient = new LUISRuntimeClient(credentials) { Endpoint = predictionEndpoint };

            // Set the Utterance you want to send to the prediction runtime.
            var request = new PredictionRequest()
            {
                Query = "El administrador cambia los datos"
            };

            var prediction = await runtimeClient.Prediction.GetSlotPredictionAsync(appId, "Production", request);
            // Newtonsoft serializes the whole prediction object with indentation, so nested
            // intents and entities are readable in the console.
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(prediction, Newtonsoft.Json.Formatting.Indented));

        }

        /// <summary>
        /// Controls are created together with the form but get their size, position and text only
        /// in Form1_Load.
        /// </summary>
        public TextBox TextBoxOutput1 = new TextBox();
        public CheckBox CheckBoxSpanish = new CheckBox();
        public CheckBox CheckBoxEnglish = new CheckBox();
        public CheckBox CheckBoxTest = new CheckBox();
        public CheckBox CheckBoxSendQuery = new CheckBox();
        /// <summary>
        /// Its text is the query sent by SEND QUERY after URI escaping.
        /// </summary>
        private TextBox TextBoxInput1 = new TextBox();

        /// <summary>
        /// Set to true by the ENGLISH button and reset to false at the end of each SEND QUERY.
        /// </summary>
        public bool inTraining = false;

        public bool loggedIn = false;

        /// <summary>
        /// Starts as SPANISH, so SEND QUERY uses the Spanish app until ENGLISH is clicked; any
        /// value other than "SPANISH" takes the English branch.
        /// </summary>
        public string language = "SPANISH";

        /// <summary>
        /// Lays out the controls by hand. The four CheckBoxes use Appearance.Button, so they render
        /// as toggle buttons stacked 30 pixels apart at x = 10 (y = 120, 150, 180, 210), left of
        /// the output box at x = 300.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            TextBoxOutput1.Location = new Point(300, 10);
            TextBoxOutput1.Size = new Size(500, 600);
            TextBoxOutput1.Multiline = true;
            TextBoxOutput1.CausesValidation = false;
            TextBoxOutput1.ReadOnly = true;
            TextBoxOutput1.TabIndex = 15;
            TextBoxOutput1.WordWrap = true;
            TextBoxOutput1.Text = "...";
            TextBoxOutput1.Font = new System.Drawing.Font("Times New Roman", 18, FontStyle.Bold);
            Controls.Add(TextBoxOutput1);
            TextBoxInput1.Location = new Point(10, 300);
            TextBoxInput1.Size = new Size(200, 250);
            TextBoxInput1.Multiline = true;
            Controls.Add(TextBoxInput1);
            // This text is what gets sent as the query if the user never edits the box.
            TextBoxInput1.Text = "INPUTQUERY";
            CheckBoxSpanish.Appearance = Appearance.Button;
            CheckBoxSpanish.Location = new Point(10, 120);
            CheckBoxSpanish.Size = new Size(170, 25);
            CheckBoxSpanish.Text = "SPANISH";
            CheckBoxSpanish.TextAlign =  ContentAlignment.MiddleCenter;
            CheckBoxSpanish.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBoxSpanish);
            CheckBoxEnglish.Appearance = Appearance.Button;
            CheckBoxEnglish.Location = new Point(10, 150);
            CheckBoxEnglish.Size = new Size(170, 25);
            CheckBoxEnglish.Text = "ENGLISH";
            CheckBoxEnglish.TextAlign = ContentAlignment.MiddleCenter;
            CheckBoxEnglish.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBoxEnglish);
            CheckBoxTest.Appearance = Appearance.Button;
            CheckBoxTest.Location = new Point(10, 180);
            CheckBoxTest.Size = new Size(170, 25);
            CheckBoxTest.Text = "TEST";
            CheckBoxTest.TextAlign = ContentAlignment.MiddleCenter;
            CheckBoxTest.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBoxTest);
            CheckBoxSendQuery.Appearance = Appearance.Button;
            CheckBoxSendQuery.Location = new Point(10, 210);
            CheckBoxSendQuery.Size = new Size(170, 25);
            CheckBoxSendQuery.Text = "SEND QUERY";
            CheckBoxSendQuery.TextAlign = ContentAlignment.MiddleCenter;
            CheckBoxSendQuery.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBoxSendQuery);

            // Handlers are attached after the controls are added, once per Load, so each click
            // runs its handler exactly once.
            this.CheckBoxSpanish.Click += new System.EventHandler(this.checkBoxSpanish_Click);
            this.CheckBoxEnglish.Click += new System.EventHandler(this.checkBoxEnglish_Click);
            this.CheckBoxTest.Click += new System.EventHandler(this.checkBoxTest_Click);
            this.CheckBoxSendQuery.Click += new System.EventHandler(this.checkBoxSendQuery_Click);

        }
        /// <summary>
        /// Contains no await, so it runs synchronously on the UI thread despite being async.
        /// </summary>
        private async void checkBoxSpanish_Click(object sender, EventArgs e)
        {
            TextBoxOutput1.Text = "Language: SPANISH";
            language = "SPANISH";
        }
        private async void checkBoxEnglish_Click(object sender, EventArgs e)
        {
            TextBoxOutput1.Text = "Language: ENGLISH";
            language = "ENGLISH";
            // Unlike the SPANISH button, this also raises inTraining.
            inTraining = true;
        }
        private async void checkBoxTest_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from Main2, including service errors, is caught and printed to the
                // console, so it never reaches the UI thread.
                await Main2();
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
        }
        private async void checkBoxSendQuery_Click(object sender, EventArgs e)
        {

            Console.WriteLine("start");
            // Set process-wide through ServicePointManager before either request, so the WebClient
            // download below also uses TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            try
            {
                // This first request carries a fixed query in its URL; the response is closed
                // right away without reading the body, and its outcome is reported only on the
                // console.
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.
                    Create(Endpoint + "luis/prediction/v3.0/apps/YOUR_SPANISH_APP_ID/slots/production/predict?verbose=true&show-all-intents=true&log=true&subscription-key=YOUR_LUIS_KEY&query=YOUR_QUERY_HERE");
                
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)await myHttpWebRequest.GetResponseAsync();
                myHttpWebResponse.Close();

            }
            
            // Catch and display WebExceptions.
            catch (WebException e1)
            {
                Console.WriteLine("This program is expected to throw WebException on successful run." +
                                    "\n\nException Message :" + e1.Message);
                // ProtocolError means the server answered with an HTTP error status, so
                // e1.Response holds an HttpWebResponse whose code and description can be printed.
                if (e1.Status == WebExceptionStatus.ProtocolError)
                {
                    Console.WriteLine("Status Code : {0}", ((HttpWebResponse)e1.Response).StatusCode);
                    Console.WriteLine("Status Description : {0}", ((HttpWebResponse)e1.Response).StatusDescription);
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }

            try
            {
            // The using block disposes the WebClient after whichever language branch ran.
            using (var webClient = new WebClient())
            {
                if(language == "SPANISH")
                {
                // EscapeDataString makes the typed text safe inside the query string; for example
                // "El administrador cambia" is sent as "El%20administrador%20cambia".
                string json = await webClient.DownloadStringTaskAsync(Endpoint + "luis/prediction/v3.0/apps/YOUR_SPANISH_APP_ID/slots/production/predict?verbose=true&show-all-intents=true&log=true&subscription-key=YOUR_LUIS_KEY&query=" + Uri.EscapeDataString(TextBoxInput1.Text));
                    string outString = "";
                    Console.WriteLine("start decode");
                    // Everything below is appended to outString, which reaches the text box only
                    // once all sections are built.
                    PredictionResponse dataObject = ParsedJSON.FromJson(json);
                    outString += "QUERY: ";
                    outString += dataObject.Query + Environment.NewLine;

                    
                    outString += Environment.NewLine + "Quien? ";
                    // Each lookup has its own empty catch, so if an entity list is null or empty
                    // the lookup throws, only that piece is left blank and the remaining sections
                    // still print. Only the first match, index 0, is ever used.
                    try
                    {
                        // Entities.Instance.QuienEntity holds the whole matched span's text, while
                        // Entities.QuienEntity[0].Instance below holds its labelled sub-entities.
                        outString += dataObject.Prediction.Entities.Instance.QuienEntity[0].Text;
                    }
                    catch { }

                    outString += Environment.NewLine + "DESC: ";
                    List<string> words = new List<string>();
                    List<string> synt = new List<string>();
                    List<long> ind = new List<long>();
                    // Collects words from every sub-entity category into one list so they can be
                    // re-sorted into sentence order by start index.
                    List<Word> wordlist = new List<Word>();
                    try
                    {
                        // A category that is missing makes only its own loop throw; if a loop
                        // fails partway, the words already added stay in the list.
                        foreach (ArTe art in dataObject.Prediction.Entities.QuienEntity[0].Instance.Art)
                        {
                            Word newword = new Word();
                            newword.index = art.StartIndex;
                            newword.syntax = art.Type;
                            newword.word = art.Text;
                            wordlist.Add(newword);
                        }
                    }
                    catch {
                    }
                    try
                    {
                        foreach (ArTe sust in dataObject.Prediction.Entities.QuienEntity[0].Instance.Sust)
                        {
                            Word newword = new Word();
                            newword.index = sust.StartIndex;
                            newword.syntax = sust.Type;
                            newword.word = sust.Text;
                            wordlist.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (ArTe prep in dataObject.Prediction.Entities.QuienEntity[0].Instance.Prep)
                        {
                            Word newword = new Word();
                            newword.index = prep.StartIndex;
                            newword.syntax = prep.Type;
                            newword.word = prep.Text;
                            wordlist.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (AdJe adj in dataObject.Prediction.Entities.QuienEntity[0].Instance.Adj)
                        {
                            Word newword = new Word();
                            newword.index = adj.StartIndex;
                            newword.syntax = adj.Type;
                            newword.word = adj.Text;
                            wordlist.Add(newword);
                        }
                    }
                    catch { }
                    // Sorting by StartIndex restores the order in the query; for example, items
                    // added with indexes 7 then 0 print as the index-0 item first. OrderBy is
                    // stable, so equal indexes keep insertion order: Art, Sust, Prep, Adj.
                    foreach(Word word in wordlist.OrderBy(x => x.index))
                    {
                        outString += "(";
                        outString += word.word + "|";
                        outString += word.syntax + ") ";
                    }

                    // A separate list keeps Que words from mixing with the Quien words already
                    // printed.
                    List<Word> wordlistQue = new List<Word>();
                    outString += Environment.NewLine;

                    outString += Environment.NewLine + "Que? ";
                    try
                    {
                        outString += dataObject.Prediction.Entities.Instance.QueEntity[0].Text;
                    } catch { }
                    outString += Environment.NewLine + "DESC: ";
                    try
                    {
                        // The Que section reads seven categories (Art, Verb, Sust, Conj, Prep,
                        // Adj, Adv), each in its own try, in the same pattern as Quien.
                        foreach (ArTe art in dataObject.Prediction.Entities.QueEntity[0].Instance.Art)
                        {
                            Word newword = new Word();
                            newword.index = art.StartIndex;
                            newword.syntax = art.Type;
                            newword.word = art.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (ArTe verb in dataObject.Prediction.Entities.QueEntity[0].Instance.Verb)
                        {
                            Word newword = new Word();
                            newword.index = verb.StartIndex;
                            newword.syntax = verb.Type;
                            newword.word = verb.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (ArTe sust in dataObject.Prediction.Entities.QueEntity[0].Instance.Sust)
                        {
                            Word newword = new Word();
                            newword.index = sust.StartIndex;
                            newword.syntax = sust.Type;
                            newword.word = sust.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (ArTe conj in dataObject.Prediction.Entities.QueEntity[0].Instance.Conj)
                        {
                            Word newword = new Word();
                            newword.index = conj.StartIndex;
                            newword.syntax = conj.Type;
                            newword.word = conj.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (ArTe prep in dataObject.Prediction.Entities.QueEntity[0].Instance.Prep)
                        {
                            Word newword = new Word();
                            newword.index = prep.StartIndex;
                            newword.syntax = prep.Type;
                            newword.word = prep.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (AdJe adj in dataObject.Prediction.Entities.QueEntity[0].Instance.Adj)
                        {
                            Word newword = new Word();
                            newword.index = adj.StartIndex;
                            newword.syntax = adj.Type;
                            newword.word = adj.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    try
                    {
                        foreach (AdVe adv in dataObject.Prediction.Entities.QueEntity[0].Instance.Adv)
                        {
                            Word newword = new Word();
                            newword.index = adv.StartIndex;
                            newword.syntax = adv.Type;
                            newword.word = adv.Text;
                            wordlistQue.Add(newword);
                        }
                    }
                    catch { }
                    // Same ordering rule as above, applied only to the Que words.
                    foreach (Word word in wordlistQue.OrderBy(x => x.index))
                    {
                        outString += "(";
                        outString += word.word + "|";
                        outString += word.syntax + ") ";
                    }
                    outString += Environment.NewLine;
                    // Cuando prints only the matched text, with no DESC line of sub-entities.
                    outString += Environment.NewLine + "Cuando? ";
                    try
                    {
                        outString += dataObject.Prediction.Entities.Instance.CuandoEntity[0].Text;
                    }
                    catch { }


                    // Replaces any earlier text, such as the "Language:" message, with the fully
                    // built result.
                    TextBoxOutput1.Text = outString;
                }else
                {
                    // The English app's raw JSON is shown and logged before parsing, so the box
                    // shows the response even if FromJson throws.
                    string json = await webClient.DownloadStringTaskAsync(Endpoint + "luis/prediction/v3.0/apps/YOUR_ENGLISH_APP_ID/slots/production/predict?verbose=true&show-all-intents=true&log=true&subscription-key=YOUR_LUIS_KEY&query=" + Uri.EscapeDataString(TextBoxInput1.Text));
                    TextBoxOutput1.Text = json;
                    Console.WriteLine(json);
                    PredictionResponse dataObject = ParsedJSON.FromJson(json);
                }
            }
            }
            catch (WebException e1)
            {
                // Only a WebException from either download is caught here and its message shown in
                // the output box; other exception types are not caught at this level.
                TextBoxOutput1.Text = e1.Message;
            }
            Console.WriteLine("okokok");

            // Both flags are cleared after each send once the download has finished or failed with
            // a WebException, whichever language branch ran.
            loggedIn = false;
            inTraining = false;
        }
    }
}
