/*
 * Declares a Word record with public index, word and syntax fields, plus the two enums that the
 * converters map.
 */
using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring;
using Microsoft.Azure.CognitiveServices.Language.LUIS.Authoring.Models;

namespace TestLUIS
{
    public class Word
    {
        public long index;
        public string word;
        public string syntax;
    }
    public enum ModelType { Empty, EntityExtractor };
    public enum RecognitionSource { Model };
}
