/*
 * Maps the rss reply to a profile change, carrying the session id, a result string and the
 * nickname.
 */
using System.Xml.Serialization;

namespace NetDefine
{
    [XmlRoot("rss")]
    public class ModifyUserInfo
    {
        [XmlElement("sid")]
        public string Sid { get; set; }
        [XmlElement("result")]
        public string Result { get; set; }
        [XmlElement("nick")]
        public string Nick { get; set; }
    }
}
