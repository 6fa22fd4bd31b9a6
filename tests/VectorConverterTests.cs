using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class VectorConverterTests
{
    [Fact]
    public void WritesKeysArrayBeforeTheComponents()
    {
        Assert.Equal("{\"Keys\":[\"x\",\"y\"],\"x\":1.0,\"y\":2.0}",
            JsonConvert.SerializeObject(new Vector2(1, 2), new Vector2Converter()));
        Assert.Equal("{\"Keys\":[\"x\",\"y\",\"z\"],\"x\":1.0,\"y\":2.0,\"z\":3.0}",
            JsonConvert.SerializeObject(new Vector3(1, 2, 3), new Vector3Converter()));
        Assert.Equal("{\"Keys\":[\"x\",\"y\",\"z\",\"w\"],\"x\":1.0,\"y\":2.0,\"z\":3.0,\"w\":4.0}",
            JsonConvert.SerializeObject(new Vector4(1, 2, 3, 4), new Vector4Converter()));
    }
}
