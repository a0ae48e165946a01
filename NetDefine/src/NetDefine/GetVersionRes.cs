using System.Xml.Serialization;

namespace NetDefine
{
    /// <summary>
    /// The inner API's latest-version answer (an rss root, like the other inner answers); no caller
    /// reads its fields.
    /// </summary>
    [XmlRoot("rss")]
    public class GetVersionRes
    {
    }
}
