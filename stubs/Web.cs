// Stand-in for the web platform's applet layer (namespaces Welririx.UI.Web, Welririx.UI.Web.Events and
// Welririx.Search): applets kept in the user's session, the views they open (a stack of frames shown
// one at a time in the browser), child applets with their callbacks, component binding helpers and the
// search applet. The pages that show the frames are in Controls.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using UIControl = System.Web.UI.Control;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public class WebCallableAttribute : Attribute
    {
        public WebCallableAttribute(bool callable)
        {
        }
    }

    /// <summary>
    /// The signed-in user of the stand-in platform. Its access comes from the Web.config setting
    /// "Welririx.UserAccess": entries separated by ';', "*" for everything, "!" before an access id or
    /// path to deny it. Licences stand for a licence server and are never granted.
    /// </summary>
    public class CurrentUserInfo
    {
        private static string access;

        public static string AccessSetting
        {
            get { return access ?? ConfigurationManager.AppSettings["Welririx.UserAccess"] ?? ""; }
            set { access = value; }
        }

        public bool HasAccess(int accessId)
        {
            return Allows(accessId.ToString());
        }

        public bool HasAccess(string[] accessPath)
        {
            return Allows(string.Join("/", accessPath.Where(p => p.Length > 0)));
        }

        public bool HasLicense(object license)
        {
            return false;
        }

        private static bool Allows(string what)
        {
            string[] entries = AccessSetting.Split(';').Select(e => e.Trim()).ToArray();
            if (entries.Any(e => e.StartsWith("!") && e.Substring(1).Equals(what, StringComparison.OrdinalIgnoreCase))) return false;
            return entries.Any(e => e == "*" || e.Equals(what, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class VisualContext
    {
        public VisualContext(object arg1, Controls.Page page, object arg3, string appletId, string moniker, object data)
        {
            Moniker = moniker;
            Data = data;
        }

        internal VisualContext(VisualApplet applet)
        {
            InstanceId = applet.Id;
            SourceID = RequestScope.Current == null ? null : RequestScope.Current.SourceID;
        }

        internal string Moniker { get; private set; }
        public string SourceID { get; private set; }
        public string InstanceId { get; private set; }
        public HttpSessionState Session { get { return HttpContext.Current.Session; } }
        public object Data { get; private set; }
    }

    /// <summary>A child applet hosted in a container of the page (e.g. a budget-number field).</summary>
    public class VisualDelegate
    {
        internal VisualDelegate(string appletId, string moniker)
        {
            AppletID = appletId;
            Moniker = moniker;
        }

        public string AppletID { get; private set; }
        public string Moniker { get; private set; }
    }

    /// <summary>One view shown in the browser: an applet's page, or a modal view over it.</summary>
    internal class Frame
    {
        private static int last;
        internal readonly int Id = ++last;
        internal VisualApplet Applet;
        internal string View;
        internal bool Modal;
        internal bool Shown;
        internal object ViewState;
        internal readonly Dictionary<string, string> Containers = new Dictionary<string, string>();
        internal readonly Dictionary<string, GridState> Grids = new Dictionary<string, GridState>();
        internal readonly Dictionary<string, VisualApplet> Hosted = new Dictionary<string, VisualApplet>();
        internal readonly List<Action> Pending = new List<Action>();
        internal EventDelegate Question;
        internal int Generation;

        internal string Url
        {
            get
            {
                string page = View.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase) ? View : "~/View.aspx";
                return VirtualPathUtility.ToAbsolute(page.StartsWith("~") ? page : "~/" + page.TrimStart('/')) + "?f=" + Id;
            }
        }

        internal void Show(string view)
        {
            View = view;
            Generation++;
            Shown = false;
            ViewState = null;
            Containers.Clear();
            Grids.Clear();
            Hosted.Clear();
        }
    }

    /// <summary>The frames of one user's session, the top one being what the browser shows.</summary>
    internal class Desk
    {
        internal readonly List<Frame> Frames = new List<Frame>();
        internal readonly List<KeyValuePair<string, string>> Messages = new List<KeyValuePair<string, string>>();

        internal static Desk Current
        {
            get
            {
                HttpSessionState session = HttpContext.Current.Session;
                Desk desk = session["Welririx.Desk"] as Desk;
                if (desk == null) session["Welririx.Desk"] = desk = new Desk();
                return desk;
            }
        }

        internal Frame Top { get { return Frames.LastOrDefault(); } }

        internal Frame Find(string id)
        {
            return Frames.FirstOrDefault(f => f.Id.ToString() == id);
        }

        internal Frame TopOf(VisualApplet applet)
        {
            return Frames.LastOrDefault(f => f.Applet == applet);
        }

        internal void Message(string controlId, string text)
        {
            if (!string.IsNullOrEmpty(text)) Messages.Add(new KeyValuePair<string, string>(controlId ?? "", text));
        }
    }

    /// <summary>What one request works on: its page, frame, the control that raised the event.</summary>
    internal class RequestScope
    {
        internal Controls.Page Page;
        internal Frame Frame;
        internal string SourceID;
        internal readonly List<VisualApplet> Touched = new List<VisualApplet>();
        internal readonly List<UIControl> Invalid = new List<UIControl>();

        internal static RequestScope Current
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Items["Welririx.Request"] as RequestScope; }
            set { HttpContext.Current.Items["Welririx.Request"] = value; }
        }

        /// <summary>Runs a callback as if raised by the control that opened the child applet.</summary>
        internal static Result WithSource(string source, Func<Result> work)
        {
            string saved = Current.SourceID;
            Current.SourceID = source;
            try
            {
                return work();
            }
            finally
            {
                Current.SourceID = saved;
            }
        }

        internal void Touch(VisualApplet applet)
        {
            if (!Touched.Contains(applet)) Touched.Add(applet);
        }
    }

    public class Applet
    {
        internal readonly Dictionary<string, object> State = new Dictionary<string, object>();

        public object GetStateValue(string key)
        {
            object v;
            return State.TryGetValue(key, out v) ? v : null;
        }
    }

    public class VisualApplet : Applet
    {
        private static int last;
        internal readonly string Id = "A" + (++last);
        internal VisualApplet Parent;
        internal EventDelegate Callback;
        internal string CallerSourceId;
        internal bool Saved;
        private readonly ComponentList compList = new ComponentList();
        private readonly CurrentUserInfo user = new CurrentUserInfo();

        protected virtual string PageUrl { get { return null; } }
        protected string PagePath { get { return "~"; } }
        protected ComponentList CompList { get { return compList; } }
        internal ComponentList Components { get { return compList; } }
        protected VisualContext VContext { get { return new VisualContext(this); } }
        protected Controls.Page Page { get { return RequestScope.Current == null ? null : RequestScope.Current.Page; } }
        protected CurrentUserInfo CurrentUser { get { return user; } }

        protected IEnumerable ChildDelegates
        {
            get
            {
                Frame f = Desk.Current.TopOf(this);
                return f == null ? new List<VisualDelegate>() : f.Hosted.Select(h => new VisualDelegate(h.Value.GetType().FullName, h.Key)).ToList();
            }
        }

        #region Life cycle
        public virtual Result InitView()
        {
            return Result.Success;
        }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected virtual Result RetrieveStateSettings()
        {
            return Result.Success;
        }

        protected virtual void SaveStateSettings(bool final)
        {
        }

        protected virtual void CleanUpStateSettings()
        {
        }

        /// <summary>Saves the edited rows of a grid bound to a component collection.</summary>
        protected virtual Result UpdateGridRows(GridState gs)
        {
            Result r = Result.Success;
            ComponentBase coll = Store.Unwrap(gs.Bound);
            if (coll == null) return r;
            foreach (GridState.GridRow row in gs.UpdatedRows)
            {
                ComponentBase item = coll.Items.FirstOrDefault(i => Store.Same(i.KeyValue, row.Key));
                if (item == null) continue;
                foreach (GridState.GridCell cell in row.Cells)
                {
                    if (!string.IsNullOrEmpty(cell.Column.Bind) && cell.Column.Editable) item.Set(cell.Column.Bind, cell.Value);
                }
                r += item.Update();
            }
            gs.AcceptEdits();
            return r;
        }

        internal Result RunUpdateGridRows(GridState gs)
        {
            return UpdateGridRows(gs);
        }

        internal Result Start(object[] args)
        {
            Result r = SetDefaultValues();
            MethodInfo init = Overload("InitView", args);
            if (init == null) throw new MissingMethodException(GetType().FullName, "InitView");
            return r + (Result)init.Invoke(this, Arguments(init, args));
        }

        internal Result Retrieve()
        {
            return Saved ? RetrieveStateSettings() : Result.Success;
        }

        internal void Save()
        {
            SaveStateSettings(false);
            Saved = true;
        }

        internal Result Initialize(string tabId)
        {
            return tabId == null ? InitialLoad() : ((InfoViewerApplet)this).RunInitialLoad(tabId);
        }

        /// <summary>Runs the public method a page control names, with the arguments it carries.</summary>
        internal Result Run(string rule, object[] args)
        {
            MethodInfo m = Overload(rule, args) ?? GetType().GetMethods().FirstOrDefault(x => x.Name == rule && x.GetParameters().Length == 0);
            if (m == null) throw new MissingMethodException(GetType().FullName, rule);
            object result = m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : Arguments(m, args));
            return result as Result ?? Result.Success;
        }

        private MethodInfo Overload(string name, object[] args)
        {
            args = args ?? new object[0];
            List<MethodInfo> candidates = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToList();
            MethodInfo exact = candidates.Where(m => m.GetParameters().Length == args.Length && !IsParams(m)
                    && m.GetParameters().Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                .OrderBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(object))).FirstOrDefault();
            return exact ?? candidates.FirstOrDefault(IsParams);
        }

        private static bool IsParams(MethodInfo m)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length == 1 && ps[0].ParameterType == typeof(object[]);
        }

        private static object[] Arguments(MethodInfo m, object[] args)
        {
            return IsParams(m) ? new object[] { args ?? new object[0] } : args;
        }
        #endregion

        #region State
        protected T GetStateValue<T>(string key)
        {
            object v = GetStateValue(key);
            return v == null ? default(T) : (T)v;
        }

        protected void SaveStateValue(string key, object value)
        {
            State[key] = value;
        }

        protected void ClearStateValue(string key)
        {
            State.Remove(key);
        }
        #endregion

        #region Components
        protected IComponent NewComponent(string moniker)
        {
            return Store.New(moniker);
        }

        protected object NewComponent(Type type)
        {
            return Store.New(type);
        }

        protected T NewComponent<T>()
        {
            return Store.New<T>();
        }

        /// <summary>Removes the rows deleted in a grid from the collection it shows.</summary>
        protected Result BindDeletedGridRows(GridState gs)
        {
            ComponentBase coll = gs == null ? null : Store.Unwrap(gs.Bound);
            if (coll != null)
            {
                foreach (object key in gs.DeletedKeys) coll.Remove(key);
            }
            return Result.Success;
        }
        #endregion

        #region Views
        protected Result SetViewPage(string url)
        {
            Desk desk = Desk.Current;
            Frame f = desk.TopOf(this);
            if (f == null) desk.Frames.Add(f = new Frame { Applet = this });
            f.Show(url);
            return Result.Success;
        }

        protected Result OpenWindow(string url, int width, int height)
        {
            return SetViewPage(url);
        }

        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            Frame f = new Frame { Applet = this, Modal = true };
            f.Show(url);
            Desk.Current.Frames.Add(f);
            return Result.Success;
        }

        /// <summary>Closes this applet's modal view and runs the rule on the view beneath.</summary>
        protected Result CloseModalView(string callbackRule, params object[] args)
        {
            Desk desk = Desk.Current;
            Frame top = desk.TopOf(this);
            if (top != null) desk.Frames.Remove(top);
            Frame under = desk.TopOf(this);
            if (under == null) return Close(false, null);
            if (!string.IsNullOrEmpty(callbackRule)) under.Pending.Add(() => Report(Run(callbackRule, args)));
            return Result.Success;
        }

        /// <summary>Closes this (child) applet and hands the value back to the applet that called it.</summary>
        protected Result CloseModalView(bool commit, object value)
        {
            return Close(commit, new[] { value });
        }

        protected Result CloseView(bool commit)
        {
            Desk desk = Desk.Current;
            if (desk.Frames.Count(f => f.Applet == this) > 1)
            {
                desk.Frames.Remove(desk.TopOf(this));
                return Result.Success;
            }
            return Close(commit, new object[0]);
        }

        internal Result Close(bool commit, object[] value)
        {
            Desk desk = Desk.Current;
            desk.Frames.RemoveAll(f => f.Applet == this);
            CleanUpStateSettings();
            if (RequestScope.Current != null) RequestScope.Current.Touched.Remove(this);
            Frame parentFrame = Parent == null ? null : desk.TopOf(Parent);
            if (commit && Callback != null && parentFrame != null)
            {
                EventDelegate callback = Callback;
                string source = CallerSourceId;
                VisualApplet parent = Parent;
                parentFrame.Pending.Add(() => parent.Report(RequestScope.WithSource(source, () => callback(value))));
            }
            return Result.Success;
        }

        protected Result SwapView(string containerId, string url)
        {
            return Page.Swap(containerId, url, null);
        }

        /// <summary>Creates an applet by its type name, shows its view and calls back when it closes.</summary>
        protected Result CallChildApplet(string appletId, EventDelegate callback, params object[] args)
        {
            VisualApplet child = Create(appletId);
            child.Parent = this;
            child.Callback = callback;
            child.CallerSourceId = RequestScope.Current == null ? null : RequestScope.Current.SourceID;
            if (RequestScope.Current != null) RequestScope.Current.Touch(child);
            Result r = child.Start(args);
            if (Desk.Current.TopOf(child) == null && RequestScope.Current != null) RequestScope.Current.Touched.Remove(child);
            return r;
        }

        /// <summary>Opens the applet a grid column zooms to, with the row's key.</summary>
        internal Result Zoom(string appletId, object key)
        {
            return CallChildApplet(appletId, null, key);
        }

        internal static VisualApplet Create(string appletId)
        {
            Type t = Type.GetType(appletId) ?? BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .Select(a => a.GetType(appletId)).FirstOrDefault(x => x != null);
            if (t == null) throw new TypeLoadException("No applet " + appletId);
            return (VisualApplet)Activator.CreateInstance(t);
        }

        /// <summary>The stand-in search popup over a table, for a field that has no popup of its own.</summary>
        protected void SystemPopupSearch(string moniker, string bind)
        {
            CallChildApplet(typeof(Welririx.Search.SystemSearchApplet).FullName, SystemPopupClosed, moniker, bind);
        }

        protected Result SystemPopupSearch()
        {
            UIControl source = FindControl(VContext.SourceID);
            string moniker = source is EditBox ? ((EditBox)source).Moniker : null;
            string bind = source is EditBox ? ((EditBox)source).Bind : null;
            SystemPopupSearch(moniker, bind == null ? null : bind.Substring(bind.IndexOf('.') + 1));
            return Result.Success;
        }

        protected Result SystemPopupClosed(params object[] args)
        {
            GridState gs = args.Length > 0 ? args[0] as GridState : null;
            if (gs == null || gs.SelectedRows.Count == 0) return Result.Success;
            return SetControlValue(VContext.SourceID, gs.SelectedRows[0].Cells.First.Value);
        }

        public Result Execute(string rule)
        {
            return Run(rule, null);
        }

        /// <summary>The child applet of a container of the current page that the context names.</summary>
        protected static Result GetAppletInstance(out VisualApplet applet, VisualContext context)
        {
            Frame f = RequestScope.Current == null ? null : RequestScope.Current.Frame;
            applet = f != null && f.Hosted.ContainsKey(context.Moniker) ? f.Hosted[context.Moniker] : null;
            return applet == null ? Result.NoDataFound : Result.Success;
        }
        #endregion

        #region Controls
        protected UIControl FindControl(string id)
        {
            return Page == null || id == null ? null : Page.Find(c => c.ID == id || Ui.Decorated(c) == id);
        }

        protected T FindControl<T>(string id)
        {
            object c = FindControl(id);
            return c is T ? (T)c : default(T);
        }

        protected object GetControlValue(string id)
        {
            return Page == null ? null : Page.ValueOf(id, false);
        }

        protected object GetControlValueContaining(string id)
        {
            return Page == null ? null : Page.ValueOf(id, true);
        }

        protected T GetControlValueContaining<T>(string id)
        {
            object v = GetControlValueContaining(id);
            return v is T ? (T)v : default(T);
        }

        protected object GetControlValContaining(string id)
        {
            return GetControlValueContaining(id);
        }

        protected T GetControlValContaining<T>(string id)
        {
            return GetControlValueContaining<T>(id);
        }

        protected Result SetControlValue(string id, object value)
        {
            return Page == null ? Result.NoDataFound : Page.SetValue(id, value, false);
        }

        protected Result SetControlValueContaining(string id, object value)
        {
            return Page == null ? Result.NoDataFound : Page.SetValue(id, value, true);
        }

        protected Result SetValidationMessage(string id, string message)
        {
            Desk.Current.Message(id, message);
            return Result.Success;
        }

        protected void EnableControl(string id, bool enabled)
        {
            System.Web.UI.WebControls.WebControl c = FindControl(id) as System.Web.UI.WebControls.WebControl;
            if (c != null) c.Enabled = enabled;
        }

        protected string GetDecoratedName(string id)
        {
            UIControl c = Page == null ? null : Page.Find(x => x.ID == id);
            return c == null ? null : Ui.Decorated(c);
        }

        protected bool ValidatePageControls()
        {
            return Page == null || Page.Validate(RequestScope.Current);
        }

        /// <summary>Checks the child applets hosted in the containers of this applet's view.</summary>
        protected Result ValidateChildApplets()
        {
            Result r = Result.Success;
            Frame f = Desk.Current.TopOf(this);
            if (f != null) foreach (VisualApplet child in f.Hosted.Values) r += child.Validate();
            return r;
        }

        /// <summary>What a hosted child applet checks before the applet hosting it saves.</summary>
        internal virtual Result Validate()
        {
            return Result.Success;
        }
        #endregion

        #region Strings and messages
        protected string LoadLocalString(string id, params string[] args)
        {
            return LocalStrings.Load(GetType(), id, args);
        }

        protected string LoadLocalString(string id, Type owner)
        {
            return LocalStrings.Load(owner, id, null);
        }

        protected Result OpenMessageBox(string message)
        {
            Desk.Current.Message(null, message);
            return Result.Success;
        }

        protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
        {
            return OpenMessageBox(message);
        }

        /// <summary>A Yes/No question: the answer ("Yes" or "No") is posted to the callback.</summary>
        protected void OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton defaultButton)
        {
            Desk.Current.Message(null, message);
            Frame f = Desk.Current.TopOf(this);
            if (f != null) f.Question = callback;
        }

        protected void OpenErrorBox(Exception exception)
        {
            Desk.Current.Message(null, exception.Message);
        }

        internal void Report(Result r)
        {
            if (r != null && !r.IsSuccess) Desk.Current.Message(null, r.Description);
        }
        #endregion
    }

    /// <summary>
    /// A field applet hosted in a container of a page (UserControlContainer Applet/Bind): Bind names the
    /// component of the hosting applet that the field shows, e.g. "persist.SourceBudgetKey".
    /// </summary>
    public class HostedFieldApplet : VisualApplet
    {
        protected string Bind;

        public Result InitView(string bind)
        {
            Bind = bind;
            return Result.Success;
        }

        /// <summary>The hosting applet's component the field shows.</summary>
        protected IComponent Bound
        {
            get { return (IComponent)Parent.Components.GetByID(Bind.Substring(0, Bind.IndexOf('.'))).GetProperty(Bind.Substring(Bind.IndexOf('.') + 1)); }
        }
    }

    public class ChildVisualApplet : VisualApplet
    {
        protected Result SetViewTabTitle(string title)
        {
            if (Page != null) Page.Title = title;
            return Result.Success;
        }
    }

    /// <summary>An applet that shows one record at a time, with tabs and next / previous.</summary>
    public class InfoViewerApplet : VisualApplet
    {
        private string infoComponent;

        public virtual Result InitView(object key)
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad(string id)
        {
            return Result.Success;
        }

        internal Result RunInitialLoad(string id)
        {
            return InitialLoad(id);
        }

        protected Result InitInfoViewer(object key, string componentId)
        {
            infoComponent = componentId;
            return Result.Success;
        }

        /// <summary>Loads the record after the current one (in key order) into the info component.</summary>
        public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            return Move(1);
        }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            return Move(-1);
        }

        private Result Move(int step)
        {
            ComponentBase c = Store.Unwrap(CompList.GetByID(infoComponent));
            if (c == null || c.Def == null) return Result.NoDataFound;
            List<object> keys = Store.Select(c.Def, new Filter[0]).Select(row => row[c.Def.Key]).ToList();
            int at = keys.FindIndex(k => Store.Same(k, c.KeyValue)) + step;
            if (at < 0 || at >= keys.Count) return Result.NoDataFound;
            c.Set(c.Def.Key, keys[at]);
            return c.LoadByKey();
        }

        /// <summary>Shows a tab's control in the tab pane and runs its initial load.</summary>
        protected Result FillTab(string sourceId, string tabId, string url)
        {
            return Page.Swap(sourceId, url, tabId);
        }

        protected Result DefaultCloseRule()
        {
            return CloseView(true);
        }

        protected Result DefaultUpdateRule()
        {
            IComponent c = CompList.GetByID(infoComponent);
            return c == null ? Result.NoDataFound : c.Update();
        }
    }
}

namespace Welririx.Search
{
    using Welririx.UI.Web;

    /// <summary>
    /// A search view: the fields of its search layout (SearchEdit_, SearchCombo_, SearchRange_) are
    /// the criteria, the layout's grid shows the records found, Select hands the grid back.
    /// </summary>
    public class SearchApplet : VisualApplet
    {
        public virtual Result InitView(object key)
        {
            return Result.Success;
        }

        protected Result InitView(bool modal, bool multiple, string pageUrl)
        {
            return modal ? OpenModalWindow(pageUrl, 0, 0, null) : SetViewPage(pageUrl);
        }

        protected Result InitView(bool modal, string pageUrl)
        {
            return InitView(modal, false, pageUrl);
        }

        protected override Result InitialLoad()
        {
            return PerformSearch();
        }

        protected Result PerformSearch()
        {
            return PerformSearch(null, false);
        }

        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            SearchGridLayout layout = Page == null ? null : (SearchGridLayout)Page.Find(c => c is SearchGridLayout);
            if (layout == null) return Result.NoDataFound;
            Grid grid = layout.ResultGrid;
            TableDef def = Schema.ByMoniker(grid.Bind) ?? Schema.ByTable(grid.Bind);
            ComponentBase found = Store.Create(def, def.Collection, true);
            List<Filter> filters = layout.Criteria();
            if (wheres != null) filters.AddRange(wheres.Operatives.Select(o => new Filter(o.PropertyPath, o.Comparison, o.Value)));
            Result r = found.LoadWhere(filters);
            CompList.Add((IComponent)found.Proxy, grid.Bind);
            GridState gs = Page.StateOf(grid);
            gs.ClearSelections();
            gs.Refresh(true);
            return r.IsNoDataFound ? Result.Success : r;
        }

        public virtual Result SelectRecord()
        {
            SearchGridLayout layout = (SearchGridLayout)Page.Find(c => c is SearchGridLayout);
            GridState gs = Page.StateOf(layout.ResultGrid);
            if (gs.SelectedRows.Count == 0) return Result.Success;
            return CloseModalView(true, gs);
        }

        internal Result Search()
        {
            return PerformSearch(null, false);
        }

        internal Result Cancel()
        {
            return CloseView(false);
        }
    }

    /// <summary>
    /// A stand-in search popup built in code: a field for each criterion, a grid of the records of one
    /// table, and fixed criteria from its caller.
    /// </summary>
    public class StandInSearchApplet : SearchApplet, ICodeView
    {
        internal string Table;
        internal string KeyBind;
        internal string[] Fields = new string[0];
        internal string[] Shown = new string[0];
        internal readonly Dictionary<string, string> Prefill = new Dictionary<string, string>();
        internal readonly List<Filter> Fixed = new List<Filter>();

        protected Result Open()
        {
            return InitView(true, false, "code:" + GetType().Name);
        }

        void ICodeView.BuildView(UIControl form)
        {
            SearchGridLayout layout = new SearchGridLayout { ID = "layout" };
            for (int i = 0; i < Fields.Length; i++)
            {
                layout.Controls.Add(new System.Web.UI.LiteralControl("<label>" + Fields[i] + "</label> "));
                layout.Controls.Add(new EditBox { ID = "f" + i, Bind = Fields[i] });
            }
            Grid grid = new Grid { ID = "grid", Bind = Table, Key = KeyBind };
            for (int i = 0; i < Shown.Length; i++) grid.Controls.Add(new GridColumn { ID = "c" + i, Bind = Shown[i], HeaderText = Shown[i] });
            layout.Controls.Add(grid);
            form.Controls.Add(layout);
        }

        protected override Result InitialLoad()
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                string text;
                if (Prefill.TryGetValue(Fields[i], out text)) SetControlValue("SearchEdit_f" + i, text);
            }
            return base.InitialLoad();
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            if (wheres == null) wheres = new DBOperativeCollection();
            foreach (Filter f in Fixed) wheres.Operatives.Add(new IDOperativeByCommonID(null, f.Path, f.Comparison, f.Value));
            return base.PerformSearch(wheres, substitute);
        }
    }

    /// <summary>The platform's search popup for a field: the records of a table, handing back the chosen row.</summary>
    public class SystemSearchApplet : StandInSearchApplet
    {
        public Result InitView(string moniker, string bind)
        {
            TableDef def = Schema.ByMoniker(moniker);
            Table = def == null ? moniker : def.Table;
            Fields = new[] { bind };
            Shown = new[] { bind };
            return Open();
        }
    }
}
