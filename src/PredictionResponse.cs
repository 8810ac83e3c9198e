/*
 * Models the JSON answer of a LUIS prediction as classes that Newtonsoft.Json fills by the names
 * in the JsonProperty attributes, not by the C# names. PredictionResponse holds the query and a
 * Prediction, and the Prediction holds the top intent, the intents and an Entities object. Each
 * word-level list appears twice: once as plain strings under its tag, and once under "$instance"
 * as ArTe, AdJe or AdVe records that carry the word's position, score and model data. JSON members
 * that have no matching property are skipped under Newtonsoft's default settings.
 */
using System;

using Newtonsoft.Json;

namespace TestLUIS
{
    public class PredictionResponse
    {
        [JsonProperty("query")]
        public string Query { get; set; }

        [JsonProperty("prediction")]
        public Prediction Prediction { get; set; }
    }

    public class Prediction
    {
        [JsonProperty("topIntent")]
        public string TopIntent { get; set; }

        [JsonProperty("intents")]
        public Intents Intents { get; set; }

        [JsonProperty("entities")]
        public Entities Entities { get; set; }
    }

    public class Entities
    {
        [JsonProperty("CuandoEntity")]
        public CuandoEntity[] CuandoEntity { get; set; }

        [JsonProperty("QueEntity")]
        public QueEntity[] QueEntity { get; set; }

        [JsonProperty("QuienEntity")]
        public QuienEntity[] QuienEntity { get; set; }

        [JsonProperty("ARTe")]
        public string[] ArTe { get; set; }

        [JsonProperty("ADJe")]
        public string[] AdJe { get; set; }

        [JsonProperty("ADVe")]
        public string[] AdVe { get; set; }

        [JsonProperty("VERBe")]
        public string[] VerBe { get; set; }

        [JsonProperty("SUSTe")]
        public string[] SusTe { get; set; }

        [JsonProperty("PREPe")]
        public string[] PrePe { get; set; }

        [JsonProperty("CONJe")]
        public string[] ConJe { get; set; }

        /// <summary>
        /// "$instance" is not a valid C# name, so the attribute maps it onto Instance, which holds
        /// the positions of the entities listed above.
        /// </summary>
        [JsonProperty("$instance")]
        public EntitiesInstance Instance { get; set; }
    }

    /// <summary>
    /// This class has no members, so any fields a Cuando entry has are dropped on reading, and only
    /// the number of entries in the array is kept.
    /// </summary>
    public class CuandoEntity
    {
    }

    /// <summary>
    /// Each key here maps to position records rather than strings. ADJe and ADVe have no property
    /// in this class, so those "$instance" lists are skipped on reading.
    /// </summary>
    public class EntitiesInstance
    {
        [JsonProperty("CuandoEntity")]
        public ArTe[] CuandoEntity { get; set; }

        [JsonProperty("QueEntity")]
        public ArTe[] QueEntity { get; set; }

        [JsonProperty("QuienEntity")]
        public ArTe[] QuienEntity { get; set; }

        [JsonProperty("ARTe")]
        public ArTe[] ArTe { get; set; }

        [JsonProperty("VERBe")]
        public ArTe[] VerBe { get; set; }

        [JsonProperty("SUSTe")]
        public ArTe[] SusTe { get; set; }

        [JsonProperty("PREPe")]
        public ArTe[] PrePe { get; set; }

        [JsonProperty("CONJe")]
        public ArTe[] ConJe { get; set; }
    }

    /// <summary>
    /// Position record for one matched span of the query, used by most of the tag lists here; AdJe
    /// and AdVe repeat its members exactly.
    /// </summary>
    public class ArTe
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// In the answers LuisServer builds, Text equals Query.Substring(StartIndex, Length). For
        /// example, "El cliente" in "El cliente compra" gives 0 and 10.
        /// </summary>
        [JsonProperty("startIndex")]
        public long StartIndex { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("modelTypeId")]
        public long ModelTypeId { get; set; }

        /// <summary>
        /// This value is read and written as a string such as "Entity Extractor", not as a number;
        /// JsonModelTests expects an unknown string to make reading fail.
        /// </summary>
        [JsonProperty("modelType")]
        public ModelType ModelType { get; set; }

        /// <summary>
        /// Ignore leaves the array null when the JSON gives null, and omits the member when a null
        /// array is written.
        /// </summary>
        [JsonProperty("recognitionSources", NullValueHandling = NullValueHandling.Ignore)]
        public RecognitionSource[] RecognitionSources { get; set; }
    }
    /// <summary>
    /// Same members as ArTe, kept as a separate type for the ADJ position lists of
    /// QueEntityInstance.
    /// </summary>
    public class AdJe
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("startIndex")]
        public long StartIndex { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("modelTypeId")]
        public long ModelTypeId { get; set; }

        [JsonProperty("modelType")]
        public ModelType ModelType { get; set; }

        [JsonProperty("recognitionSources", NullValueHandling = NullValueHandling.Ignore)]
        public RecognitionSource[] RecognitionSources { get; set; }
    }
    /// <summary>
    /// Same members as ArTe, kept as a separate type for the ADV position lists of
    /// QueEntityInstance.
    /// </summary>
    public class AdVe
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("startIndex")]
        public long StartIndex { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("modelTypeId")]
        public long ModelTypeId { get; set; }

        [JsonProperty("modelType")]
        public ModelType ModelType { get; set; }

        [JsonProperty("recognitionSources", NullValueHandling = NullValueHandling.Ignore)]
        public RecognitionSource[] RecognitionSources { get; set; }
    }

    /// <summary>
    /// One Que entry holds the words of that span grouped by tag, in query order. A tag with no
    /// words in the span is absent from the JSON, so its array stays null.
    /// </summary>
    public class QueEntity
    {
        [JsonProperty("VERB")]
        public string[] Verb { get; set; }

        [JsonProperty("SUST")]
        public string[] Sust { get; set; }

        [JsonProperty("PREP")]
        public string[] Prep { get; set; }

        [JsonProperty("CONJ")]
        public string[] Conj { get; set; }

        [JsonProperty("ART")]
        public string[] Art { get; set; }

        [JsonProperty("ADJ")]
        public string[] Adj { get; set; }

        [JsonProperty("ADV")]
        public string[] Adv { get; set; }

        /// <summary>
        /// Positions of the same words, keyed by the same tags.
        /// </summary>
        [JsonProperty("$instance")]
        public QueEntityInstance Instance { get; set; }
    }

    public class QueEntityInstance
    {
        [JsonProperty("VERB")]
        public ArTe[] Verb { get; set; }

        [JsonProperty("SUST")]
        public ArTe[] Sust { get; set; }

        [JsonProperty("PREP")]
        public ArTe[] Prep { get; set; }

        [JsonProperty("CONJ")]
        public ArTe[] Conj { get; set; }

        [JsonProperty("ART")]
        public ArTe[] Art { get; set; }

        /// <summary>
        /// The ADJ and ADV positions use AdJe and AdVe, which have the same members as ArTe.
        /// </summary>
        [JsonProperty("ADJ")]
        public AdJe[] Adj { get; set; }

        [JsonProperty("ADV")]
        public AdVe[] Adv { get; set; }
    }
}
