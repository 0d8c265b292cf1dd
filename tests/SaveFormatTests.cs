using System.IO;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveFormatTests
{
    [Fact]
    public void SaveDictionaryRoundTripsThroughXml()
    {
        XmlDictionary<string, string> save = new XmlDictionary<string, string>();
        save["save_file_version"] = "0.1.1";
        save["Player.Money"] = "<int>5</int>";
        XmlSerializer serializer = new XmlSerializer(typeof(XmlDictionary<string, string>));
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, save);

        XmlDictionary<string, string> read = (XmlDictionary<string, string>)serializer.Deserialize(new StringReader(writer.ToString()));

        Assert.Equal(2, read.Count);
        Assert.Equal("<int>5</int>", read["Player.Money"]);
    }

    [Fact]
    public void EmptySaveDictionaryReadsBackEmpty()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(XmlDictionary<string, int>));
        XmlDictionary<string, int> read = (XmlDictionary<string, int>)serializer.Deserialize(new StringReader("<Dictionary />"));
        Assert.Empty(read);
    }
}
