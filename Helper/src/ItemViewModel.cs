/*
 * Maps one row of a LINQ to SQL table to an object whose properties can be bound to a UI. Each
 * setter stores its field only when the new value differs, then raises PropertyChanged with the
 * property name so bound views refresh. The key setter also raises PropertyChanging before the
 * write. The identity key is filled in by the database on insert, while callers set the five
 * string columns.
 */
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Helper
{
    /// <summary>
    /// With no Name given, the mapped table name comes from the class name.
    /// </summary>
    [Table]
    public class ItemViewModel : INotifyPropertyChanged
    {
        // Define the database columns.
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ToDoItemId
        {
            get { return this._toDoItemId; }
            set
            {
                // The equality guard stops a repeated assignment of the same id, such as 0 on a
                // new item, from raising either event.
                if (this._toDoItemId != value)
                {
                    // PropertyChanging fires before the field is written, so handlers can still
                    // read the old id.
                    this.NotifyPropertyChanging("ToDoItemId");
                    this._toDoItemId = value;
                    this.NotifyPropertyChanged("ToDoItemId");
                }
            }
        }
        private int _toDoItemId;

        [Column]
        public string LineOne
        {
            get { return this._lineOne; }
            set
            {
                // String != compares content, so setting "abc" over an equal "abc" raises nothing,
                // and null over null is skipped too, while null over any text counts as a change.
                if (value != this._lineOne)
                {
                    this._lineOne = value;
                    this.NotifyPropertyChanged("LineOne");
                }
            }
        }
        private string _lineOne;

        [Column]
        public string LineTwo
        {
            get { return this._lineTwo; }
            set
            {
                if (value != this._lineTwo)
                {
                    this._lineTwo = value;
                    this.NotifyPropertyChanged("LineTwo");
                }
            }
        }
        private string _lineTwo;

        [Column]
        public string LineThree
        {
            get { return this._lineThree; }
            set
            {
                if (value != this._lineThree)
                {
                    this._lineThree = value;
                    this.NotifyPropertyChanged("LineThree");
                }
            }
        }
        private string _lineThree;

        [Column]
        public string Website
        {
            get { return this._website; }
            set
            {
                if (value != this._website)
                {
                    this._website = value;
                    this.NotifyPropertyChanged("Website");
                }
            }
        }
        private string _website;

        /// <summary>
        /// The count is stored and compared as text, so nothing here parses or checks it as a
        /// number.
        /// </summary>
        [Column]
        public string SiteCount
        {
            get { return this._siteCount; }
            set
            {
                if (value != this._siteCount)
                {
                    this._siteCount = value;
                    this.NotifyPropertyChanged("SiteCount");
                }
            }
        }
        private string _siteCount;

        // INotifyPropertyChanged implementation.
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException, so raising is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        private void NotifyPropertyChanging(string propertyName)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
