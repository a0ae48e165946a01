using System;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Data.Linq.Mapping;
namespace Helper
{
    [Table]
    public class favItem : INotifyPropertyChanged, INotifyPropertyChanging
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
        /// The database assigns this identity key on insert, and AutoSync.OnInsert copies it back
        /// into the object after SubmitChanges. Any value set before the insert is not the one
        /// stored.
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
                // The comparison keeps a same-value assignment from raising either event.
                // PropertyChanging fires before the field changes, so listeners still see the old
                // value.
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
                if (_lineOne != value)
                {
                    NotifyPropertyChanging("LineOne");
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        /// <summary>
        /// Every remaining column is a nullable string that raises no change events. Values such as
        /// price, bought and startTime are kept as text, so any parsing or comparison happens
        /// outside this class.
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
