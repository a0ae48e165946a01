/*
 * XML-mapped data classes for service responses (hot trends, short and long URL conversion, map
 * image URL, lists with their members, emoticons), plus a queue item whose display text is trimmed
 * to a fixed width and a browser history record. Attributes on each class and member name the XML
 * elements that XmlSerializer reads and writes. Arrays and lists marked XmlElement match repeated
 * child elements with no wrapper element around them. HotTrends and GetTrend raise PropertyChanged
 * from some setters so that bound UI refreshes when those values are replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using Hammock.Model;
using weibo4net.Entities;
using Hammock.Authentication.Basic;
using TalbeVo;

namespace NetDefine
{
    #region Trends
    /// <summary>
    /// trends
    /// </summary>
    [XmlRoot("trends")]
    public class HotTrends : INotifyPropertyChanged
    {
        [XmlElement("time")]
        public string Time { get; set; }

        /// <summary>
        /// The setter raises a change notification only when the whole list is replaced, not when
        /// items are added to it.
        /// </summary>
        [XmlElement("trend")]
        public List<Trend> Trends
        {
            get { return _trends; }
            set
            {
                _trends = value;
                RaisePropertyChanged("Trends");

            }
        }

        private List<Trend> _trends;

        [XmlElement("as_of")]
        public string AsOf { get; set; }

        /// <summary>
        /// Assigning through the property starts with an empty list instead of null; no handler can
        /// be attached yet, so this notification reaches nobody.
        /// </summary>
        public HotTrends()
        {
            Trends = new List<Trend>();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class SearchHistory : PropertyChangedBase
    {
        /// <summary>
        /// A public field, which XmlSerializer still maps; each keyword is written as its own
        /// &lt;Keywords&gt; element.
        /// </summary>
        [XmlElement("Keywords")]
        public List<string> Keywords;

        public SearchHistory()
        {
            Keywords = new List<string>();
        }
    }

    /// <summary>
    /// Trends
    /// </summary>
    [XmlRoot("trends")]
    public class GetTrendRes
    {
        [XmlElement("trend")]
        public GetTrend[] trends { get; set; }
    }
    [XmlRoot("trend")]
    public class GetTrend : INotifyPropertyChanged
    {
        [XmlElement("trend_id")]
        public string TrendId { get; set; }
        [XmlElement("hotword")]
        public string HotWord { get; set; }

        [XmlElement("num")]
        public string Num { get; set; }

        /// <summary>
        /// Wraps the hot word in hash marks for display, e.g. "abc" becomes "#abc#"; having no
        /// setter, it is not read from the XML.
        /// </summary>
        public string Topic
        {
            get
            {
                return "#" + HotWord + "#";
            }
        }
        /// <summary>
        /// Raises IsMore on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsMore { get { return _isMore; } set { _isMore = value; RaisePropertyChanged("IsMore"); } }
        private bool _isMore = false;
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion


    #region UrlConvert
    [XmlRoot("result")]
    public class UrlConvertStoL
    {
        [XmlElement("url")]
        public urlConver urlInfo { get; set; }
    }

    public class urlConver
    {
        [XmlElement("url_short")]
        public string shortUrl { get; set; }

        [XmlElement("url_long")]
        public string longUrl { get; set; }
        [XmlElement("type")]
        public string type { get; set; }


    }

    /// <summary>
    /// XmlText maps the text inside the &lt;shorturl&gt; root itself to shortUrl, rather than a
    /// child element.
    /// </summary>
    [XmlRoot("shorturl")]
    public class UrlConvertLtoS
    {
        //注意属性名
        [XmlText]
        public string shortUrl { get; set; }
    }
    #endregion
    #region map
    /// <summary>
    /// 地理信息服务
    /// </summary>
    [XmlRoot("geoResult")]
    public class GetMapImageRes
    {
        [XmlElement("url")]
        public string Url { get; set; }
    }
    #endregion

    #region List
    /// <summary>
    /// The response nests as lists_list, then lists, then repeated list elements, so reaching the
    /// groups takes two hops: Lists.List.
    /// </summary>
    [XmlRoot("lists_list")]
    public class GroupListRes
    {
        [XmlElement("lists")]
        public Lists Lists { get; set; }

    }
    [XmlRoot("lists")]
    public class Lists
    {
        [XmlElement("list")]
        public Group[] List { get; set; }

    }

    [XmlRoot("list")]
    public class Group
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("full_name")]
        public string FullName { get; set; }

        [XmlElement("slug")]
        public string Slug { get; set; }

        [XmlElement("description")]
        public string Des { get; set; }

        [XmlElement("subscriber_count")]
        public string SubscriberCount { get; set; }

        [XmlElement("member_count")]
        public string MemberCount { get; set; }

        [XmlElement("uri")]
        public string Url { get; set; }

        [XmlElement("mode")]
        public string Mode { get; set; }

        [XmlElement("user")]
        public User user { get; set; }
    }

    #endregion

    #region Emoticons

    [XmlRoot("emotions")]
    public class Emotions
    {
        [XmlElement("emotion")]
        public Emotion[] _Emotions { get; set; }
    }

    [XmlRoot("emotion")]
    public class Emotion
    {
        [XmlElement("phrase")]
        public string Phrase { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("url")]
        public string Url { get; set; }

        /// <summary>
        /// The element text is parsed as an XML boolean, so "true" or "1" read as true.
        /// </summary>
        [XmlElement("is_hot", typeof(bool))]
        public bool IsHot { get; set; }

        [XmlElement("order_number")]
        public string OrderNumber { get; set; }

        [XmlElement("category")]
        public string Category { get; set; }
    }
    #endregion

    #region QueueItem

    public class QueueItem
    {
        /// <summary>
        /// Untrimmed text as set; the getter derives a shortened form on each read without changing
        /// it.
        /// </summary>
        private string _text = "";//QueueItem内实际字符串
        public CmdBase data;

        public string creatTime
        {
            get;
            set;
        }

        /// <summary>
        /// Measures the text in width units and cuts it to about 30: Chinese characters (U+4E00 to
        /// U+9FA5), uppercase letters and 'm' or 'w' count 2, anything else 1.
        /// </summary>
        public string text//传出控件之前先处理字符串的剪裁
        {
            get
            {
                var regex = new System.Text.RegularExpressions.Regex("[\u4e00-\u9fa5]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                int wordLength = 0;
                int wordEndPos = 0;
                // Each step adds 1 or 2, so any total above 30 passes through 29 or 30; wordEndPos
                // keeps the index of the last character that brought the total to either value.
                for (int i = 0; i < _text.Length; i++)
                {
                    #region 计算长度
                    //全大写或者m/w字母会占用两个长度
                    if (regex.IsMatch(_text[i].ToString())) //检查是否为汉字
                    {
                        wordLength += 2;
                    }
                    else if (char.IsUpper(_text[i]) || _text[i] == 'm' || _text[i] == 'w')
                    {
                        wordLength += 2;
                    }
                    else
                    {
                        wordLength += 1;
                    }
                    #endregion

                    if (wordLength == 29 || wordLength == 30)
                        wordEndPos = i;
                }

                // A total of exactly 29 or 30 ends at the last character, so the whole text is
                // returned.
                if (wordLength == 29 || wordLength == 30)
                {
                    return _text.Substring(0, wordEndPos + 1);
                }
                else if (wordLength > 28)
                {
                    // Longer text also drops the character at wordEndPos to make room for the
                    // ellipsis, e.g. 20 Chinese characters total 40, the 15th reaches 30, so
                    // wordEndPos is 14 and the first 14 plus "..." are returned.
                    return _text.Substring(0, wordEndPos) + "...";
                }
                else
                {
                    // Totals of 28 or less, including an empty string, come back unchanged.
                    return _text;
                }
            }
            set
            {
                _text = value;
            }
        }
    }
    #endregion

    #region browserNavigateStack

    [XmlRootAttribute("BrowserData")]
    public class BrowserData
    {
        /// <summary>
        /// The index is written as an element named URI even though it holds an int.
        /// </summary>
        [XmlElement("URI")]
        public int Index
        {
            get;
            set;
        }

        [XmlElement("NavigateUri")]
        public List<string> NavigateData
        {
            get;
            set;
        }


        public BrowserData()
        {
            // Starts at -1, before the first list position 0, with an empty history; XmlSerializer
            // calls this constructor before filling in stored values.
            Index = -1;

            NavigateData = new List<string>(0);
        }
    }
    #endregion
}
