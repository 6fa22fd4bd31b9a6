/*
 * Serializes Unity vectors through the JsonDotNet.Extras converters and checks the JSON shape: a
 * Keys array naming the components, placed first, then each component's value.
 */
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class VectorConverterTests
{
    static JObject Write(object vector, JsonConverter converter) =>
        JObject.Parse(JsonConvert.SerializeObject(vector, converter));

    [Fact]
    public void WritesKeysArrayFirstNamingTheComponents()
    {
        var vector2 = Write(new Vector2(1, 2), new Vector2Converter());
        var vector3 = Write(new Vector3(1, 2, 3), new Vector3Converter());
        var vector4 = Write(new Vector4(1, 2, 3, 4), new Vector4Converter());

        Assert.Equal(new[] { "x", "y" }, vector2["Keys"].ToObject<string[]>());
        Assert.Equal(new[] { "x", "y", "z" }, vector3["Keys"].ToObject<string[]>());
        Assert.Equal(new[] { "x", "y", "z", "w" }, vector4["Keys"].ToObject<string[]>());
        // Order is checked separately, since indexing a JObject by name ignores it.
        Assert.Equal("Keys", vector3.Properties().First().Name);
        Assert.Equal(3f, vector3.Value<float>("z"));
    }
}
