/*
 * Defines the LINQ to SQL context for the local database, exposing deal, favourite and site-list
 * tables.
 */
using System.Data.Linq;

namespace Helper
{
    public class ToDoDataContext : DataContext
    {
        public ToDoDataContext(string connectionString)
            : base(connectionString) { }

        public Table<tuanItem> ToDoItems
            {
            get
                {
                return this.GetTable<tuanItem>();
                }
            }
        public Table<favItem> ToDoItemsfav
          {
          get
            {
            return this.GetTable<favItem>();
            }
          }
        public Table<ItemViewModel> SiteListDB
            {
            get
                {
                return this.GetTable<ItemViewModel>();
                }
            }
        public static string DBConnectionString = "Data Source=isostore:/ToDo.sdf";
    }
}
