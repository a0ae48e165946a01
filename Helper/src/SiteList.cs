/*
 * Holds one site to download as an in-memory object with no table mapping. Only LineOne raises
 * events: PropertyChanging before the field is set and PropertyChanged after, and only when the
 * new value differs.
 */
using System;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Windows.Threading;

namespace Helper
{
    public class SiteList : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangingEventHandler PropertyChanging;
        private void NotifyPropertyChanging(String propertyName)
        {
            if (null != PropertyChanging)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private string _lineOne;

        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                if (_lineOne != value)
                {
                    NotifyPropertyChanging("LineOne");
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }
     
        /// <summary>
        /// These plain auto-properties raise no notifications. Helper.LoadSiteListtoDownload fills
        /// only website and siteurl, so the other three stay null unless set elsewhere.
        /// </summary>
        public string loc { get; set; }
        public string website { get; set; }
        public string siteurl { get; set; }
        public string count { get; set; }
        public string isDownloaded { get; set; }

    }
}
