/*
 * Keeps a list of strings, one per atuser element under a RecentAtUsers root; the list starts
 * empty and so is never null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NetDefine
{
    [XmlRoot("RecentAtUsers")]
    public class RecentAtUsers
    {
        [XmlElement("atuser")]
        public List<string> AtUser { get; set; }

        public RecentAtUsers()
        {
            AtUser = new List<string>();
        }

        
    }
}
