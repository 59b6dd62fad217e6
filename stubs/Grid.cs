// Stand-in for the web platform's grid (namespace Welririx.UI.Web.Controls): a table of the records of a
// bound component collection (Bind = its CompList id) or of a DataTable given with AddData, one row per
// record with a check box, and the grid's state on the server (selection, deleted keys, the edited row).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class GridColumn : System.Web.UI.Control
    {
        public string Bind { get { return (string)ViewState["Bind"]; } set { ViewState["Bind"] = value; } }
        public string Moniker { get { return (string)ViewState["Moniker"]; } set { ViewState["Moniker"] = value; } }

        /// <summary>The applet the cell opens with the row's key.</summary>
        public string Zoom { get { return (string)ViewState["Zoom"]; } set { ViewState["Zoom"] = value; } }

        public string HeaderText { get; set; }
        public bool Editable { get; set; }
        public bool Hidden { get; set; }

        /// <summary>The rule of the cell's popup button while the row is edited.</summary>
        public string Popup { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class GridColumnCollection : IEnumerable
    {
        private readonly List<GridColumn> columns;

        internal GridColumnCollection(IEnumerable<GridColumn> columns)
        {
            this.columns = columns.ToList();
        }

        public GridColumn this[string id] { get { return columns.FirstOrDefault(c => c.ID == id) ?? columns.FirstOrDefault(c => c.Bind == id); } }

        internal List<GridColumn> List { get { return columns; } }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class Grid : WebControl, IActionControl
    {
        public string Bind { get { return (string)ViewState["Bind"]; } set { ViewState["Bind"] = value; } }
        public bool CanAdd { get { return ViewState["CanAdd"] as bool? ?? false; } set { ViewState["CanAdd"] = value; } }
        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }

        /// <summary>The column (bind) that keys the rows; by default the record's key or the table's first column.</summary>
        public string Key { get; set; }

        public string AddRule { get; set; }
        public string DeleteRule { get; set; }
        public string EditRule { get; set; }
        public string UpdateRule { get; set; }

        public GridColumnCollection Columns { get { return new GridColumnCollection(Controls.OfType<GridColumn>()); } }

        private GridState State { get { return ((Page)Page).StateOf(this); } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (GridColumn c in Controls.OfType<GridColumn>().Where(c => c.ID == null)) c.ID = c.Bind;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (((Page)Page).Frame != null && Page.Request.HttpMethod == "POST") State.ReadPost(Page.Request.Form, UniqueID);
        }

        public Result AddData(DataTable table)
        {
            return State.AddData(table);
        }

        public void AddData(DataTable table, bool flag)
        {
            State.AddData(table, flag);
        }

        public void ClearData()
        {
            State.ClearData();
        }

        protected override void Render(HtmlTextWriter w)
        {
            GridState gs = State;
            List<GridColumn> shown = Columns.List.Where(c => !c.Hidden).ToList();
            StringBuilder html = new StringBuilder("<table class=\"grid\" id=\"" + ClientID + "\"><tr><th></th>");
            foreach (GridColumn c in shown) html.Append("<th>" + HttpUtility.HtmlEncode(c.HeaderText ?? c.ID) + "</th>");
            html.Append("<th></th></tr>");
            foreach (GridState.GridRow row in gs.Rows)
            {
                string key = Converter.CastToString(row.Key);
                bool editing = gs.EditorKey != null && Store.Same(gs.EditorKey, row.Key);
                html.Append("<tr><td><input type=\"checkbox\" name=\"" + UniqueID + "$sel\" value=\"" + HttpUtility.HtmlAttributeEncode(key) + "\""
                    + (gs.IsSelected(row) ? " checked=\"checked\"" : "") + " /></td>");
                foreach (GridColumn c in shown)
                {
                    string text = Text(row.Cells[c.ID].Value);
                    html.Append("<td>");
                    if (editing && c.Editable)
                    {
                        html.Append("<input type=\"text\" name=\"" + UniqueID + "$c$" + c.ID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(gs.EditText(c.ID, text)) + "\" />");
                        if (c.Popup != null) html.Append(Submit.Html(this, "!pop", c.ID, "...", true));
                    }
                    else if (!string.IsNullOrEmpty(c.Zoom)) html.Append(Submit.Html(this, "!zoom", key, text, true));
                    else html.Append(HttpUtility.HtmlEncode(text));
                    html.Append("</td>");
                }
                html.Append("<td>");
                if (editing) html.Append(Submit.Html(this, "!update", key, "Update", true) + " " + Submit.Html(this, "!cancel", key, "Cancel", true));
                else if (CanEdit) html.Append(Submit.Html(this, "!edit", key, "Edit", Enabled));
                if (CanDelete) html.Append(" " + Submit.Html(this, "!delete", key, "Delete", Enabled));
                html.Append("</td></tr>");
            }
            html.Append("</table>");
            if (CanAdd && AddRule != null) html.Append(Submit.Html(this, AddRule, "", "Add", Enabled));
            w.Write(html.ToString());
        }

        private static string Text(object value)
        {
            if (value is DateTime) return (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString(((DateTime)value).TimeOfDay.Ticks == 0 ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            return Converter.CastToString(value);
        }

        public Result Act(string verb, string arg)
        {
            Page page = (Page)Page;
            GridState gs = State;
            object key = gs.Rows.Select(r => r.Key).FirstOrDefault(k => Converter.CastToString(k) == arg) ?? arg;
            switch (verb)
            {
                case "delete":
                    gs.Delete(key);
                    if (DeleteRule != null) page.Raise(this, DeleteRule, new object[] { key });
                    return Result.Success;
                case "edit":
                    gs.Edit(key);
                    if (EditRule != null) page.Raise(this, EditRule, null);
                    return Result.Success;
                case "update":
                    gs.Update();
                    if (UpdateRule != null) page.Raise(this, UpdateRule, null);
                    else return page.Frame.Applet.RunUpdateGridRows(gs);
                    return Result.Success;
                case "cancel":
                    return gs.AcceptEdits();
                case "pop":
                    page.Raise(this, Columns[arg].Popup, null, gs.ID + "!" + arg);
                    return Result.Success;
                case "zoom":
                    return page.Frame.Applet.Zoom(Columns.List.First(c => !string.IsNullOrEmpty(c.Zoom)).Zoom, key);
            }
            return Result.Success;
        }
    }

    /// <summary>A cell of the edited row of a grid, named "grid!column" like a control.</summary>
    internal class GridCellEditor
    {
        private readonly GridState state;
        private readonly string column;

        private GridCellEditor(GridState state, string column)
        {
            this.state = state;
            this.column = column;
        }

        internal static GridCellEditor Find(Page page, string name)
        {
            int bang = name.IndexOf('!');
            GridState gs;
            if (bang < 0 || page.Frame == null || !page.Frame.Grids.TryGetValue(name.Substring(0, bang), out gs)) return null;
            return new GridCellEditor(gs, name.Substring(bang + 1));
        }

        internal string Value
        {
            get { return state.EditText(column, ""); }
            set { state.SetCellValue("_EDITOR_RECORD_", state.Columns[column], value); }
        }
    }

    public class GridState
    {
        private readonly VisualApplet owner;
        private string bind;
        private string keyBind;
        private DataTable table;
        private List<string> selected = new List<string>();
        private readonly Dictionary<string, string> edits = new Dictionary<string, string>();
        private GridColumnCollection columns = new GridColumnCollection(new GridColumn[0]);

        internal GridState(string id, VisualApplet owner)
        {
            ID = id;
            this.owner = owner;
            DeletedKeys = new ArrayList();
            UpdatedRows = new List<GridRow>();
        }

        internal void Attach(Grid grid)
        {
            bind = grid.Bind;
            keyBind = grid.Key;
            columns = grid.Columns;
        }

        public string ID { get; private set; }
        public object EditorKey { get; private set; }
        public IList DeletedKeys { get; private set; }
        public IList<GridRow> UpdatedRows { get; private set; }
        public GridColumnCollection Columns { get { return columns; } }
        public DataView Data { get { return table == null ? null : new DataView(table); } }

        /// <summary>The collection the grid shows (from the applet's CompList), when it shows no table.</summary>
        internal object Bound { get { return bind == null ? null : owner.Components[bind]; } }

        public IList<GridRow> SelectedRows { get { return Rows.Where(IsSelected).ToList(); } }

        public object SelectedKey
        {
            get
            {
                GridRow row = SelectedRows.FirstOrDefault();
                return row == null ? null : row.Key;
            }
        }

        internal bool IsSelected(GridRow row)
        {
            return selected.Contains(Converter.CastToString(row.Key));
        }

        internal List<GridRow> Rows
        {
            get
            {
                List<GridRow> rows = new List<GridRow>();
                if (table != null)
                {
                    foreach (DataRow r in table.Rows)
                    {
                        if (r.RowState == DataRowState.Deleted) continue;
                        GridRow row = new GridRow(r[keyBind != null && table.Columns.Contains(keyBind) ? keyBind : table.Columns[0].ColumnName]);
                        foreach (GridColumn c in columns.List)
                        {
                            string name = table.Columns.Contains(c.ID) ? c.ID : c.Bind;
                            row.Cells.Add(new GridCell(c, name != null && table.Columns.Contains(name) && !(r[name] is DBNull) ? r[name] : null));
                        }
                        rows.Add(row);
                    }
                    return rows;
                }
                ComponentBase coll = Store.Unwrap(Bound);
                if (coll == null) return rows;
                foreach (ComponentBase item in coll.Items)
                {
                    GridRow row = new GridRow(keyBind != null ? item.Get(keyBind, null) : item.KeyValue);
                    foreach (GridColumn c in columns.List) row.Cells.Add(new GridCell(c, string.IsNullOrEmpty(c.Bind) ? null : item.Get(c.Bind, null)));
                    rows.Add(row);
                }
                return rows;
            }
        }

        internal void ReadPost(System.Collections.Specialized.NameValueCollection form, string uniqueId)
        {
            selected = (form.GetValues(uniqueId + "$sel") ?? new string[0]).ToList();
            foreach (GridColumn c in columns.List)
            {
                string v = form[uniqueId + "$c$" + c.ID];
                if (v != null) edits[c.ID] = v;
            }
        }

        internal string EditText(string column, string fallback)
        {
            string v;
            return edits.TryGetValue(column, out v) ? v : fallback;
        }

        /// <summary>A deleted row leaves a grid that shows a table.</summary>
        internal void Delete(object key)
        {
            DeletedKeys = new ArrayList { key };
            if (table == null) return;
            foreach (DataRow r in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Store.Same(r[keyBind ?? table.Columns[0].ColumnName], key)).ToList()) r.Delete();
        }

        internal void Edit(object key)
        {
            EditorKey = key;
            edits.Clear();
            GridRow row = Rows.FirstOrDefault(r => Store.Same(r.Key, key));
            if (row != null)
                foreach (GridCell cell in row.Cells.Cast<GridCell>().Where(c => c.Column.Editable)) edits[cell.Column.ID] = cell.Value is DateTime ? ((DateTime)cell.Value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Converter.CastToString(cell.Value);
        }

        /// <summary>The edited row, its values typed as the row's own values were.</summary>
        internal void Update()
        {
            UpdatedRows = new List<GridRow>();
            GridRow row = Rows.FirstOrDefault(r => Store.Same(r.Key, EditorKey));
            if (row == null) return;
            GridRow updated = new GridRow(row.Key);
            foreach (GridCell cell in row.Cells)
            {
                string text;
                object value = cell.Value;
                if (edits.TryGetValue(cell.Column.ID, out text))
                {
                    try
                    {
                        value = value == null || value is string ? text : Store.Convert(text, value.GetType());
                    }
                    catch (FormatException)
                    {
                        value = text;
                    }
                }
                updated.Cells.Add(new GridCell(cell.Column, value));
            }
            UpdatedRows.Add(updated);
        }

        public Result Refresh()
        {
            return Result.Success;
        }

        /// <summary>A full refresh draws the grid anew from its data, the edited row closed.</summary>
        public Result Refresh(bool full)
        {
            return full ? AcceptEdits() : Result.Success;
        }

        public Result AcceptEdits()
        {
            EditorKey = null;
            edits.Clear();
            UpdatedRows = new List<GridRow>();
            return Result.Success;
        }

        public Result ClearSelections()
        {
            selected.Clear();
            return Result.Success;
        }

        public Result SelectRows(int start, int count)
        {
            selected = Rows.Skip(start).Take(count).Select(r => Converter.CastToString(r.Key)).ToList();
            return Result.Success;
        }

        public void ClearData()
        {
            table = null;
        }

        public Result AddData(DataTable table)
        {
            this.table = table;
            return Result.Success;
        }

        public void AddData(DataTable table, bool flag)
        {
            AddData(table);
        }

        /// <summary>Writes the edited row's values into the grid's table.</summary>
        public Result SynchronizeDataView(string filter)
        {
            if (table == null || EditorKey == null) return Result.Success;
            foreach (DataRow r in table.Rows)
            {
                if (!Store.Same(r[keyBind ?? table.Columns[0].ColumnName], EditorKey)) continue;
                foreach (KeyValuePair<string, string> e in edits.Where(e => table.Columns.Contains(e.Key)))
                    r[e.Key] = e.Value.Length == 0 ? (object)DBNull.Value : Store.Convert(e.Value, table.Columns[e.Key].DataType);
            }
            return Result.Success;
        }

        public void SetCellValue(string rowKey, GridColumn column, object value)
        {
            if (column != null) edits[column.ID] = Converter.CastToString(value);
        }

        public class GridRow
        {
            internal GridRow(object key)
            {
                Key = key;
                Cells = new GridCellCollection();
            }

            internal object Key { get; private set; }
            public GridCellCollection Cells { get; private set; }
        }

        public class GridCell
        {
            internal GridCell(GridColumn column, object value)
            {
                Column = column;
                Value = value;
            }

            public GridColumn Column { get; private set; }
            public object Value { get; private set; }
        }

        public class GridCellCollection : IEnumerable
        {
            private readonly List<GridCell> cells = new List<GridCell>();

            internal void Add(GridCell cell)
            {
                cells.Add(cell);
            }

            public GridCell this[string columnId]
            {
                get { return cells.FirstOrDefault(c => c.Column.ID == columnId) ?? cells.FirstOrDefault(c => c.Column.Bind == columnId); }
            }

            public GridCell GetByInternalColumnID(string columnId)
            {
                return this[columnId];
            }

            internal GridCell First { get { return cells.FirstOrDefault(); } }

            public IEnumerator GetEnumerator()
            {
                return cells.GetEnumerator();
            }
        }
    }
}
