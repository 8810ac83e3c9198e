/*
 * Parses prediction JSON into a PredictionResponse using the shared converter settings.
 */
using System;

using Newtonsoft.Json;

namespace TestLUIS
{
    public class ParsedJSON
    {
        public static PredictionResponse FromJson(string json) => JsonConvert.DeserializeObject<PredictionResponse>(json, TestLUIS.Converter.Settings);
    }
}
