// Stand-in for the LUIS SDK packages (Authoring, and Runtime v3), which no registry here serves:
// only the members that Form1 calls. They send the service's requests over HTTP to Endpoint,
// with the key in the Ocp-Apim-Subscription-Key header; stubs/LuisServer.cs answers them here.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring.Models;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Runtime.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring
{
    public class ApiKeyServiceClientCredentials
    {
        public ApiKeyServiceClientCredentials(string key)
        {
            Key = key;
        }

        internal string Key { get; }
    }

    // What both clients share: the endpoint, the key, and a JSON POST to a path under the endpoint.
    public abstract class LuisClient
    {
        private readonly ApiKeyServiceClientCredentials credentials;

        protected LuisClient(ApiKeyServiceClientCredentials credentials)
        {
            this.credentials = credentials;
        }

        public string Endpoint { get; set; }

        internal async Task<string> PostAsync(string path, object body)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, Endpoint.TrimEnd('/') + "/" + path)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
                };
                request.Headers.Add("Ocp-Apim-Subscription-Key", credentials.Key);
                var response = await http.SendAsync(request).ConfigureAwait(false);
                // A failing status throws HttpRequestException here, whereas the SDK's clients
                // report errors with their own exception type.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }

    public class LUISAuthoringClient : LuisClient
    {
        public LUISAuthoringClient(ApiKeyServiceClientCredentials credentials) : base(credentials)
        {
            Apps = new AppsOperations(this);
        }

        public AppsOperations Apps { get; }
    }

    public class AppsOperations
    {
        private readonly LuisClient client;

        internal AppsOperations(LuisClient client)
        {
            this.client = client;
        }

        // Creates an app and returns its new id.
        public async Task<Guid> AddAsync(ApplicationCreateObject app)
        {
            var body = new { name = app.Name, culture = app.Culture, initialVersionId = app.InitialVersionId };
            return JsonConvert.DeserializeObject<Guid>(await client.PostAsync("luis/authoring/v3.0-preview/apps/", body).ConfigureAwait(false));
        }
    }
}

namespace Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring.Models
{
    public class ApplicationCreateObject
    {
        public string Culture { get; set; }
        public string Name { get; set; }
        public string InitialVersionId { get; set; }
    }
}

namespace Microsoft.Azure.CognitiveServices.Language.LUIS.Runtime
{
    public class LUISRuntimeClient : LuisClient
    {
        public LUISRuntimeClient(ApiKeyServiceClientCredentials credentials) : base(credentials)
        {
            Prediction = new PredictionOperations(this);
        }

        public PredictionOperations Prediction { get; }
    }

    public class PredictionOperations
    {
        private readonly LuisClient client;

        internal PredictionOperations(LuisClient client)
        {
            this.client = client;
        }

        // The service's answer for the request's query, as parsed JSON.
        public async Task<JToken> GetSlotPredictionAsync(Guid appId, string slotName, PredictionRequest request)
        {
            var path = "luis/prediction/v3.0/apps/" + appId + "/slots/" + slotName + "/predict";
            return JToken.Parse(await client.PostAsync(path, new { query = request.Query }).ConfigureAwait(false));
        }
    }
}

namespace Microsoft.Azure.CognitiveServices.Language.LUIS.Runtime.Models
{
    public class PredictionRequest
    {
        public string Query { get; set; }
    }
}
