/*
 * Holds one shared Newtonsoft.Json settings object and two converters that turn the ModelType and
 * RecognitionSource enums into fixed JSON strings and back. Parsing and serializing both use
 * Settings, so both directions apply the same rules. Each converter matches its strings exactly,
 * case included. It throws on any other text or enum value. A JSON null token becomes null for the
 * nullable enum targets.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TestLUIS
{
    internal static class Converter
    {
        /// <summary>
        /// Ignore stops "$"-prefixed keys from being read as metadata, so they bind as ordinary
        /// properties. DateParseHandling.None keeps date-like strings as strings until a DateTime
        /// target uses the ISO converter, which assumes UTC when no offset is present.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                ModelTypeConverter.Singleton,
                RecognitionSourceConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            }
        };
    }

    internal class ModelTypeConverter : JsonConverter
    {
        /// <summary>
        /// Claims both the plain and the nullable enum type, so one instance serves properties of
        /// either kind.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ModelType) || t == typeof(ModelType?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // Returning null before reading a string is how a nullable ModelType receives a JSON
            // null.
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "Entity Extractor":
                    return ModelType.EntityExtractor;
                // Empty maps to this exact single-character literal, and WriteJson writes the same
                // literal back.
                case "}":
                    return ModelType.Empty;
            }
            // Any unlisted string, such as a different casing of "Entity Extractor", fails the
            // whole deserialization.
            throw new Exception("Cannot unmarshal type ModelType");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            // The unboxing cast works for a nullable value too, because a non-null boxed nullable
            // is stored as the plain enum.
            var value = (ModelType)untypedValue;
            switch (value)
            {
                case ModelType.EntityExtractor:
                    serializer.Serialize(writer, "Entity Extractor");
                    return;
                case ModelType.Empty:
                    serializer.Serialize(writer, "}");
                    return;
            }
            throw new Exception("Cannot marshal type ModelType");
        }

        /// <summary>
        /// The converter keeps no state, so Settings can reuse this single instance.
        /// </summary>
        public static readonly ModelTypeConverter Singleton = new ModelTypeConverter();
    }

    internal class RecognitionSourceConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(RecognitionSource) || t == typeof(RecognitionSource?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            // "model" is the only accepted text, so any other source string throws.
            if (value == "model")
            {
                return RecognitionSource.Model;
            }
            throw new Exception("Cannot unmarshal type RecognitionSource");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (RecognitionSource)untypedValue;
            // Model is the only member, so the throw below is reached only by an out-of-range cast
            // value.
            if (value == RecognitionSource.Model)
            {
                serializer.Serialize(writer, "model");
                return;
            }
            throw new Exception("Cannot marshal type RecognitionSource");
        }

        public static readonly RecognitionSourceConverter Singleton = new RecognitionSourceConverter();
    }
}
