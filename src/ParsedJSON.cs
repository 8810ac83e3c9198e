using System;

using Newtonsoft.Json;

namespace TestLUIS
{
    public class ParsedJSON
    {
        public static Welcome5 FromJson(string json) => JsonConvert.DeserializeObject<Welcome5>(json, TestLUIS.Converter.Settings);
    }
}
