/*
 * Writes a PredictionResponse back to JSON with the same shared settings.
 */
using Newtonsoft.Json;

namespace TestLUIS
{
    public static class Serialize
    {
        public static string ToJson(this PredictionResponse self) => JsonConvert.SerializeObject(self, TestLUIS.Converter.Settings);
    }
}
