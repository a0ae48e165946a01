/*
 * Maps a relationship reply into source and target users, each with id, screen name and follow
 * flags kept as raw strings. It also defines a text-only friends element and a plain ID holder.
 */
using System.Xml.Serialization;

namespace NetDefine
{
    [XmlRoot("relationship")]
    public class RelationShip
    {
        [XmlElement("source")]
        public SourceUser Source { get; set; }
        [XmlElement("target")]
        public TargetUser Target { get; set; }
    }
    public class SourceUser
    {
        [XmlElement("id")]
        public string Id { get; set; }
        [XmlElement("screen_name")]
        public string ScreenName { get; set; }
        [XmlElement("following")]
        public string Following { get; set; }
        [XmlElement("followed_by")]
       public string FollowedBy { get; set; }
        [XmlElement("notifications_enabled")] 
       public string NotificationsEnabled { get; set; }
    }
    public class TargetUser
    {
        [XmlElement("id")]
        public string Id { get; set; }
        [XmlElement("screen_name")]
        public string ScreenName { get; set; }
        [XmlElement("following")]
        public string Following { get; set; }
        /// <summary>
        /// Reads the same followed_by element as SourceUser.FollowedBy despite the different
        /// property name.
        /// </summary>
        [XmlElement("followed_by")]
        public string FollowingBy { get; set; }
        [XmlElement("notifications_enabled")]
        public string NotificationsEnabled { get; set; }
    }
    [XmlRoot("friends")]
    public class Friends
    {
        public Friends()
        {
        }
        [XmlText]
        public string ResultValue { get; set; }
    }
    /// <summary>
    /// Without XML attributes the serializer uses the property name, so the element is named ID.
    /// </summary>
    public class ReturnID
    {
        public string ID { get; set; }
    }
}
