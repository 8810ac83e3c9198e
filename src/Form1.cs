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
            InitializeComponent();
        }

        // The LUIS endpoint: LUIS_ENDPOINT from the environment, read each time a URL is built.
        public static string Endpoint => Environment.GetEnvironmentVariable("LUIS_ENDPOINT") ?? "https://luis-resource.example/";

        public async static Task Main2()
        {
            var key = "YOUR_LUIS_KEY";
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
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(prediction, Newtonsoft.Json.Formatting.Indented));

        }

        public TextBox TextBoxOutput1 = new TextBox();
        public CheckBox CheckBox001 = new CheckBox();
        public CheckBox CheckBox002 = new CheckBox();
        public CheckBox CheckBox003 = new CheckBox();
        public CheckBox CheckBox004 = new CheckBox();
        private TextBox TextBoxInput1 = new TextBox();

        public bool inTraining = false;

        public bool loggedIn = false;

        public string language = "SPANISH";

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
            System.Drawing.Font currentFont = new System.Drawing.Font("Times New Roman", 18, FontStyle.Bold);
            TextBoxOutput1.Font = currentFont;
            Controls.Add(TextBoxOutput1);
            TextBoxInput1.Location = new Point(10, 300);
            TextBoxInput1.Size = new Size(200, 250);
            TextBoxInput1.Multiline = true;
            Controls.Add(TextBoxInput1);
            TextBoxInput1.Text = "INPUTQUERY";
            CheckBox001.Appearance = Appearance.Button;
            CheckBox001.Location = new Point(10, 120);
            CheckBox001.Size = new Size(170, 25);
            CheckBox001.Text = "SPANISH";
            CheckBox001.TextAlign =  ContentAlignment.MiddleCenter;
            CheckBox001.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBox001);
            CheckBox002.Appearance = Appearance.Button;
            CheckBox002.Location = new Point(10, 150);
            CheckBox002.Size = new Size(170, 25);
            CheckBox002.Text = "ENGLISH";
            CheckBox002.TextAlign = ContentAlignment.MiddleCenter;
            CheckBox002.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBox002);
            CheckBox003.Appearance = Appearance.Button;
            CheckBox003.Location = new Point(10, 180);
            CheckBox003.Size = new Size(170, 25);
            CheckBox003.Text = "TEST";
            CheckBox003.TextAlign = ContentAlignment.MiddleCenter;
            CheckBox003.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBox003);
            CheckBox004.Appearance = Appearance.Button;
            CheckBox004.Location = new Point(10, 210);
            CheckBox004.Size = new Size(170, 25);
            CheckBox004.Text = "SEND QUERY";
            CheckBox004.TextAlign = ContentAlignment.MiddleCenter;
            CheckBox004.CheckState = CheckState.Unchecked;
            Controls.Add(CheckBox004);

            this.CheckBox001.Click += new System.EventHandler(this.checkBox001_Click);
            this.CheckBox002.Click += new System.EventHandler(this.checkBox002_Click);
            this.CheckBox003.Click += new System.EventHandler(this.checkBox003_Click);
            this.CheckBox004.Click += new System.EventHandler(this.checkBox004_Click);

        }
        private async void checkBox001_Click(object sender, EventArgs e)
        {
            TextBoxOutput1.Text = "Language: SPANISH";
            language = "SPANISH";
        }
        private async void checkBox002_Click(object sender, EventArgs e)
        {
            TextBoxOutput1.Text = "Language: ENGLISH";
            language = "ENGLISH";
            inTraining = true;
        }
        private async void checkBox003_Click(object sender, EventArgs e)
        {
            try
            {
                await Main2();
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
        }
        private async void checkBox004_Click(object sender, EventArgs e)
        {

            Console.WriteLine("start");
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            try
            {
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
            using (var webClient = new WebClient())
            {
                if(language == "SPANISH")
                {
                string json = await webClient.DownloadStringTaskAsync(Endpoint + "luis/prediction/v3.0/apps/YOUR_SPANISH_APP_ID/slots/production/predict?verbose=true&show-all-intents=true&log=true&subscription-key=YOUR_LUIS_KEY&query=" + Uri.EscapeDataString(TextBoxInput1.Text));
                    string outString = "";
                    Console.WriteLine("start decode");
                    PredictionResponse dataObject = ParsedJSON.FromJson(json);
                    outString += "QUERY: ";
                    outString += dataObject.Query + Environment.NewLine;

                    
                    outString += Environment.NewLine + "Quien? ";
                    try
                    {
                        outString += dataObject.Prediction.Entities.Instance.QuienEntity[0].Text;
                    }
                    catch { }

                    outString += Environment.NewLine + "DESC: ";
                    List<string> words = new List<string>();
                    List<string> synt = new List<string>();
                    List<long> ind = new List<long>();
                    List<Word> wordlist = new List<Word>();
                    try
                    {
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
                    IOrderedEnumerable<Word> ordered = wordlist.
                    OrderBy(x => x.index);
                    foreach(Word word in ordered)
                    {
                        outString += "(";
                        outString += word.word + "|";
                        outString += word.syntax + ") ";
                    }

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
                    IOrderedEnumerable<Word> orderedQue = wordlistQue.
                    OrderBy(x => x.index);
                    foreach (Word word in orderedQue)
                    {
                        outString += "(";
                        outString += word.word + "|";
                        outString += word.syntax + ") ";
                    }
                    outString += Environment.NewLine;
                    outString += Environment.NewLine + "Cuando? ";
                    try
                    {
                        outString += dataObject.Prediction.Entities.Instance.CuandoEntity[0].Text;
                    }
                    catch { }


                    TextBoxOutput1.Text = outString;
                }else
                {
                    string json = await webClient.DownloadStringTaskAsync(Endpoint + "luis/prediction/v3.0/apps/YOUR_ENGLISH_APP_ID/slots/production/predict?verbose=true&show-all-intents=true&log=true&subscription-key=YOUR_LUIS_KEY&query=" + Uri.EscapeDataString(TextBoxInput1.Text));
                    TextBoxOutput1.Text = json;
                    Console.WriteLine(json);
                    PredictionResponse dataObject = ParsedJSON.FromJson(json);
                }
            }
            }
            catch (WebException e1)
            {
                TextBoxOutput1.Text = e1.Message;
            }
            Console.WriteLine("okokok");

            loggedIn = false;
            inTraining = false;
        }
    }
}
