using System;
using System.Xml.Serialization;
using System.Text;
using System.ComponentModel;


namespace NetDefine
{
    #region 私信
    /// <summary>
    /// The root "direct-messages" uses a hyphen, while DirectMessagesWith uses "direct_messages"
    /// with an underscore. The root name decides which class a response can be read into.
    /// </summary>
    [XmlRoot("direct-messages")]
    public class DirectMessages
    {
        /// <summary>
        /// Without XmlArray the items sit directly under the root element. When none are present
        /// the array stays null, not empty.
        /// </summary>
        [XmlElement("direct_message")]
        public DirectMessage[] messages
        {
            get;
            set;
        }
    }

    [XmlRoot("direct_messages")]
    public class DirectMessagesWith
    {
        [XmlElement("direct_message")]
        public DirectMessage[] messages
        {
            get;
            set;
        }
    }

    [XmlRoot("direct_message")]
    public class DirectMessage : INotifyPropertyChanged
    {
        [XmlElement("created_at")]
        public string CreateAt
        {
            get;
            set;
        }

        [XmlElement("id")]
        public string ID
        {
            get;
            set;
        }

        [XmlElement("text")]
        public string Text
        {
            get;
            set;
        }

        [XmlElement("sender_id")]
        public string SenderId
        {
            get;
            set;
        }

        [XmlElement("recipient_id")]
        public string RecipientId
        {
            get;
            set;
        }

        [XmlElement("sender_screen_name")]
        public string SenderScreenName
        {
            get;
            set;
        }

        [XmlElement("recipient_screen_name")]
        public string RecipientScreenName
        {
            get;
            set;
        }

        [XmlElement("sender")]
        public User Sender
        {
            get;
            set;
        }
        [XmlElement("recipient")]
        public User Recipient
        {
            get;
            set;
        }
        [XmlElement("mid")]
        public string Mid
        {
            get;
            set;
        }
        private bool _isNew;
        /// <summary>
        /// This property has no XmlIgnore, so XmlSerializer also reads and writes it as an "IsNew"
        /// element. It is the only property here that raises PropertyChanged; the XML-mapped ones
        /// do not.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                RaisePropertyChanged("IsNew");
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    [XmlRoot("users")]
    public class UserInfo
    {
        [XmlElement("user")]
        public User[] User
        {
            get;
            set;
        }

        /// <summary>
        /// Parsed as an int. A missing element leaves the value at 0.
        /// </summary>
        [XmlElement("next_cursor")]
        public int NextCursor
        {
            get;
            set;
        }

        [XmlElement("previous_cursor")]
        public int PreviousCursor
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Shares the "direct_messages" root with DirectMessagesWith but reads "user" elements instead
    /// of "direct_message" ones.
    /// </summary>
    [XmlRoot("direct_messages")]
    public class MessageContactUsers
    {
        [XmlElement("user")]
        public User[] User
        {
            get;
            set;
        }

        [XmlElement("next_cursor")]
        public int NextCursor
        {
            get;
            set;
        }

        [XmlElement("previous_cursor")]
        public int PreviousCursor
        {
            get;
            set;
        }
    }
    #endregion
    [XmlRoot("statuses")]
    public class Statuses
    {
        [XmlElementAttribute(ElementName = "status", IsNullable = false)]
        public Status[] Status
        {
            get;
            set;
        }
        /// <summary>
        /// Public field with no XML attribute, so it is serialized as a "newCount" element. It
        /// stays 0 unless set.
        /// </summary>
        public int newCount = 0;
    }
    /// <summary>
    /// BlogSearchResult and UserSearchResult both use the root "searchResult". The class the caller
    /// picks decides whether statuses or users are read.
    /// </summary>
    [XmlRoot("searchResult")]
    public class BlogSearchResult
    {
        [XmlElement("statuses")]
        public Statuses _statuses
        {
            get;
            set;
        }
    } 
    [XmlRoot("searchResult")]
    public class UserSearchResult
    {
        [XmlElement("users")]
        public UserInfo _users
        {
            get;
            set;
        }
    }
    [XmlRoot("suggestions")]
    public class Suggestions
    {
        [XmlElementAttribute(ElementName = "suggestion", IsNullable = false)]
        public Suggestion[] suggestions
        {
            get;
            set;
        }
    }

    [XmlRoot("suggestion")]
    public class Suggestion : INotifyPropertyChanged
    {
        [XmlElement("uid")]
        public string uid { get; set; }
        [XmlElement("nickname")]
        public string nickname { get; set; }
        [XmlElement("remark")]
        public string _remark { get; set; }
        /// <summary>
        /// Read-only, so XmlSerializer ignores it. It wraps the remark for display: "abc" gives
        /// "(abc)", and a null or empty remark gives "".
        /// </summary>
        public string Remark
        {
            get
            {
                if (string.IsNullOrEmpty(_remark))
                {
                    return "";
                }
                else
                {
                    return "(" + _remark + ")";
                }
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 
    }
    [XmlRoot("comments")]
    public class Comments
    {
        [XmlElement("comment")]
        public Comment[] Comment
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Rss and UserInfoInnerGet both map the root "rss". The caller's choice of class decides which
    /// fields are read.
    /// </summary>
    [XmlRoot("rss")]
    public class Rss
    {
        [XmlElement("sid")]
        public string Sid
        {
            get;
            set;
        }

        [XmlElement("count")]
        public string Count
        {
            get;
            set;
        }
        [XmlElement("mblog")]
        public Mblog[] Mblog
        {
            get;
            set;
        }
    }

    public class Mblog
    {
        [XmlElement("portrait")]
        public string Portrait
        {
            get;
            set;
        }
        [XmlElement("uid")]
        public string Uid
        {
            get;
            set;
        }
        [XmlElement("favid")]
        public string Favid
        {
            get;
            set;
        }
        [XmlElement("mblogid")]
        public string MblogId
        {
            get;
            set;
        }
        private string _nick;
        /// <summary>
        /// XmlSerializer writes what the getter returns, so serializing an Mblog stores the
        /// shortened nickname rather than the one that was read.
        /// </summary>
        [XmlElement("nick")]
        public string Nick
        {
            get
            {
                // Long nicknames are shortened by UTF-8 size, not by character count. Seven 3-byte
                // CJK characters make 21 bytes and are shown whole; an eighth makes 24 bytes, and
                // the result becomes the first 7 characters plus "...". A 22-letter ASCII name
                // likewise becomes 7 letters plus "...". More than 21 bytes always means at least
                // 8 UTF-16 characters, so Substring(0, 7) stays in range. A null nick counts as
                // empty and comes back null.
                int l = Encoding.UTF8.GetByteCount(_nick ?? "");
                if (l > 21)
                {
                    return _nick.Substring(0, 7) + "...";
                }
                else
                {
                    return _nick;
                }
            }
            set
            {
                _nick = value;
            }
        }
        /// <summary>
        /// xsd:boolean rules apply, so only "true", "false", "1" or "0" parse.
        /// </summary>
        [XmlElement("vip", typeof(bool))]
        public bool Vip
        {
            get;
            set;
        }
        [XmlElement("content")]
        public string Content
        {
            get;
            set;
        }
        [XmlElement("rtrootuid")]
        public string RtrootuId
        {
            get;
            set;
        }
        [XmlElement("rtrootid")]
        public string RtrootId
        {
            get;
            set;
        }
        [XmlElement("rtrootnick")]
        public string RtrootNick
        {
            get;
            set;
        }
        [XmlElement("rtrootvip")]
        public string RtrootVip
        {
            get;
            set;
        }
        [XmlElement("rtreason")]
        public string RtReason
        {
            get;
            set;
        }
        [XmlElement("rtnum")]
        public string RtNum
        {
            get;
            set;
        }
        [XmlElement("commentnum")]
        public string CommentNum
        {
            get;
            set;
        }
        [XmlElement("time")]
        public string Time
        {
            get;
            set;
        }
        [XmlElement("pic")]
        public string Pic
        {
            get;
            set;
        }
        
        [XmlElement("longitude")]
        public string Longitude
        {
            get;
            set;
        }
        [XmlElement("latitude")]
        public string Latitude
        {
            get;
            set;
        }
        [XmlElement("address")]
        public string Address
        {
            get;
            set;
        }
        [XmlElement("source")]
        public string Source
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [XmlRoot("rss")]
    public class UserInfoInnerGet
    {
        [XmlElement("sid")]
        public string Sid
        {
            get;
            set;
        }
        [XmlElement("uid")]
        public string Uid
        {
            get;
            set;
        }
        [XmlElement("nick")]
        public string Nick
        {
            get;
            set;
        }
        [XmlElement("portrait")]
        public string Portrait
        {
            get;
            set;
        }
        [XmlElement("gender")]
        public string Gender
        {
            get;
            set;
        }
        [XmlElement("vip")]
        public string Vip
        {
            get;
            set;
        }
        [XmlElement("intro")]
        public string Intro
        {
            get;
            set;
        }
        [XmlElement("domain")]
        public string Domain
        {
            get;
            set;
        }
        [XmlElement("province")]
        public string Province
        {
            get;
            set;
        }
        [XmlElement("relation")]
        public string Relation
        {
            get;
            set;
        }
        [XmlElement("city")]
        public string City
        {
            get;
            set;
        }
        [XmlElement("mblognum")]
        public string Mblognum
        {
            get;
            set;
        }
        [XmlElement("meattnum")]
        public string Meattnum
        {
            get;
            set;
        }
        [XmlElement("attmenum")]
        public string Attmenum
        {
            get;
            set;
        }
        [XmlElement("remark")]
        public string Remark
        {
            get;
            set;
        }
        [XmlElement("viptitle")]
        public string Viptitle
        {
            get;
            set;
        }
        [XmlElement("allow_msg")]
        public string Allow_msg
        {
            get;
            set;
        }
        [XmlElement("favblognum")]
        public string Favblognum
        {
            get;
            set;
        }
        [XmlElement("bondingPhone")]
        public string BondingPhone
        {
            get;
            set;
        }
    }
    #region 未读消息
    [XmlRoot("counts")]
    public class Counts
    {
        [XmlElement("count")]
        public Count[] Count
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Unread counters read from a "count" element. NewStatus has no display form, unlike the other
    /// four.
    /// </summary>
    [XmlRoot("count")]
    public class UnreadCount
    {
        /// <summary>
        /// At or above this limit, the display strings show only the first three digits plus "..".
        /// For example, 1234 becomes "123.." and 56789 becomes "567..". Values below 1000,
        /// including negative ones, are shown in full.
        /// </summary>
        private const int maxCount = 1000;

        [XmlElement("new_status")]
        public int NewStatus
        {
            get;
            set;
        }

        [XmlElement("followers")]
        public int Followers
        {
            get;
            set;
        }

        [XmlElement("dm")]
        public int Dm
        {
            get;
            set;
        }

        [XmlElement("mentions")]
        public int Mentions
        {
            get;
            set;
        }

        [XmlElement("comments")]
        public int Comments
        {
            get;
            set;
        }
       
        public string DisplayFollowers
        {
            get
            {
                if ( Followers >= maxCount)
                    return Followers.ToString().Substring(0, 3) + "..";
                else
                    return Followers.ToString();
            }
        }

        public string DisplayDm
        {
            get
            {
                if (Dm >= maxCount)
                    return Dm.ToString().Substring(0, 3) + "..";
                else
                    return Dm.ToString();
            }
        }

        public string DisplayMentions
        {
            get
            {
                if (Mentions >= maxCount)
                    return Mentions.ToString().Substring(0, 3) + "..";
                else
                    return Mentions.ToString();
            }
        }

        public string DisplayComments
        {
            get
            {
                if (Comments >= maxCount)
                    return Comments.ToString().Substring(0, 3) + "..";
                else
                    return Comments.ToString();
            }
        }
    }
    #endregion
}
