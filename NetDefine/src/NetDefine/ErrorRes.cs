/*
 * Maps the error replies and small single-value replies: a hash error with request, code and
 * message, an rss error pair, and result and topicid elements whose text is the whole value.
 */
using System;
using System.Xml.Serialization;
#region xml

/*
<?xml version="1.0" encoding="UTF-8" ?>
<hash>
<request>/oauth/request_token</request>
<error_code>21322</error_code>
<error>Timestamp or Verifier out of range;[XAuth sixth step: get access token: check timestamp][Verifier: 1231231]</error>
</hash>
    * */
#endregion
namespace NetDefine
{
    [XmlRoot("hash")]
    public class ErrorRes
    {
        [XmlElement("request")]
        public string Request { get; set; }
        [XmlElement("error_code")]
        public string ErrCode { get; set; }
        [XmlElement("error")]
        public string ErrInfo { get; set; }
        public string InnErrcode
        {
            get
            {
                string innErrcode = "";
                // Returns the text before the first colon, or empty when there is no message or no
                // colon; for the sample above that is "Timestamp or Verifier out of range;[XAuth
                // sixth step".
                if (!string.IsNullOrEmpty(this.ErrInfo))
                {
                    int maohaoIndex=this.ErrInfo.IndexOf(":");
                    if (-1 != maohaoIndex)
                    {
                        innErrcode = this.ErrInfo.Substring(0, maohaoIndex);
                    }
                }
                return innErrcode;
            }
        }
    }
   
    [XmlRoot("rss")]
    public class InnErrorRes
    {
        [XmlElement("errno")]
        public string ErrNo { get; set; }
        [XmlElement("errmsg")]
        public string ErrMsg { get; set; }
    }
    [XmlRoot("result")]
    public class Result
    {
        /// <summary>
        /// The element's text content becomes the value.
        /// </summary>
        [XmlText]
        public string ResultValue { get; set; }
    }

    [XmlRoot("topicid")]
    public class TopicId
    {
        [XmlText]
        public string Value { get; set; }
    }
}
