/*
 * Binds JSON objects whose ART, ADJ, SUST and PREP keys hold string arrays. A "$instance" object
 * holds per-key arrays of ArTe or AdJe items, and an intents object carries a None score.
 */
using Newtonsoft.Json;

namespace TestLUIS
{
    public class QuienEntity
    {
        [JsonProperty("ART")]
        public string[] Art { get; set; }

        [JsonProperty("ADJ")]
        public string[] Adj { get; set; }

        [JsonProperty("SUST")]
        public string[] Sust { get; set; }

        [JsonProperty("PREP")]
        public string[] Prep { get; set; }

        /// <summary>
        /// This key binds as a normal property only because Settings ignores metadata handling.
        /// </summary>
        [JsonProperty("$instance")]
        public QuienEntityInstance Instance { get; set; }
    }

    public class QuienEntityInstance
    {
        [JsonProperty("ART")]
        public ArTe[] Art { get; set; }

        [JsonProperty("ADJ")]
        public AdJe[] Adj { get; set; }

        [JsonProperty("SUST")]
        public ArTe[] Sust { get; set; }

        [JsonProperty("PREP")]
        public ArTe[] Prep { get; set; }
    }

    public class Intents
    {
        [JsonProperty("None")]
        public None None { get; set; }
    }

    public class None
    {
        /// <summary>
        /// A missing score leaves the default of 0.
        /// </summary>
        [JsonProperty("score")]
        public double Score { get; set; }
    }
}
