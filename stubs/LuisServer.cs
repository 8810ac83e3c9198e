// Stand-in for the LUIS service, which can't be reached from here: an HttpListener that serves
// the prediction endpoint that Form1 and the SDK stand-in call, and app creation in the authoring API.
// Its prediction is a plain stand-in for a trained app: each word of the query is tagged by a small
// word list and the tags around it, and the words are split into Quien, Que and Cuando.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LuisStandIn
{
    public static class LuisServer
    {
        private static readonly Dictionary<string, string> Lexicon = new Dictionary<string, string>();

        private static readonly Regex AdjectiveEnding = new Regex("(bles?|os[oa]s?|al|ales|iv[oa]s?)$");

        private static readonly Regex PredictPath = new Regex("/luis/prediction/v3\\.0/apps/[^/]+/slots/[^/]+/predict$");

        static LuisServer()
        {
            AddWords("ART", "el la los las un una unos unas the an");
            AddWords("PREP", "a al de del en con por para sin sobre entre desde hasta hacia contra of in on to with for from at by");
            AddWords("CONJ", "y e o u ni pero que porque and or but");
            AddWords("ADV", "no sí muy ya bien mal más menos también not very also");
            AddWords("TIME", "hoy ayer mañana ahora luego después siempre nunca tarde pronto lunes martes miércoles jueves viernes sábado domingo today tomorrow yesterday now");
        }

        private static void AddWords(string tag, string words)
        {
            foreach (var word in words.Split(' '))
            {
                Lexicon[word] = tag;
            }
        }

        // Usage: Luis.exe [prefix], e.g. Luis.exe http://127.0.0.1:5000/
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5000/";
            Start(prefix);
            Console.WriteLine("LUIS stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var status = 200;
            string body;
            try
            {
                // The new id is not stored, so the prediction branch below accepts any app id and
                // slot name, where the service answers only for apps it knows. The
                // Ocp-Apim-Subscription-Key header is never checked, where the service refuses a
                // request without a valid key.
                if (request.HttpMethod == "POST" && path.EndsWith("/luis/authoring/v3.0-preview/apps/"))
                {
                    status = 201;
                    body = JsonConvert.SerializeObject(Guid.NewGuid());
                }
                else if (PredictPath.IsMatch(path))
                {
                    // Only the query is read from the URL or the body; options the service
                    // honours, such as verbose or showAllIntents, change nothing here.
                    var query = request.HttpMethod == "GET"
                        ? QueryParameter(request.Url.Query, "query")
                        : JObject.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()).Value<string>("query");
                    body = Predict(query ?? "").ToString(Formatting.None);
                }
                else
                {
                    status = 404;
                    body = JsonConvert.SerializeObject(new { error = new { code = "NotFound", message = path } });
                }
            }
            catch (JsonException e)
            {
                status = 400;
                body = JsonConvert.SerializeObject(new { error = new { code = "BadArgument", message = e.Message } });
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string QueryParameter(string query, string name)
        {
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith(name + "="))
                {
                    return Uri.UnescapeDataString(pair.Substring(name.Length + 1).Replace('+', ' '));
                }
            }
            return null;
        }

        public static JObject Predict(string query)
        {
            var words = Regex.Matches(query, "[\\p{L}\\p{N}]+").Cast<Match>().ToList();
            var tags = new List<string>();
            foreach (var word in words)
            {
                tags.Add(Tag(word.Value.ToLowerInvariant(), tags.LastOrDefault(), tags.Contains("VERB")));
            }

            // Cuando: from the first time word, with the articles and prepositions right before it, to the end.
            var cuando = tags.IndexOf("TIME");
            if (cuando < 0)
            {
                cuando = words.Count;
            }
            while (cuando > 0 && cuando < words.Count && (tags[cuando - 1] == "ART" || tags[cuando - 1] == "PREP"))
            {
                cuando--;
            }
            // Quien: the words before the verb; Que: from the verb to Cuando.
            var verb = tags.IndexOf("VERB", 0, cuando);
            if (verb < 0)
            {
                verb = cuando;
            }

            var entities = new JObject();
            var instances = new JObject();
            AddEntity(entities, instances, "QuienEntity", query, words, tags, 0, verb, true);
            AddEntity(entities, instances, "QueEntity", query, words, tags, verb, cuando, true);
            AddEntity(entities, instances, "CuandoEntity", query, words, tags, cuando, words.Count, false);
            entities["$instance"] = instances;
            // The intent is always None with score 1 whatever the query, where the service scores
            // the intents of the trained app.
            return new JObject
            {
                ["query"] = query,
                ["prediction"] = new JObject
                {
                    ["topIntent"] = "None",
                    ["intents"] = new JObject { ["None"] = new JObject { ["score"] = 1 } },
                    ["entities"] = entities
                }
            };
        }

        private static string Tag(string word, string previous, bool verbSeen)
        {
            string tag;
            if (Lexicon.TryGetValue(word, out tag))
            {
                return tag;
            }
            if (word.EndsWith("mente"))
            {
                return "ADV";
            }
            if (previous != "SUST" && previous != "ADJ")
            {
                return "SUST";
            }
            return AdjectiveEnding.IsMatch(word) || verbSeen ? "ADJ" : "VERB";
        }

        private static void AddEntity(JObject entities, JObject instances, string name, string query,
            List<Match> words, List<string> tags, int from, int to, bool withWords)
        {
            if (from >= to)
            {
                return;
            }
            var entity = new JObject();
            if (withWords)
            {
                var wordInstances = new JObject();
                foreach (var group in Enumerable.Range(from, to - from).GroupBy(i => tags[i]))
                {
                    entity[group.Key] = new JArray(group.Select(i => words[i].Value));
                    wordInstances[group.Key] = new JArray(group.Select(i => Instance(group.Key, query, words[i].Index, words[i].Length)));
                }
                entity["$instance"] = wordInstances;
            }
            entities[name] = new JArray(entity);
            var end = words[to - 1].Index + words[to - 1].Length;
            instances[name] = new JArray(Instance(name, query, words[from].Index, end - words[from].Index));
        }

        private static JObject Instance(string type, string query, int startIndex, int length)
        {
            return new JObject
            {
                ["type"] = type,
                ["text"] = query.Substring(startIndex, length),
                ["startIndex"] = startIndex,
                ["length"] = length,
                ["score"] = 1,
                ["modelTypeId"] = 1,
                ["modelType"] = "Entity Extractor",
                ["recognitionSources"] = new JArray("model")
            };
        }
    }
}
