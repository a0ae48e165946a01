using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using SinaBase;
using System.Windows;
using System.Windows.Media;

namespace NetDefine
{
    /// <summary>
    /// Not a DataContract. Maps a status element and nests itself through retweeted_status.
    /// </summary>
    [XmlRoot("status")]
    public class Status:INotifyPropertyChanged
    {
        #region inotifyproerty

        /// <summary>
        /// Notifies when a property of this instance has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        /// event for a property of this instance.
        /// </summary>
        /// <param name="propertyName">The name of the property that was changed.</param>
        public void RaisePropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Has no Xml attribute, so XmlSerializer maps these counts as elements named after the
        /// properties. The setters raise so counters refresh in place.
        /// </summary>
        private int _fowardCount = 0;
        public int FowardCount
        {
            get
            {
                return this._fowardCount;
            }
            set
            {
                this._fowardCount=value;
                this.RaisePropertyChanged("FowardCount");
            }
        }
        private int _commentCount = 0;
        public int CommentCount
        {
            get
            {
                
                return this._commentCount;
            }
            set
            {
                this._commentCount = value;
                this.RaisePropertyChanged("CommentCount");
            }
        }
        /// <summary>
        /// 这个字段作用是修改后台数据所有取出来的是Create_at
        /// 如要修改，需要修改这个字段。
        /// </summary>
        private string _text;
        /// <summary>
        /// Create_at is a plain auto property that raises nothing, so callers use this to make
        /// bindings read it again.
        /// </summary>
        public void RaiseTimeChanged()
        {
            RaisePropertyChanged("Create_at");
        }

        [XmlAttribute("NewFlag")]
        public bool IsNewFlag
        {
            get;
            set;
        }

        [XmlElement("created_at")]
        public string Create_at { get; set; }

        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// Trim strips U+2029 paragraph separators at both ends only; ones inside the text remain.
        /// A text never set reads as null.
        /// </summary>
        [XmlElement("text")]
        public string Text {
            get
            {
                return this._text?.Trim('\x2029');
            }
            set
            {
                this._text = value;
                RaisePropertyChanged("Text");
            }
        }

        /// <summary>
        /// Link text of the source element's anchor, or "" when either the source or its anchor is
        /// missing.
        /// </summary>
        public string From { 
            get
            {
                if (this.Source != null && this.Source._A!=null)
                {
                    return this.Source._A.AValue;
                }
                return "";
            }
        }
        private Source _source;

        /// <summary>
        /// From is derived from Source, so the setter raises From rather than Source.
        /// </summary>
        [XmlElement("source")]
        public Source Source{
            get
            {
                return this._source;
            }
            set
            {
                this._source=value;
                RaisePropertyChanged("From");
            }
        }
        private bool _favorite;

        [XmlElement("favorited")]
        public bool Favorited {
            get
            {
                return this._favorite;
            }
            set
            {
                this._favorite=value;
                RaisePropertyChanged("Favorited");
            }
        }

        [XmlElement("truncated")]
        public bool Truncated { get; set; }
        [XmlElement("in_reply_to_status_id")]
        public string ReplyStatusId { get; set; }
        [XmlElement("in_reply_to_user_id")]
        public string ReplyUserId { get; set; }

        [XmlElement("thumbnail_pic")]
        public string ThumbnailPic { get; set; }

        [XmlElement("bmiddle_pic")]
        public string BmiddlePic { get; set; }

        [XmlElement("original_pic")]
        public string OriginalPic { get; set; }

        [XmlElement("in_reply_to_screen_name")]
        public string ReplyScreenName { get; set; }

        [XmlElement("user")]
        public User User { get; set; }

        [XmlElement("retweeted_status")]
        public Status RetweetedStatus{get;set;}

        [XmlElement("geo")]
        public Geo GeoInfo { get; set; }

        /// <summary>
        /// 原创或转发是否带有地理位置
        /// </summary>
        public bool IsHasLocation
        {
            get
            {
                // A point of "0.0 0.0" counts as no location, the same as null or empty, both for
                // the post and for its retweet.
                if ((this.GeoInfo != null && !string.IsNullOrEmpty(this.GeoInfo.Point) && this.GeoInfo.Point != "0.0 0.0")
                    || (this.RetweetedStatus != null && this.RetweetedStatus.GeoInfo != null && !string.IsNullOrEmpty(this.RetweetedStatus.GeoInfo.Point) && this.RetweetedStatus.GeoInfo.Point != "0.0 0.0"))
                    return true;
                else
                    return false;
            }
        }
        private WeakReference<BitmapImage> bitmapImage;

        public bool IsImageLoaded
        {
            get
            {
                if (bitmapImage != null && bitmapImage.Target != null && bitmapImage.IsAlive)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Falls back to the S_DefaultThumbnail resource when no bitmap is held.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                if (bitmapImage == null)
                    bitmapImage = new WeakReference<BitmapImage>(null);
                if (bitmapImage.Target != null && bitmapImage.IsAlive)
                {
                    return bitmapImage.Target;
                }
                else
                {
                    return (BitmapImage)Application.Current.Resources["S_DefaultThumbnail"];
                }
            }
        }
        /// <summary>
        /// Raises ImageSource so the bound thumbnail switches; null reverts it to the default.
        /// </summary>
        public void SetImageSource(BitmapImage source)
        {
            if (this.bitmapImage == null)
                bitmapImage = new WeakReference<BitmapImage>(null);
            this.bitmapImage.Target = source;
            RaisePropertyChanged("ImageSource");
        }

        /// <summary>
        /// 是否为第一条消息
        /// </summary>
        private bool _isFirst;
        public bool IsFirst
        {
            get
            {
                return this._isFirst;
            }
            set
            {
                this._isFirst = value;
                RaisePropertyChanged("IsFirst");
            }
        }
        private bool _isMore;
        /// <summary>
        /// 是否为加载更多
        /// </summary>
        public bool IsMore
        {
            get
            {
                return this._isMore;
            }
            set
            {
                this._isMore = value;
                RaisePropertyChanged("IsMore");
            }
        }
        /// <summary>
        /// 是否有图片原创或者转发
        /// </summary>
        public bool IsHavePic
        {
            get
            {
                // The post itself is checked by OriginalPic, but the retweet by BmiddlePic.
                if ((!string.IsNullOrEmpty(this.OriginalPic)) || (this.RetweetedStatus != null && !string.IsNullOrEmpty(this.RetweetedStatus.BmiddlePic)))
                    return true;
                return false;
            }
        }
    }
    public class Geo
    {
        /// <summary>
        /// GeoRSS point holding "latitude longitude" text. The element is matched only in the
        /// GeoRSS namespace.
        /// </summary>
        [XmlElement("point", Namespace = "http://www.georss.org/georss")]
        public string Point { get; set; }
    }
    public class Source
    {
        [XmlElement("a",typeof(A))]
        public A _A { get; set; }
    }
    /// <summary>
    /// Anchor inside the source element: Href is its link attribute and AValue its text content.
    /// </summary>
    public class A
    {
        [XmlAttribute("href")]
        public string Href { get; set; }
        [XmlText]
        public string AValue { get; set; }
    }
   
}
