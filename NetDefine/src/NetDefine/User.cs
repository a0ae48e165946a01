using System;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using SinaBase;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace NetDefine
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization. LID, LPW, the token
    /// fields, Status and the UI-state properties are left out of it, while XmlSerializer still
    /// sees every public read/write property.
    /// </summary>
    [DataContract]
    [XmlRoot("user")]
    public class User:INotifyPropertyChanged
    {
        /// <summary>
        /// Used only by DisplayName. Its literals 13 and 14 are this value plus one and plus two,
        /// so they must change together with it.
        /// </summary>
        const int screenNameLength = 12;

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

        [XmlAttribute("LID")]
        public string LID { get; set; }

        [XmlAttribute("LPW")]
        public string LPW { get; set; }

        [XmlAttribute("autoSave")]
        public bool AutoSave { get; set; }

        /// <summary>
        /// XmlSerializer never writes this or accessTokenSecrect; only the byte-array attributes
        /// below are stored, as base64.
        /// </summary>
        [XmlIgnore]
        public string accessToken { get; set; }

        [XmlIgnore]
        public string accessTokenSecrect { get; set; }

        [XmlAttribute("accessToken_Aes")]
        public byte[] accessToken_Aes { get; set; }
        [XmlAttribute("accessTokenSecrect_Aes")]
        public byte[] accessTokenSecrect_Aes { get; set; }

        [DataMember]
        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// Same width rule as DisplayName but with a limit of 16. Chinese ideographs, capitals, 'm'
        /// and 'w' count 2; every other char counts 1.
        /// </summary>
        public string DisplayNameNoImage
        {
            get
            {
                if (string.IsNullOrEmpty(this.ScreenName))
                    return "";
                Regex r = new Regex(@"[\u4e00-\u9fa5]", RegexOptions.IgnoreCase);
                int c = 0;//长度字数

                int lastDotIndex = 0;//最后一个...的index
                for (int i = 0; i < this.ScreenName.Length; i++)
                {
                    if (r.IsMatch(this.ScreenName[i].ToString()))//中文
                        c += 2;
                    else if (char.IsUpper(this.ScreenName[i]) || this.ScreenName[i] == 'm' || this.ScreenName[i] == 'w')//大写英文或者m和w两个字母
                    {
                        c += 2;
                    }
                    else
                        c += 1;
                    // Width grows by at most 2 per char, so any name wider than 16 passes through
                    // 17 or 18, and lastDotIndex is always set before it is used. Example: twenty
                    // 'a' chars give the first 17 plus "...".
                    if (c == 17 || c == 18) // 17或18长度处...
                    {
                        lastDotIndex = i;
                    }

                }
                // A total width of exactly 18 ends on the char that set lastDotIndex, so the whole
                // name comes back unchanged.
                if (c == 18)
                {
                    return this.ScreenName.Substring(0, lastDotIndex + 1);
                }
                if (c > 16)
                {
                    return this.ScreenName.Substring(0, lastDotIndex) + "...";
                }
                return this.ScreenName;
            }
        }
        /// <summary>
        /// Shorter form with the limit screenNameLength. Example: twenty 'a' chars give the first
        /// 13 plus "..."; a name of width 14 comes back whole.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(this.ScreenName))
                    return "";
                Regex r = new Regex(@"[\u4e00-\u9fa5]", RegexOptions.IgnoreCase);
                int c = 0;//长度字数

                int lastDotIndex = 0;//最后一个...的index
                for (int i = 0; i < this.ScreenName.Length; i++)
                {
                    if (r.IsMatch(this.ScreenName[i].ToString()))//中文
                        c += 2;
                    else if (char.IsUpper(this.ScreenName[i]) || this.ScreenName[i] == 'm' || this.ScreenName[i] == 'w')//大写英文或者m和w两个字母
                    {
                        c += 2;
                    }
                    else
                        c += 1;
                    if (c == 13 || c == 14) // 13或14长度处...
                    {
                        lastDotIndex = i;
                    }

                }
                if (c == 13 || c == 14)
                {
                    return this.ScreenName.Substring(0, lastDotIndex + 1);
                }
                if (c > screenNameLength)
                {
                    return this.ScreenName.Substring(0, lastDotIndex) + "...";
                }
                return this.ScreenName;
            }
        }
        [DataMember]
        [XmlElement("screen_name")]
        public string ScreenName { get; set; }

        [XmlElement("name")]
        [DataMember]
        public string Name { get; set; }

        [XmlElement("province")]
        [DataMember]
        public string Province { get; set; }

        [XmlElement("city")]
        [DataMember]
        public string City { get; set; }

        [DataMember]
        [XmlElement("location")]
        public string Location { get; set; }

        [XmlElement("description")]
        [DataMember]
        public string Description { get; set; }

        [XmlElement("url")]
        [DataMember]
        public string Url { get; set; }

        [XmlElement("profile_image_url")]
        [DataMember]
        public string ProfileImageUrl { get; set; }

        /// <summary>
        /// True only while a bitmap is held and its Target is still alive.
        /// </summary>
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
        /// Falls back to the shared S_DefaultProfile resource whenever no bitmap is held.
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
                    return (BitmapImage)Application.Current.Resources["S_DefaultProfile"];
                }
            }
        }
        /// <summary>
        /// Raises ImageSource so bound images refresh; passing null reverts the binding to the
        /// default resource.
        /// </summary>
        public void SetProfileImageSource(BitmapImage img)
        {
            if (this.bitmapImage == null)
                bitmapImage = new WeakReference<BitmapImage>(null);
            this.bitmapImage.Target = img;
            RaisePropertyChanged("ImageSource");
        }
        /// <summary>
        /// Swaps the size segment of the path, so ".../50/a.jpg" becomes ".../180/a.jpg". Every
        /// "/50/" is replaced, URLs without it come back unchanged, and null or empty gives "".
        /// </summary>
        public string BigProfileImageUrl
        {
            get
            {
                string str = this.ProfileImageUrl;
                if (str != null && str.Length > 0)
                {
                    return str.Replace("/50/", "/180/");
                }
                return "";
            }
        }

        /// <summary>
        /// Read only through Target and IsAlive, so every reader must handle Target being null.
        /// </summary>
        private WeakReference<BitmapImage> bitmapImage;
        [XmlElement("domain")]
        [DataMember]
        public string Domain { get; set; }

        [XmlElement("gender")]
        [DataMember]
        public string Gender { get; set; }

        [DataMember]
        [XmlElement("followers_count")]
        public int FollowersCount { get; set; }

        [XmlElement("friends_count")]
        [DataMember]
        public int FriendsCount { get; set; }

        [DataMember]
        [XmlElement("statuses_count")]
        public int StatusesCount { get; set; }

        [DataMember]
        [XmlElement("favourites_count")]
        public int FavouritesCount { get; set; }

        [XmlElement("created_at")]
        [DataMember]
        public string CreatedAt { get; set; }

        [DataMember]
        [XmlElement("following")]
        public bool Following { get; set; }

        [DataMember]
        [XmlElement("verified")]
        public bool Verified { get; set; }

        [XmlElement("allow_all_act_msg")]
        [DataMember]
        public bool AllowAllAtMsg { get; set; }

        [XmlElement("geo_enabled")]
        [DataMember]
        public bool GeoEnabled { get; set; }
        private int _unreadMessage=0;

        /// <summary>
        /// Has no DataMember, so the nested status is kept only by XmlSerializer.
        /// </summary>
        [XmlElement("status")]
        public Status Status { get; set; }

        /// <summary>
        /// Has no Xml attribute, so XmlSerializer writes this and the unread and DM properties
        /// below as elements named after the properties.
        /// </summary>
        public bool HasGetRelation
        {
            get;
            set;
        }
        /// <summary>
        /// Raises the event on every set, even when the value is unchanged.
        /// </summary>
        public int UnreadMessage
        {
            get { return this._unreadMessage; }
            set
            {
                this._unreadMessage = value;
                RaisePropertyChanged("UnreadMessage");
            }
        }
        private string _dmcreatedAt;
        public string DMCreatedAt
        {
            get
            {
                return this._dmcreatedAt;
            }
            set
            {
                this._dmcreatedAt=value;
                RaisePropertyChanged("DMCreatedAt");
            }
        }
        private string _dmMessage;
        public string DMMessage
        {
            get
            {
                // Null or empty reads as "", so bound text never shows null.
                if(string.IsNullOrEmpty(this._dmMessage))
                    return "";
                return this._dmMessage;
            }
            set
            {
                this._dmMessage=value;
                RaisePropertyChanged("DMMessage");
            }
        }
        private bool _isMore = false;
        //区分是否为请求更多的user
        public bool IsMore 
        {
           get{
                return this._isMore;
           }
           set
           { 
               this._isMore=value;
               RaisePropertyChanged("IsMore");
           }
        }
    }
}
