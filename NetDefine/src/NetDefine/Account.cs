/*
 * Defines the XML shapes for stored accounts and login replies: an AS root holds repeated users
 * elements, each pairing an OpenUser profile with an InnerUser session record and a head image
 * path. Unread counts exist only at runtime, and UserInfor raises their change notifications on
 * the UI dispatcher. ResInnerUser maps a login response onto InnerUser through ConverToInnerUser.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;

namespace NetDefine
{
    [XmlRoot("AS")]
    public class Account
    {
        [XmlElement("users")]
        public List<UserInfor> Users { get; set; }

        public Account()
        {
            // Starts empty so a document with no users elements still yields a non-null list.
            Users = new List<UserInfor>();
        }
    }
    public class UserInfor : INotifyPropertyChanged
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
            // Copies the delegate first so a handler removed between the null check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        [XmlElement("user")]
        public User OpenUser { get; set; }

        [XmlElement("rss")]
        public InnerUser InnerUser { get; set; }

        int _totalCount=0;
        [XmlIgnore]
        public int TotalCount
        {
            get 
            {
                return _totalCount;
            }
            set
            { 
                _totalCount=value;
                this.RaisePropertyChanged("TotalCount");
            }
        }

        UnreadCount _unRead;
        [XmlIgnore]
        public UnreadCount Unread
        {
            get
            {
                return _unRead; 
            }
            set
            {
                // The field changes at once, but TotalCount and the Unread notification follow
                // only after the dispatcher runs the queued work.
                _unRead = value;
                //这里为了使目录中的消息数量及时更新
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Runs later on the UI thread and reads the field at that point, so if Unread
                    // is set twice before this runs, both queued actions sum the latest value;
                    // with Comments 2, Dm 1 and Mentions 4, TotalCount becomes 7. The value must
                    // not be null here.
                    TotalCount = _unRead.Comments + _unRead.Dm + _unRead.Mentions;
                    RaisePropertyChanged("Unread");
                });
            }
        }

        /// <summary>
        /// Re-announces Unread on the UI thread without recomputing TotalCount, for when the
        /// existing UnreadCount object has been changed in place.
        /// </summary>
        public void RaiseUnreadChanged()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                RaisePropertyChanged("Unread");
            });
        }

        [XmlElement("headImage")]
        public string HeadImage { get; set; }

        public UserInfor()
        {
            // Both nested records are created up front so callers can read them even when the user
            // or rss element is absent.
            OpenUser = new User();
            this.InnerUser = new InnerUser();
        }
    }
    [XmlRoot("rss")]
    public class InnerUser
    {
        [XmlAttribute("LID")]
        public string LID { get; set; }

        /// <summary>
        /// Kept only in memory; the serialized form carries the byte array in gsid_Aes instead.
        /// </summary>
        [XmlIgnore]  
        public string Gsid { get; set; }

        [XmlElement("gsid_Aes")] 
        public byte[] Gsid_Aes { get; set; }

        [XmlElement("sid")]
        public string Sid { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }

        [XmlElement("uid")]
        public string Uid { get; set; }

        [XmlElement("nick")]
        public string Nick { get; set; }
    }
    [XmlRoot("rss")]
    public class ResInnerUser
    {
        /// <summary>
        /// Copies the six shared fields into a new InnerUser; Url and Msgurl are dropped and
        /// Gsid_Aes stays unset, so only the in-memory Gsid holds the session value.
        /// </summary>
        public InnerUser ConverToInnerUser()
        {
            InnerUser user = new InnerUser();
            user.LID = this.LID;
            user.Gsid = this.Gsid;
            user.Sid = this.Sid;
            user.Status = this.Status;
            user.Uid = this.Uid;
            user.Nick = this.Nick;

            return user;
        }
        [XmlAttribute("LID")]
        public string LID { get; set; }

        [XmlElement("gsid")]
        public string Gsid { get; set; }

        [XmlElement("sid")]
        public string Sid { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }

        [XmlElement("uid")]
        public string Uid { get; set; }

        [XmlElement("nick")]
        public string Nick { get; set; }

        [XmlElement("url")]
        public string Url { get; set; }

        [XmlElement("msgurl")]
        public string Msgurl { get; set; }
    }
}
