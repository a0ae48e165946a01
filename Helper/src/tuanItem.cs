using System;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Data.Linq.Mapping;
namespace Helper
{
    [Table]
    public class tuanItem : INotifyPropertyChanged, INotifyPropertyChanging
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

        private int _toDoItemId;
        /// <summary>
        /// This is the primary key, filled by the database during insert. AutoSync.OnInsert reads
        /// the generated number back once SubmitChanges completes, so a new object holds its real
        /// key only after that point.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ToDoItemId
        {
            get
            {
                return _toDoItemId;
            }
            set
            {
                // Events fire only for a different value: first PropertyChanging, while the old
                // key is still readable, then PropertyChanged after the field is assigned.
                if (_toDoItemId != value)
                {
                    NotifyPropertyChanging("ToDoItemId");
                    _toDoItemId = value;
                    NotifyPropertyChanged("ToDoItemId");
                }
            }
        }

        // 定义项说明。
        private string _lineOne;
        [Column]
        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                // Same guard as the key: no events on an equal value, with the changing event sent
                // before the assignment.
                if (_lineOne != value)
                {
                    NotifyPropertyChanging("LineOne");
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        /// <summary>
        /// These columns carry no constraints, so each may be null in the table. Numeric-looking
        /// fields such as value, price and rebate are strings, and converting them is left to the
        /// code that reads them.
        /// </summary>
        [Column]
        public string loc { get; set; }
        [Column]
        public string website { get; set; }
        [Column]
        public string siteurl { get; set; }
        [Column]
        public string city { get; set; }
        [Column]
        public string title { get; set; }
        [Column]
        public string image { get; set; }
        [Column]
        public string startTime { get; set; }
        [Column]
        public string endTime { get; set; }
        [Column]
        public string value { get; set; }
        [Column]
        public string price { get; set; }
        [Column]
        public string rebate { get; set; }
        [Column]
        public string bought { get; set; }
        [Column]
        public string detail { get; set; }
        [Column]
        public string name { get; set; }
        [Column]
        public string tel { get; set; }
        [Column]
        public string addr { get; set; }
       
    }
}
