/*
 * Maps a comment element, including its source, author, the status it belongs to and an optional
 * nested reply. It adds two runtime-only flags: CanDelete for an ownership check, and IsMore for a
 * load-more row that notifies bindings when changed.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace NetDefine
{
    [XmlRoot("comment")]
    public class Comment : INotifyPropertyChanged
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

        [XmlAttribute("NewFlag")]
        public bool IsNewFlag { get; set; }
        [XmlElement("source")]
        public Source Source { get; set; }
        /// <summary>
        /// Same type recursively, so a reply carries its own user and status.
        /// </summary>
        [XmlElement("reply_comment")]
        public Comment RelyComment { get; set; }

        [XmlElement("created_at")]
        public string CreatedAt { get; set; }

        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("text")]
        public string Text { get; set; }

        [XmlElement("user")]
        public User User { get; set; }

        [XmlElement("status")]
        public Status Status { get; set; }

        public bool CanDelete
        {
            get
            {
                // True only when a status is attached and both the status author and the comment
                // author match the current user ID; with current user 42, a status by 42 and a
                // comment by 42 give true, while a comment by 7 on that status gives false.
                if (this.Status != null 
                    && this.Status.User.Id == TalbeVo.DataMgr.getInstance().GetCurrentUserID() 
                    && this.User.Id == TalbeVo.DataMgr.getInstance().GetCurrentUserID())
                    return true;
                return false;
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
                // Setting raises IsMore even when the value is unchanged.
                this._isMore = value;
                RaisePropertyChanged("IsMore");
            }
        }
    }
    public class Count
    {
        /// <summary>
        /// Counts are kept as strings exactly as they appear in the XML.
        /// </summary>
        [XmlElement("id")]
        public string Id { get; set; }
        [XmlElement("comments")]
        public string Comments { get; set; }
        [XmlElement("rt")]
        public string Rt { get; set; }
    }
}
