/*
 * Tests two helpers on their own, without a running scene: the POV-to-direction processor and the
 * colour JSON converter.
 */
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class StandaloneTests
{
    [Fact]
    public void PovProcessorMapsEachEighthToItsDirectionAndAnythingElseToMinusOne()
    {
        var processor = new POVToDirectionProcessor();
        for (int i = 0; i < 8; i++)
        {
            // Multiples of 45 from 0 to 315 give directions 0 to 7.
            Assert.Equal(i, processor.Process(i * 45, null));
        }
        Assert.Equal(-1, processor.Process(30, null));
        // Neither 30 nor 360 is one of those angles, so each gives -1.
        Assert.Equal(-1, processor.Process(360, null));
    }

    [Fact]
    public void ColorJsonRoundTripsAndMissingChannelsReadAsZero()
    {
        var converter = new ColorJsonConverter();
        string json = JsonConvert.SerializeObject(new Color(0.25f, 0.5f, 0.75f, 1f), converter);
        Assert.Equal("{\"r\":0.25,\"g\":0.5,\"b\":0.75,\"a\":1.0}", json);

        Color back = JsonConvert.DeserializeObject<Color>(json, converter);
        Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), back);

        Color partial = JsonConvert.DeserializeObject<Color>("{\"g\":1.0}", converter);
        // Missing channels, alpha included, read as 0.
        Assert.Equal(new Color(0f, 1f, 0f, 0f), partial);
    }
}
