using Newtonsoft.Json;

namespace TestLUIS
{
    public static class Serialize
    {
        public static string ToJson(this Welcome5 self) => JsonConvert.SerializeObject(self, TestLUIS.Converter.Settings);
    }
}
