/*
 * Checks that ParsedJSON.FromJson and ToJson turn ModelType and RecognitionSource to and from
 * their JSON strings, and that they fail on values outside the known set.
 */
using System;
using TestLUIS;
using Xunit;

public class JsonModelTests
{
    /// <summary>
    /// MODEL and SOURCE are placeholders that each case replaces before parsing.
    /// </summary>
    private const string Answer = "{\"query\":\"q\",\"prediction\":{\"entities\":{\"$instance\":{\"QuienEntity\":[{\"type\":\"QuienEntity\","
        + "\"text\":\"q\",\"modelType\":\"MODEL\",\"recognitionSources\":[\"SOURCE\"]}]}}}}";

    private static string WithInstance(ModelType modelType, RecognitionSource source)
    {
        var instance = new ArTe { ModelType = modelType, RecognitionSources = new[] { source } };
        return new PredictionResponse { Prediction = new Prediction { Entities = new Entities { Instance = new EntitiesInstance { QuienEntity = new[] { instance } } } } }.ToJson();
    }

    [Fact]
    public void ConvertersMapModelTypeAndRecognitionSourceBothWaysAndRejectUnknownValues()
    {
        // Each pair is a JSON string and the enum value it must read as and write back to; "}"
        // pairs with ModelType.Empty.
        foreach (var pair in new[] { Tuple.Create("Entity Extractor", ModelType.EntityExtractor), Tuple.Create("}", ModelType.Empty) })
        {
            var instance = ParsedJSON.FromJson(Answer.Replace("MODEL", pair.Item1).Replace("SOURCE", "model")).Prediction.Entities.Instance.QuienEntity[0];
            Assert.Equal(pair.Item2, instance.ModelType);
            Assert.Equal(new[] { RecognitionSource.Model }, instance.RecognitionSources);
            Assert.Contains("\"modelType\":\"" + pair.Item1 + "\",\"recognitionSources\":[\"model\"]", WithInstance(pair.Item2, RecognitionSource.Model));
        }

        // Unknown strings must fail on reading.
        Assert.ThrowsAny<Exception>(() => ParsedJSON.FromJson(Answer.Replace("MODEL", "Prebuilt").Replace("SOURCE", "model")));
        Assert.ThrowsAny<Exception>(() => ParsedJSON.FromJson(Answer.Replace("MODEL", "}").Replace("SOURCE", "rule")));
        // An enum value of 7, outside the defined ones, must fail on writing.
        Assert.ThrowsAny<Exception>(() => WithInstance((ModelType)7, RecognitionSource.Model));
        Assert.ThrowsAny<Exception>(() => WithInstance(ModelType.Empty, (RecognitionSource)7));
    }
}
