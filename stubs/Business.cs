// Stand-in for the platform's business layer (namespaces Welririx.Core.Business, Welririx.Core.Data and
// Welririx.Core.Data.Paging): components over an in-memory store loaded from the plain seed data in
// stubs/Data. One ComponentBase serves every component interface through a transparent proxy; the
// tables and the few components with logic of their own are listed in Schema.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Business
{
    public interface IComponent
    {
        object GetProperty(string propertyPath);
        T GetProperty<T>(string propertyPath);
        void SetProperty(string propertyPath, object value);
        Result Load();
        Result LoadByKey();
        Result LoadByID();
        Result Add();
        Result Update();
        Result Delete();
        Result Clear();
        void CopyFrom(IComponent source);
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    public interface IComponentCollection : IComponent, IEnumerable
    {
        int Count { get; }
        IComponent this[int index] { get; }
        Result Add(IComponent component);
        Result Load(DBOperativeCollection wheres);
        bool HasMoreRecords { get; }
        void EnableAutoPage();
        event EventHandler<PagerEventArgs> AfterPage;
    }

    public static class NullDefault
    {
        public static string StringDefault { get { return ""; } }
        public static DateTime DateTimeDefault { get { return DateTime.MinValue; } }
    }

    public static class Component
    {
        public static bool IsEmptyValue(object value)
        {
            return value == null || value is DBNull || (value is DateTime && (DateTime)value == DateTime.MinValue)
                || (value is string && ((string)value).Trim().Length == 0);
        }
    }

    public class ComponentList : IEnumerable<IComponent>
    {
        private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

        public int Count { get { return items.Count; } }

        public object this[string id] { get { return Find(id); } }

        public void Add(IComponent component, string id)
        {
            if (component == null) return;
            RemoveByID(id);
            items.Add(new KeyValuePair<string, object>(id, component));
        }

        public Result Clear()
        {
            items.Clear();
            return Result.Success;
        }

        public IComponent GetByID(string id)
        {
            return Find(id) as IComponent;
        }

        public T GetById<T>(string id)
        {
            return (T)Find(id);
        }

        public void RemoveByID(string id)
        {
            items.RemoveAll(i => i.Key == id);
        }

        private object Find(string id)
        {
            foreach (KeyValuePair<string, object> i in items)
                if (i.Key == id) return i.Value;
            return null;
        }

        public IEnumerator<IComponent> GetEnumerator()
        {
            return items.Select(i => (IComponent)i.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A table, or a component without one, and the interfaces and logic its components have.
    /// </summary>
    public class TableDef
    {
        public string Moniker;
        public Type Item;
        public Type Collection;
        public Type Behavior = typeof(ComponentBase);
        public Type[] Also = new Type[0];

        public string Table { get { return Moniker == null ? null : Moniker.Substring(Moniker.LastIndexOf('.') + 1); } }
        public string Key { get { return Store.Table(Table) == null ? null : Store.Table(Table).Key; } }

        /// <summary>The table that a nested component (e.g. "Asset" of an inspection) comes from.</summary>
        internal TableDef Relation(string name, Type face)
        {
            foreach (Type t in Faces(face ?? Item))
            {
                PropertyInfo p = t.GetProperty(name);
                if (p != null && Schema.ByType(p.PropertyType) != null) return Schema.ByType(p.PropertyType);
            }
            Store.StoredTable table = Store.Table(Table);
            if (table == null) return null;
            string column = table.Types.Keys.FirstOrDefault(c => c.StartsWith(name + ".", StringComparison.Ordinal));
            if (column == null) return null;
            string key = column.Substring(name.Length + 1);
            List<TableDef> candidates = Store.Tables.Where(t => t.Key == key).Select(t => Schema.ByTable(t.Name)).Where(d => d != null).ToList();
            // Several tables with that key: the one named so, else the one of this table's family
            // (StreetSegmentInspection.InspectionType -> StreetSegmentInspectionType).
            return candidates.Count == 1 ? candidates[0] : candidates.FirstOrDefault(d => d.Table == name)
                ?? candidates.FirstOrDefault(d => d.Table.EndsWith(name, StringComparison.Ordinal) && Table.StartsWith(d.Table.Substring(0, d.Table.Length - name.Length), StringComparison.Ordinal));
        }

        internal static IEnumerable<Type> Faces(Type face)
        {
            if (face == null) yield break;
            yield return face;
            foreach (Type t in face.GetInterfaces()) yield return t;
        }
    }

    /// <summary>
    /// One component: a record of a table (or a view of a record nested in another, with a path
    /// prefix), or a collection of records. Its values are kept by property path.
    /// </summary>
    public class ComponentBase
    {
        internal TableDef Def;
        internal Type Face;
        internal ComponentBase Root;
        internal string Prefix = "";
        internal Dictionary<string, object> Data = new Dictionary<string, object>();
        internal HashSet<string> Joined = new HashSet<string>();
        internal Dictionary<string, ComponentBase> Children = new Dictionary<string, ComponentBase>();
        internal List<ComponentBase> Items = new List<ComponentBase>();
        internal bool IsCollection;
        private object proxy;

        internal object Proxy
        {
            get { return proxy ?? (proxy = new ComponentProxy(Face ?? (IsCollection ? typeof(IComponentCollection) : typeof(IComponent)), this).GetTransparentProxy()); }
        }

        internal Store.StoredTable Table { get { return Def == null ? null : Store.Table(Def.Table); } }

        internal object KeyValue
        {
            get { return Def == null || Def.Key == null ? null : Value(Def.Key); }
        }

        internal object Value(string path)
        {
            object v;
            return Root.Data.TryGetValue(Prefix + path, out v) ? v : null;
        }

        #region Properties by path
        public object GetProperty(string propertyPath)
        {
            return Get(propertyPath, null);
        }

        public T GetProperty<T>(string propertyPath)
        {
            return (T)Get(propertyPath, typeof(T));
        }

        public void SetProperty(string propertyPath, object value)
        {
            Set(propertyPath, value);
        }

        internal object Get(string path, Type want)
        {
            path = StripTable(path);
            int dot = path.IndexOf('.');
            object v;
            if (Root.Data.TryGetValue(Prefix + path, out v)) return Store.Convert(v, want ?? TypeOf(path));
            if (dot > 0)
            {
                return Child(path.Substring(0, dot)).Get(path.Substring(dot + 1), want);
            }
            if (Join() && Root.Data.TryGetValue(Prefix + path, out v)) return Store.Convert(v, want ?? TypeOf(path));
            TableDef rel = Def == null ? null : Def.Relation(path, Face);
            if (rel != null && (want == null || want.IsInterface || want == typeof(object))) return Child(path).Proxy;
            return Store.Default(want ?? TypeOf(path));
        }

        internal void Set(string path, object value)
        {
            path = StripTable(path);
            ComponentBase source = Store.Unwrap(value);
            int dot = path.IndexOf('.');
            // A nested component set to null points at no record.
            if (value == null && dot < 0 && Def != null && Def.Relation(path, Face) != null)
            {
                Child(path).Clear();
                return;
            }
            if (source != null)
            {
                Child(path).CopyFrom(value);
                return;
            }
            if (dot > 0)
            {
                Child(path.Substring(0, dot)).Set(path.Substring(dot + 1), value);
                return;
            }
            if (Root != this && Def != null && path == Def.Key)
            {
                // Pointed at another record, a nested component drops all it had of the one before.
                bool other = !Store.Same(Value(path), value);
                foreach (string k in Root.Data.Keys.Where(k => k.StartsWith(Prefix, StringComparison.Ordinal) && (other || Root.Joined.Contains(k))).ToList())
                    Root.Data.Remove(k);
                Root.Joined.RemoveWhere(k => k.StartsWith(Prefix, StringComparison.Ordinal));
            }
            Root.Data[Prefix + path] = Store.Convert(value, TypeOf(path));
            Root.Joined.Remove(Prefix + path);
        }

        /// <summary>The type of a property: from the component's interfaces, else from the seed columns.</summary>
        internal Type TypeOf(string path)
        {
            int dot = path.IndexOf('.');
            if (dot > 0) return Child(path.Substring(0, dot)).TypeOf(path.Substring(dot + 1));
            foreach (Type t in TableDef.Faces(Face))
            {
                PropertyInfo p = t.GetProperty(path);
                if (p != null && !p.PropertyType.IsInterface && p.PropertyType != typeof(object)) return p.PropertyType;
            }
            Type type;
            return Table != null && Table.Types.TryGetValue(path, out type) ? type : null;
        }

        private string StripTable(string path)
        {
            if (Root == this && Def != null && Def.Table != null && path.StartsWith(Def.Table + ".", StringComparison.Ordinal))
                return path.Substring(Def.Table.Length + 1);
            return path;
        }

        internal ComponentBase Child(string name)
        {
            ComponentBase child;
            string prefix = Prefix + name + ".";
            if (!Root.Children.TryGetValue(prefix, out child))
            {
                TableDef def = Def == null ? null : Def.Relation(name, Face);
                Type face = null;
                foreach (Type t in TableDef.Faces(Face))
                {
                    PropertyInfo p = t.GetProperty(name);
                    if (p != null && p.PropertyType.IsInterface) face = p.PropertyType;
                }
                child = Store.Create(def, face ?? (def == null ? null : def.Item), false);
                child.Root = Root;
                child.Prefix = prefix;
                child.Data = null;
                Root.Children[prefix] = child;
            }
            return child;
        }

        /// <summary>Reads the record a nested component points at, once, for the values not set on it.</summary>
        private bool Join()
        {
            if (Root == this || Def == null || Def.Key == null || Root.Joined.Contains(Prefix + Def.Key + "#")) return false;
            object key = KeyValue;
            if (Component.IsEmptyValue(key)) return false;
            Root.Joined.Add(Prefix + Def.Key + "#");
            Dictionary<string, object> row = Store.Find(Def.Table, Def.Key, key);
            if (row == null) return false;
            foreach (KeyValuePair<string, object> c in row)
            {
                if (!Root.Data.ContainsKey(Prefix + c.Key))
                {
                    Root.Data[Prefix + c.Key] = c.Value;
                    Root.Joined.Add(Prefix + c.Key);
                }
            }
            return true;
        }

        private Dictionary<string, object> Own()
        {
            Dictionary<string, object> own = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> v in Root.Data)
            {
                if (v.Key.StartsWith(Prefix, StringComparison.Ordinal) && !Root.Joined.Contains(v.Key))
                    own[v.Key.Substring(Prefix.Length)] = v.Value;
            }
            return own;
        }

        /// <summary>Puts a record's values in; a nested component's values are joined, all but its key (the parent's own value).</summary>
        private void Fill(Dictionary<string, object> row)
        {
            foreach (string k in Root.Data.Keys.Where(k => k.StartsWith(Prefix, StringComparison.Ordinal)).ToList())
            {
                Root.Data.Remove(k);
                Root.Joined.Remove(k);
            }
            Root.Joined.RemoveWhere(k => k.StartsWith(Prefix, StringComparison.Ordinal));
            foreach (KeyValuePair<string, object> c in row)
            {
                Root.Data[Prefix + c.Key] = c.Value;
                if (Root != this && (Def == null || c.Key != Def.Key)) Root.Joined.Add(Prefix + c.Key);
            }
        }
        #endregion

        #region Records
        public virtual Result Load()
        {
            return IsCollection ? Load(null) : LoadByID();
        }

        public virtual Result LoadByKey()
        {
            if (Def == null || Def.Key == null) return Result.NoDataFound;
            Dictionary<string, object> row = Store.Find(Def.Table, Def.Key, KeyValue);
            if (row == null) return Result.NoDataFound;
            Fill(row);
            return Result.Success;
        }

        /// <summary>Loads the first record that has every value set on this component; none when nothing is set.</summary>
        public virtual Result LoadByID()
        {
            if (Def == null) return Result.NoDataFound;
            List<Filter> filters = Own().Where(v => !Component.IsEmptyValue(v.Value) && !(v.Value is bool))
                .Select(v => new Filter(v.Key, ComparisonOperator.Equals, v.Value)).ToList();
            if (filters.Count == 0) return Result.NoDataFound;
            Dictionary<string, object> row = Store.Select(Def, filters).FirstOrDefault();
            if (row == null) return Result.NoDataFound;
            Fill(row);
            return Result.Success;
        }

        /// <summary>Loads the record that has this component's value at path; the other values set on it do not count.</summary>
        internal Result LoadBy(string path)
        {
            object value = Get(path, typeof(string));
            Clear();
            Set(path, value);
            return LoadByID();
        }

        public virtual Result Add()
        {
            if (Def == null) return Result.Error("Nothing to add to");
            Dictionary<string, object> row = Own();
            Root.Data[Prefix + Def.Key] = Store.Insert(Def.Table, row);
            Root.Joined.Remove(Prefix + Def.Key);
            return Result.Success;
        }

        public virtual Result Update()
        {
            if (Def == null || !Store.Replace(Def.Table, Def.Key, KeyValue, Own()))
                return Result.Error("The record to update was not found");
            return Result.Success;
        }

        public virtual Result Delete()
        {
            if (Def == null || !Store.Remove(Def.Table, Def.Key, KeyValue))
                return Result.Error("The record to delete was not found");
            return Result.Success;
        }

        public virtual Result Clear()
        {
            Fill(new Dictionary<string, object>());
            Items.Clear();
            return Result.Success;
        }

        public void CopyFrom(object source)
        {
            ComponentBase from = Store.Unwrap(source);
            if (from == null || from == this) return;
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> v in from.Root.Data)
                if (v.Key.StartsWith(from.Prefix, StringComparison.Ordinal))
                    values[v.Key.Substring(from.Prefix.Length)] = v.Value;
            Fill(values);
            foreach (string k in from.Root.Joined.Where(k => k.StartsWith(from.Prefix, StringComparison.Ordinal)))
                Root.Joined.Add(Prefix + k.Substring(from.Prefix.Length));
            if (from.IsCollection) Items = new List<ComponentBase>(from.Items);
        }

        public Result BeginTransaction(string name)
        {
            return Store.Begin(name);
        }

        public Result CommitTransaction(string name)
        {
            return Store.Commit(name);
        }

        public Result RollBackTransaction(string name)
        {
            return Store.RollBack(name);
        }
        #endregion

        #region Collections
        public int Count { get { return Items.Count; } }

        public bool HasMoreRecords { get { return false; } }

        public void EnableAutoPage()
        {
        }

        internal object ItemAt(int index)
        {
            return Items[index].Proxy;
        }

        public Result Add(object component)
        {
            Items.Add(Store.Unwrap(component));
            return Result.Success;
        }

        /// <summary>Loads the records that have the values set on the collection and meet the wheres.</summary>
        public virtual Result Load(DBOperativeCollection wheres)
        {
            List<Filter> filters = Own().Select(v => new Filter(v.Key, ComparisonOperator.Equals, v.Value)).ToList();
            if (wheres != null) filters.AddRange(wheres.Operatives.Select(o => new Filter(o.PropertyPath, o.Comparison, o.Value)));
            return LoadWhere(filters);
        }

        internal Result LoadWhere(IEnumerable<Filter> filters)
        {
            Items.Clear();
            foreach (Dictionary<string, object> row in Store.Select(Def, filters))
            {
                ComponentBase item = Store.Create(Def, Def.Item, false);
                item.Data = new Dictionary<string, object>(row);
                Items.Add(item);
            }
            return Items.Count > 0 ? Result.Success : Result.NoDataFound;
        }

        public Result FindByKey(int key, out IComponent component)
        {
            int index = 0;
            component = null;
            return FindByKey(key, ref component, ref index);
        }

        public Result FindByKey(int key, ref IComponent component, ref int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Converter.CastToInt(Items[i].KeyValue) == key)
                {
                    component = (IComponent)Items[i].Proxy;
                    index = i;
                    return Result.Success;
                }
            }
            return Result.NoDataFound;
        }

        internal void Remove(object key)
        {
            Items.RemoveAll(i => Store.Same(i.KeyValue, key));
        }

        public IEnumerator GetEnumerator()
        {
            return Items.Select(i => i.Proxy).ToList().GetEnumerator();
        }
        #endregion

        /// <summary>Runs a call made through one of the component's interfaces.</summary>
        internal object Dispatch(MethodInfo method, object[] args)
        {
            string name = method.Name;
            if (method.IsSpecialName && name == "get_Item" && args.Length == 1 && args[0] is int) return ItemAt((int)args[0]);
            if (method.IsSpecialName && (name.StartsWith("add_") || name.StartsWith("remove_"))) return null;
            PropertyInfo own = method.IsSpecialName && name.Length > 4 ? GetType().GetProperty(name.Substring(4), BindingFlags.Public | BindingFlags.Instance) : null;
            if (method.IsSpecialName && name.StartsWith("get_") && args.Length == 0)
                return own != null && own.CanRead ? own.GetValue(this, null) : Get(name.Substring(4), method.ReturnType);
            if (method.IsSpecialName && name.StartsWith("set_") && args.Length == 1)
            {
                if (own != null && own.CanWrite) own.SetValue(this, args[0], null);
                else Set(name.Substring(4), args[0]);
                return null;
            }
            ParameterInfo[] wanted = method.GetParameters();
            MethodInfo target = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
                m.Name == name && m.IsGenericMethodDefinition == method.IsGenericMethod && m.GetParameters().Length == wanted.Length
                && m.GetParameters().Select((p, i) => Plain(p.ParameterType).IsAssignableFrom(Plain(wanted[i].ParameterType))).All(ok => ok));
            if (target == null) throw new NotImplementedException(Face + "." + name + " has no stand-in behaviour");
            if (target.IsGenericMethodDefinition) target = target.MakeGenericMethod(method.GetGenericArguments());
            object result = target.Invoke(this, args);
            ComponentBase c = result as ComponentBase;
            return method.ReturnType == typeof(void) ? null : c != null ? c.Proxy : result;
        }

        private static Type Plain(Type t)
        {
            return t.IsByRef ? t.GetElementType() : t;
        }
    }

    internal class ComponentProxy : RealProxy, IRemotingTypeInfo
    {
        internal readonly ComponentBase Target;

        public ComponentProxy(Type face, ComponentBase target) : base(face)
        {
            Target = target;
        }

        public string TypeName { get; set; }

        /// <summary>A component answers to every platform interface the code casts it to.</summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return (fromType.IsInterface && fromType.Namespace != null && fromType.Namespace.StartsWith("Welririx"))
                || (Target.IsCollection && fromType == typeof(IEnumerable));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            try
            {
                MethodInfo method = (MethodInfo)call.MethodBase;
                if (method.DeclaringType == typeof(object))
                    return new ReturnMessage(method.Name == "GetType" ? (object)Target.Face : method.Invoke(Target, args), null, 0, call.LogicalCallContext, call);
                object result = Target.Dispatch(method, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }

    internal class Filter
    {
        internal readonly string Path;
        internal readonly ComparisonOperator Comparison;
        internal readonly object Value;
        internal readonly Func<object, bool> Test;

        internal Filter(string path, ComparisonOperator comparison, object value)
        {
            Path = path;
            Comparison = comparison;
            Value = value;
        }

        internal Filter(string path, Func<object, bool> test)
        {
            Path = path;
            Test = test;
        }

        internal bool Matches(object actual)
        {
            if (Test != null) return Test(actual);
            string a = Converter.CastToString(actual), v = Converter.CastToString(Value);
            switch (Comparison)
            {
                case ComparisonOperator.StartsWith:
                    return a.StartsWith(v, StringComparison.OrdinalIgnoreCase);
                case ComparisonOperator.Like:
                    if (actual != null && !(actual is string)) return Store.Same(actual, Value);
                    string pattern = v.Contains("%") ? "^" + Regex.Escape(v).Replace("%", ".*") + "$" : Regex.Escape(v);
                    return Regex.IsMatch(a, pattern, RegexOptions.IgnoreCase);
                case ComparisonOperator.In:
                    return ((IEnumerable)Value).Cast<object>().Any(x => Store.Same(actual, x));
                default:
                    return Store.Same(actual, Value);
            }
        }
    }

    /// <summary>
    /// The in-memory store: every table of stubs/Data, loaded when the site starts (and again on Reset).
    /// Transactions are named snapshots that a rollback restores.
    /// </summary>
    public static class Store
    {
        internal class StoredTable
        {
            internal string Name;
            internal string Key;
            internal Dictionary<string, Type> Types = new Dictionary<string, Type>();
            internal List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
            internal int LastKey = 1000;

            internal StoredTable Copy()
            {
                StoredTable t = (StoredTable)MemberwiseClone();
                t.Rows = Rows.Select(r => new Dictionary<string, object>(r)).ToList();
                return t;
            }
        }

        private static readonly object sync = new object();
        private static Dictionary<string, StoredTable> tables;
        private static readonly List<KeyValuePair<string, Dictionary<string, StoredTable>>> snapshots = new List<KeyValuePair<string, Dictionary<string, StoredTable>>>();

        /// <summary>Reloads the seed data, dropping every change and open transaction.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                Dictionary<string, StoredTable> loaded = new Dictionary<string, StoredTable>(StringComparer.OrdinalIgnoreCase);
                Assembly a = typeof(Store).Assembly;
                foreach (string res in a.GetManifestResourceNames().Where(n => n.StartsWith("Data.") && n.EndsWith(".csv")))
                {
                    using (StreamReader reader = new StreamReader(a.GetManifestResourceStream(res)))
                    {
                        StoredTable t = Parse(res.Substring(5, res.Length - 9), reader);
                        loaded[t.Name] = t;
                    }
                }
                tables = loaded;
                snapshots.Clear();
            }
        }

        internal static IEnumerable<StoredTable> Tables
        {
            get { lock (sync) { Ensure(); return tables.Values.ToList(); } }
        }

        internal static StoredTable Table(string name)
        {
            if (name == null) return null;
            lock (sync)
            {
                Ensure();
                StoredTable t;
                return tables.TryGetValue(name, out t) ? t : null;
            }
        }

        private static void Ensure()
        {
            if (tables == null) Reset();
        }

        /// <summary>
        /// A table file: a header of name:type columns (int, double, decimal, date, bool; text when
        /// no type is given), the key first; then one record a line, values separated by commas.
        /// </summary>
        private static StoredTable Parse(string name, TextReader reader)
        {
            StoredTable t = new StoredTable { Name = name };
            string[] header = Split(reader.ReadLine());
            string[] columns = header.Select(h => h.Split(':')[0]).ToArray();
            for (int i = 0; i < header.Length; i++)
            {
                string[] parts = header[i].Split(':');
                t.Types[columns[i]] = parts.Length < 2 ? typeof(string)
                    : parts[1] == "int" ? typeof(int) : parts[1] == "double" ? typeof(double) : parts[1] == "decimal" ? typeof(decimal)
                    : parts[1] == "date" ? typeof(DateTime) : parts[1] == "bool" ? typeof(bool) : typeof(string);
            }
            t.Key = columns[0];
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                string[] values = Split(line);
                Dictionary<string, object> row = new Dictionary<string, object>();
                for (int i = 0; i < columns.Length && i < values.Length; i++)
                {
                    if (values[i].Length > 0) row[columns[i]] = Convert(values[i], t.Types[columns[i]]);
                }
                t.Rows.Add(row);
                object key;
                if (row.TryGetValue(t.Key, out key) && key is int) t.LastKey = Math.Max(t.LastKey, (int)key);
            }
            return t;
        }

        private static string[] Split(string line)
        {
            List<string> values = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { cur.Append('"'); i++; }
                else if (ch == '"') quoted = !quoted;
                else if (ch == ',' && !quoted) { values.Add(cur.ToString()); cur.Clear(); }
                else cur.Append(ch);
            }
            values.Add(cur.ToString());
            return values.ToArray();
        }

        internal static Dictionary<string, object> Find(string table, string key, object value)
        {
            lock (sync)
            {
                StoredTable t = Table(table);
                Dictionary<string, object> row = t == null ? null : t.Rows.FirstOrDefault(r => r.ContainsKey(key) && Same(r[key], value));
                return row == null ? null : new Dictionary<string, object>(row);
            }
        }

        internal static List<Dictionary<string, object>> Select(TableDef def, IEnumerable<Filter> filters)
        {
            lock (sync)
            {
                StoredTable t = Table(def.Table);
                if (t == null) return new List<Dictionary<string, object>>();
                List<Filter> all = filters.ToList();
                return t.Rows.Where(r => all.All(f => f.Matches(RowValue(def, r, f.Path))))
                    .OrderBy(r => r.ContainsKey(t.Key) ? r[t.Key] as IComparable : null)
                    .Select(r => new Dictionary<string, object>(r)).ToList();
            }
        }

        /// <summary>A value of a record by path, following nested components to their own tables.</summary>
        internal static object RowValue(TableDef def, Dictionary<string, object> row, string path)
        {
            if (def.Table != null && path.StartsWith(def.Table + ".", StringComparison.Ordinal)) path = path.Substring(def.Table.Length + 1);
            object v;
            if (row.TryGetValue(path, out v)) return v;
            int dot = path.IndexOf('.');
            string head = dot > 0 ? path.Substring(0, dot) : path;
            TableDef rel = def.Relation(head, null);
            if (rel == null || rel.Key == null) return row.Where(c => c.Key.StartsWith(head + ".")).Select(c => c.Value).FirstOrDefault();
            object fk;
            if (!row.TryGetValue(head + "." + rel.Key, out fk)) return null;
            if (dot < 0) return fk;
            Dictionary<string, object> related = Find(rel.Table, rel.Key, fk);
            return related == null ? null : RowValue(rel, related, path.Substring(dot + 1));
        }

        internal static object Insert(string table, Dictionary<string, object> row)
        {
            lock (sync)
            {
                StoredTable t = Table(table);
                if (t.Types[t.Key] == typeof(int)) row[t.Key] = ++t.LastKey;
                t.Rows.Add(row);
                return row[t.Key];
            }
        }

        internal static bool Replace(string table, string key, object value, Dictionary<string, object> row)
        {
            lock (sync)
            {
                StoredTable t = Table(table);
                int i = t == null ? -1 : t.Rows.FindIndex(r => r.ContainsKey(key) && Same(r[key], value));
                if (i < 0) return false;
                t.Rows[i] = row;
                return true;
            }
        }

        internal static bool Remove(string table, string key, object value)
        {
            lock (sync)
            {
                StoredTable t = Table(table);
                return t != null && t.Rows.RemoveAll(r => r.ContainsKey(key) && Same(r[key], value)) > 0;
            }
        }

        internal static Result Begin(string name)
        {
            lock (sync)
            {
                Ensure();
                snapshots.Add(new KeyValuePair<string, Dictionary<string, StoredTable>>(name,
                    tables.ToDictionary(t => t.Key, t => t.Value.Copy(), StringComparer.OrdinalIgnoreCase)));
                return Result.Success;
            }
        }

        internal static Result Commit(string name)
        {
            lock (sync)
            {
                int i = snapshots.FindLastIndex(s => s.Key == name);
                if (i >= 0) snapshots.RemoveRange(i, snapshots.Count - i);
                return Result.Success;
            }
        }

        internal static Result RollBack(string name)
        {
            lock (sync)
            {
                int i = snapshots.FindLastIndex(s => s.Key == name);
                if (i < 0) return Result.Success;
                tables = snapshots[i].Value;
                snapshots.RemoveRange(i, snapshots.Count - i);
                return Result.Success;
            }
        }

        #region Components
        public static T New<T>()
        {
            return (T)New(typeof(T));
        }

        public static object New(Type face)
        {
            TableDef def = Schema.ByType(face);
            return def == null ? null : Create(def, face, face == def.Collection).Proxy;
        }

        public static IComponent New(string moniker)
        {
            if (string.IsNullOrEmpty(moniker)) return null;
            bool collection = moniker.EndsWith("Collection");
            TableDef def = Schema.ByMoniker(collection ? moniker.Substring(0, moniker.Length - 10) : moniker);
            return def == null ? null : (IComponent)Create(def, collection ? def.Collection : def.Item, collection).Proxy;
        }

        internal static ComponentBase Create(TableDef def, Type face, bool collection)
        {
            Type behavior = def == null ? typeof(ComponentBase) : def.Behavior;
            if (collection || !typeof(ComponentBase).IsAssignableFrom(behavior)) behavior = typeof(ComponentBase);
            ComponentBase c = (ComponentBase)Activator.CreateInstance(behavior);
            c.Def = def;
            c.Face = face;
            c.Root = c;
            c.IsCollection = collection;
            return c;
        }

        internal static ComponentBase Unwrap(object o)
        {
            if (o == null || !RemotingServices.IsTransparentProxy(o)) return null;
            ComponentProxy p = RemotingServices.GetRealProxy(o) as ComponentProxy;
            return p == null ? null : p.Target;
        }

        /// <summary>The type whose strings an owner has: a component's interface, else its own type.</summary>
        internal static Type TypeOf(object owner)
        {
            ComponentBase c = Unwrap(owner);
            return c != null ? c.Face : owner == null ? null : owner.GetType();
        }
        #endregion

        #region Values
        internal static bool Same(object a, object b)
        {
            if (a == null || b == null) return Component.IsEmptyValue(a) && Component.IsEmptyValue(b);
            if (a is Enum || b is Enum) return Converter.CastToString(a) == Converter.CastToString(b) || Converter.CastToInt(a) == Converter.CastToInt(b);
            if (IsNumber(a) && IsNumber(b)) return System.Convert.ToDecimal(a) == System.Convert.ToDecimal(b);
            if (IsNumber(a) || IsNumber(b))
            {
                double x, y;
                return double.TryParse(Converter.CastToString(a), NumberStyles.Any, CultureInfo.InvariantCulture, out x)
                    && double.TryParse(Converter.CastToString(b), NumberStyles.Any, CultureInfo.InvariantCulture, out y) && x == y;
            }
            return string.Equals(Converter.CastToString(a).Trim(), Converter.CastToString(b).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNumber(object o)
        {
            return o is int || o is long || o is double || o is decimal || o is float || o is short;
        }

        internal static object Default(Type type)
        {
            if (type == null || type == typeof(string)) return "";
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Converts a value to a property's type; text from the page parses invariantly.</summary>
        internal static object Convert(object value, Type type)
        {
            if (type == null || value == null) return value ?? Default(type);
            if (type.IsInstanceOfType(value)) return value;
            string s = value as string;
            if (type == typeof(string)) return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Converter.CastToString(value);
            if (s != null && s.Trim().Length == 0) return Default(type);
            if (type.IsEnum) return s != null ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
            if (type == typeof(DateTime)) return s != null ? DateTime.Parse(s, CultureInfo.InvariantCulture) : System.Convert.ToDateTime(value);
            if (type == typeof(bool) && s != null) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
            if (type.IsInterface || type == typeof(object)) return value;
            return System.Convert.ChangeType(s != null ? (object)s.Trim() : value, type, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}

namespace Welririx.Core.Data
{
    public enum ComparisonOperator
    {
        Equals,
        StartsWith,
        Like,
        In
    }

    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string moduleCode, string propertyPath, ComparisonOperator comparison, object value)
        {
            PropertyPath = propertyPath;
            Comparison = comparison;
            Value = value;
        }

        internal string PropertyPath { get; private set; }
        internal ComparisonOperator Comparison { get; private set; }
        internal object Value { get; private set; }
    }

    public class DBOperativeCollection
    {
        internal readonly List<IDOperativeByCommonID> Operatives = new List<IDOperativeByCommonID>();

        public void Add(IDOperativeByCommonID operative)
        {
            Operatives.Add(operative);
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    public class PagerEventArgs : EventArgs
    {
        public object Pager { get; private set; }
    }
}
