// Stand-in for the phone's LINQ to SQL (System.Data.Linq over SQL Server Compact). Rows of every
// [Table] class are kept in the isolated-storage file that the connection string names, as XML;
// each context reads a table when first asked and writes its pending changes on SubmitChanges.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        readonly string file;
        readonly Dictionary<Type, ITable> tables = new Dictionary<Type, ITable>();

        public DataContext(string connectionString)
        {
            // "Data Source=isostore:/ToDo.sdf" names the file ToDo.sdf in the application's store.
            string source = connectionString.Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .First(p => p[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))[1].Trim();
            file = source.StartsWith("isostore:", StringComparison.OrdinalIgnoreCase) ? source.Substring(9).TrimStart('/') : source;
        }

        public Table<T> GetTable<T>() where T : class
        {
            ITable t;
            if (!tables.TryGetValue(typeof(T), out t))
            {
                t = new Table<T>(this);
                tables[typeof(T)] = t;
            }
            return (Table<T>)t;
        }

        public bool DatabaseExists() { using (var s = Store()) return s.FileExists(file); }

        public void CreateDatabase()
        {
            if (DatabaseExists()) throw new InvalidOperationException("Database already exists: " + file);
            Write(new XElement("Database"));
        }

        public void DeleteDatabase()
        {
            using (var s = Store())
            {
                if (!s.FileExists(file)) throw new InvalidOperationException("Database does not exist: " + file);
                s.DeleteFile(file);
            }
            foreach (var t in tables.Values) t.Forget();
        }

        /// <summary>Deletes, then inserts with the next identity written back, in one write of the file.</summary>
        public void SubmitChanges()
        {
            // Only inserts and deletes count as changes. Edited properties of rows that were
            // already loaded are never written. LINQ to SQL instead tracks such updates and saves
            // them on SubmitChanges.
            if (!tables.Values.Any(t => t.HasChanges)) return;
            var db = Read();
            foreach (var t in tables.Values) t.Apply(db);
            Write(db);
        }

        public void Dispose() { }

        static IsolatedStorageFile Store() { return IsolatedStorageFile.GetUserStoreForApplication(); }

        internal XElement Read()
        {
            using (var s = Store())
            {
                if (!s.FileExists(file)) throw new InvalidOperationException("Database does not exist: " + file);
                using (var stream = s.OpenFile(file, FileMode.Open, FileAccess.Read))
                    return XElement.Load(stream);
            }
        }

        void Write(XElement db)
        {
            using (var s = Store())
            using (var stream = s.OpenFile(file, FileMode.Create))
                db.Save(stream);
        }
    }

    internal interface ITable
    {
        bool HasChanges { get; }
        void Apply(XElement db);
        void Forget();
    }

    public sealed class Table<T> : IQueryable<T>, ITable where T : class
    {
        static readonly PropertyInfo[] columns = typeof(T).GetProperties()
            .Where(p => p.GetCustomAttribute<ColumnAttribute>() != null).ToArray();
        static readonly PropertyInfo key = columns.FirstOrDefault(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
        static readonly string tableName = typeof(T).GetCustomAttribute<TableAttribute>()?.Name ?? typeof(T).Name;

        readonly DataContext context;
        List<T> rows;
        readonly List<T> inserts = new List<T>();
        readonly List<T> deletes = new List<T>();

        internal Table(DataContext context) { this.context = context; }

        List<T> Rows
        {
            get
            {
                if (rows == null)
                {
                    var t = context.Read().Elements("Table").FirstOrDefault(e => (string)e.Attribute("Name") == tableName);
                    rows = t == null ? new List<T>() : t.Elements("Row").Select(FromXml).ToList();
                }
                return rows;
            }
        }

        public void InsertOnSubmit(T entity) { inserts.Add(entity); }
        public void InsertAllOnSubmit<TSubEntity>(IEnumerable<TSubEntity> entities) where TSubEntity : T { inserts.AddRange(entities.Cast<T>()); }
        public void DeleteOnSubmit(T entity)
        {
            if (entity == null) throw new ArgumentNullException("entity");
            deletes.Add(entity);
        }

        bool ITable.HasChanges { get { return inserts.Count > 0 || deletes.Count > 0; } }
        void ITable.Forget() { rows = null; inserts.Clear(); deletes.Clear(); }

        void ITable.Apply(XElement db)
        {
            var t = db.Elements("Table").FirstOrDefault(e => (string)e.Attribute("Name") == tableName);
            if (t == null) { t = new XElement("Table", new XAttribute("Name", tableName), new XAttribute("Next", 1)); db.Add(t); }
            var cached = Rows;
            foreach (var d in deletes)
            {
                object id = key.GetValue(d);
                t.Elements("Row").Where(r => Equals(Convert.ChangeType((string)r.Element(key.Name), key.PropertyType), id)).Remove();
                cached.RemoveAll(r => Equals(key.GetValue(r), id));
            }
            foreach (var i in inserts)
            {
                if (key != null && key.GetCustomAttribute<ColumnAttribute>().IsDbGenerated)
                {
                    int next = (int)t.Attribute("Next");
                    key.SetValue(i, next);
                    t.SetAttributeValue("Next", next + 1);
                }
                // Nothing checks the key before a row is added, so an entity whose primary key is
                // already stored gets a second row. LINQ to SQL refuses such an insert with an
                // exception.
                t.Add(ToXml(i));
                cached.Add(i);
            }
            inserts.Clear();
            deletes.Clear();
        }

        static XElement ToXml(T entity)
        {
            return new XElement("Row", columns.Select(c => c.GetValue(entity) == null ? null : new XElement(c.Name, c.GetValue(entity))));
        }

        static T FromXml(XElement row)
        {
            var entity = Activator.CreateInstance<T>();
            foreach (var c in columns)
            {
                var e = row.Element(c.Name);
                if (e != null) c.SetValue(entity, Convert.ChangeType(e.Value, c.PropertyType));
            }
            return entity;
        }

        /// <summary>
        /// Queries run as LINQ to Objects over the cached list. A predicate that calls any .NET
        /// method therefore works here, where LINQ to SQL would throw NotSupportedException for a
        /// call it cannot translate to SQL.
        /// </summary>
        IQueryable<T> Query { get { return Rows.AsQueryable(); } }
        public Type ElementType { get { return typeof(T); } }
        public Expression Expression { get { return Expression.Constant(Query); } }
        public IQueryProvider Provider { get { return Query.Provider; } }
        public IEnumerator<T> GetEnumerator() { return Rows.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace System.Data.Linq.Mapping
{
    public enum AutoSync { Default, Always, Never, OnInsert, OnUpdate }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute { public string Name { get; set; } }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public string DbType { get; set; }
        public bool CanBeNull { get; set; } = true;
        public AutoSync AutoSync { get; set; }
    }
}
