// Stand-in for the web platform's pages and controls (namespace Welririx.UI.Web.Controls). ASP.NET
// WebForms itself does the work; these classes add the platform's wiring: every page shows one frame of
// the user's desk (see Web.cs) and keeps its control state on the server, controls carry a Bind (a
// component path in the applet's CompList) and the rule they run, and every action is a plain submit
// button named "__act|<control>|<rule or !verb>|<argument>".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using UIControl = System.Web.UI.Control;

namespace Welririx.UI.Web.Controls
{
    /// <summary>The base of every page: finds its frame and applet and runs them through the request.</summary>
    public class Page : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, IActionControl
    {
        internal Frame Frame;
        private int generation;
        private RequestScope request;
        private string redirect;
        private readonly List<object> commands = new List<object>();

        protected string HeaderTitle { set { Title = value; } }

        public string ViewPage { get { return Frame == null ? "" : VirtualPathUtility.GetFileName(Frame.View.TrimStart('~')); } }

        public Result AddCommand(object command)
        {
            commands.Add(command);
            return Result.Success;
        }

        /// <summary>The applet class this page is written for; empty when any applet may show it.</summary>
        internal virtual string AppletName { get { return null; } }

        protected override NameValueCollection DeterminePostBackMode()
        {
            NameValueCollection mode = base.DeterminePostBackMode();
            Desk desk = Desk.Current;
            Frame = desk.Find(Request.QueryString["f"]);
            if (Frame == null || Frame != desk.Top)
            {
                redirect = desk.Top == null ? VirtualPathUtility.ToAbsolute("~/Start.aspx") : desk.Top.Url;
                Frame = null;
                return null;
            }
            generation = Frame.Generation;
            // Every POST counts as a postback here. The base method also wants a view-state or
            // event-target field in the form, and state never travels in the form with this
            // persister.
            if (Request.HttpMethod == "POST") return Request.Form;
            // A GET on a frame that already holds state gives an empty collection, so ASP.NET
            // treats it as a postback and restores the saved state. The base method gives null for
            // a plain GET.
            return Frame.ViewState != null ? new NameValueCollection() : mode;
        }

        /// <summary>
        /// Page state is kept in the user's frame on the server. System.Web.UI.Page's default
        /// persister writes it into a hidden field of the form instead.
        /// </summary>
        protected override PageStatePersister PageStatePersister { get { return new FramePersister(this); } }

        private class FramePersister : PageStatePersister
        {
            private readonly Page page;

            public FramePersister(Page page) : base(page)
            {
                this.page = page;
            }

            public override void Load()
            {
                object[] state = page.Frame == null ? null : page.Frame.ViewState as object[];
                if (state != null)
                {
                    ViewState = state[0];
                    ControlState = state[1];
                }
            }

            public override void Save()
            {
                if (page.Frame != null && page.Frame.Generation == page.generation && Desk.Current.Frames.Contains(page.Frame))
                    page.Frame.ViewState = new object[] { ViewState, ControlState };
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Frame == null) return;
            if (AppletName != null && Frame.Applet.GetType().Name != AppletName)
                throw new HttpException(404, "No applet " + AppletName + " shows this page");
            request = new RequestScope { Page = this, Frame = Frame };
            RequestScope.Current = request;
            BuildView();
            foreach (KeyValuePair<string, string> c in Frame.Containers.ToList()) Swap(c.Key, c.Value, null, true);
        }

        /// <summary>Where a page without markup of its own (the view host) puts the frame's view.</summary>
        internal virtual void BuildView()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Frame == null) return;
            VisualApplet applet = Frame.Applet;
            request.Touch(applet);
            Guard(applet, () => applet.Retrieve());
            if (!Frame.Shown)
            {
                Frame.Shown = true;
                Guard(applet, () => applet.Initialize(null));
                foreach (TabPane tabs in All().OfType<TabPane>().ToList()) tabs.Open(tabs.Pages.FirstOrDefault());
            }
            else if (Request.HttpMethod == "POST")
            {
                foreach (UIControl c in All().Where(c => BindOf(c) != null && (c is TextBox || c is ListControl)).ToList()) CopyIn(c);
            }
            foreach (Action pending in Frame.Pending.ToList())
            {
                Frame.Pending.Remove(pending);
                Guard(applet, () => { pending(); return Result.Success; });
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            if (Frame == null || Request.HttpMethod != "POST") return;
            string target = Request.Form["__EVENTTARGET"];
            IChangeControl changed = string.IsNullOrEmpty(target) ? null : FindControl(target) as IChangeControl;
            if (changed != null && !string.IsNullOrEmpty(changed.ChangeRule)) Raise((UIControl)changed, changed.ChangeRule, null);
            string act = Request.Form.AllKeys.FirstOrDefault(k => k != null && k.StartsWith("__act|"));
            if (act == null) return;
            string[] parts = act.Split('|');
            UIControl source = parts[1].Length == 0 ? this : FindControl(parts[1]);
            if (source == null) return;
            if (parts[2].StartsWith("!")) Guard(Frame.Applet, () => ((IActionControl)source).Act(parts[2].Substring(1), parts[3]));
            else Raise(source, parts[2], parts[3].Length == 0 ? null : new object[] { parts[3] });
        }

        /// <summary>Runs a rule of the frame's applet for a control of this page.</summary>
        internal void Raise(UIControl source, string rule, object[] args, string sourceId = null)
        {
            request.SourceID = sourceId ?? Ui.Decorated(source);
            Guard(Frame.Applet, () => Frame.Applet.Run(rule, args));
        }

        internal static void Guard(VisualApplet applet, Func<Result> work)
        {
            try
            {
                applet.Report(work());
            }
            catch (Exception ex)
            {
                while (ex is System.Reflection.TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                Desk.Current.Message(null, "Error: " + ex.Message);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Frame != null)
            {
                foreach (VisualApplet a in request.Touched.ToList()) a.Save();
                Desk desk = Desk.Current;
                if (desk.Top != Frame || !Frame.Shown) redirect = desk.Top == null ? VirtualPathUtility.ToAbsolute("~/Start.aspx") : desk.Top.Url;
            }
            if (redirect != null)
            {
                Response.Redirect(redirect, false);
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            foreach (UIControl c in All().Where(c => BindOf(c) != null)) CopyOut(c);
            foreach (object command in commands) Apply(command);
            base.OnPreRender(e);
        }

        /// <summary>Messages go into the page after its state is saved, so they do not shift the saved controls.</summary>
        protected override void OnSaveStateComplete(EventArgs e)
        {
            base.OnSaveStateComplete(e);
            if (redirect == null) ShowMessages();
        }

        public Result Act(string verb, string arg)
        {
            if (verb == "answer") Answer(arg);
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Nothing is written while a redirect is pending, unlike System.Web.UI.Page, which
            // always renders its controls.
            if (redirect == null) base.Render(writer);
        }

        #region Controls
        internal IEnumerable<UIControl> All()
        {
            Stack<UIControl> todo = new Stack<UIControl>();
            todo.Push(this);
            while (todo.Count > 0)
            {
                UIControl c = todo.Pop();
                yield return c;
                for (int i = c.Controls.Count - 1; i >= 0; i--) todo.Push(c.Controls[i]);
            }
        }

        internal UIControl Find(Func<UIControl, bool> match)
        {
            return All().FirstOrDefault(c => c.ID != null && match(c));
        }

        internal object ValueOf(string id, bool containing)
        {
            if (id == null) return null;
            GridCellEditor cell = GridCellEditor.Find(this, id);
            if (cell != null) return cell.Value;
            UIControl c = containing ? Find(x => (Ui.Decorated(x) ?? "").Contains(id)) : Find(x => x.ID == id || Ui.Decorated(x) == id);
            if (c is Grid) return StateOf((Grid)c);
            if (c is ListControl) return ((ListControl)c).SelectedValue;
            if (c is ITextControl) return ((ITextControl)c).Text;
            return null;
        }

        internal Result SetValue(string id, object value, bool containing)
        {
            if (id == null) return Result.NoDataFound;
            GridCellEditor cell = GridCellEditor.Find(this, id);
            if (cell != null)
            {
                cell.Value = Converter.CastToString(value);
                return Result.Success;
            }
            UIControl c = containing ? Find(x => (Ui.Decorated(x) ?? "").Contains(id)) : Find(x => x.ID == id || Ui.Decorated(x) == id);
            string text = Converter.CastToString(value);
            if (c is ListControl) Ui.Select((ListControl)c, text);
            else if (c is ITextControl) ((ITextControl)c).Text = text;
            else return Result.NoDataFound;
            if (BindOf(c) != null && (c is TextBox || c is ListControl)) CopyIn(c);
            return Result.Success;
        }

        internal GridState StateOf(Grid grid)
        {
            string name = Ui.Decorated(grid);
            GridState gs;
            if (!Frame.Grids.TryGetValue(name, out gs)) Frame.Grids[name] = gs = new GridState(name, Frame.Applet);
            gs.Attach(grid);
            return gs;
        }

        /// <summary>Loads a user control into a container (a tab pane or a user control container).</summary>
        internal Result Swap(string containerId, string url, string tabId, bool restoring = false)
        {
            UIControl container = Find(c => c.ID == containerId || Ui.Decorated(c) == containerId);
            if (container == null) return Result.NoDataFound;
            string key = Ui.Decorated(container);
            PlaceHolder place = container is TabPane ? ((TabPane)container).Content : (PlaceHolder)container.Controls.OfType<PlaceHolder>().FirstOrDefault();
            if (place == null) container.Controls.Add(place = new PlaceHolder { ID = "c" });
            if (!restoring)
            {
                foreach (string grid in Frame.Grids.Keys.Where(g => g.StartsWith(key + "_")).ToList()) Frame.Grids.Remove(grid);
                place.Controls.Clear();
                Frame.Containers[key] = (tabId == null ? "" : tabId + "|") + url;
            }
            string view = url.Contains("|") ? url.Substring(url.IndexOf('|') + 1) : url;
            if (container is TabPane) ((TabPane)container).Current = url.Contains("|") ? url.Substring(0, url.IndexOf('|')) : tabId;
            UIControl uc = LoadControl(view);
            uc.ID = "v";
            place.Controls.Add(uc);
            if (restoring) return Result.Success;
            return tabId == null ? Result.Success : Frame.Applet.Initialize(tabId);
        }
        #endregion

        #region Binding
        /// <summary>The component path a control shows; search-layout fields are criteria, not bindings.</summary>
        internal static string BindOf(UIControl c)
        {
            IBound b = c as IBound;
            if (b == null || string.IsNullOrEmpty(b.Bind) || b.Bind.IndexOf('.') < 0 || Ui.Ancestor<SearchGridLayout>(c) != null) return null;
            return b.Bind;
        }

        private IComponent ComponentOf(string bind)
        {
            return Frame.Applet.Components.GetByID(bind.Substring(0, bind.IndexOf('.')));
        }

        private void CopyIn(UIControl c)
        {
            string bind = BindOf(c);
            IComponent comp = ComponentOf(bind);
            WebControl w = c as WebControl;
            if (comp == null || (w != null && !w.Enabled) || !c.Visible) return;
            object value = c is ListControl ? ((ListControl)c).SelectedValue : ((ITextControl)c).Text;
            try
            {
                comp.SetProperty(bind.Substring(bind.IndexOf('.') + 1), value);
            }
            catch (Exception)
            {
                request.Invalid.Add(c);
            }
        }

        private void CopyOut(UIControl c)
        {
            string bind = BindOf(c);
            IComponent comp = ComponentOf(bind);
            if (comp == null || (request != null && request.Invalid.Contains(c))) return;
            object value = comp.GetProperty(bind.Substring(bind.IndexOf('.') + 1));
            string format = c is EditBox ? ((EditBox)c).Format : null;
            string text = value is DateTime ? ((DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString(format ?? "yyyy-MM-dd", CultureInfo.InvariantCulture))
                : value is double || value is decimal ? Convert.ToString(value, CultureInfo.InvariantCulture) : Converter.CastToString(value);
            if (c is ListControl) Ui.Select((ListControl)c, text);
            else ((ITextControl)c).Text = text;
        }

        /// <summary>The page's controls pass when every bound value could be taken and no required field is empty.</summary>
        internal bool Validate(RequestScope req)
        {
            bool ok = true;
            foreach (UIControl c in req.Invalid)
            {
                Desk.Current.Message(Ui.Decorated(c), LocalStrings.Load(typeof(Page), "InvalidValue", null));
                ok = false;
            }
            foreach (EditBox box in All().OfType<EditBox>().Where(b => b.Required && b.Visible && b.Text.Trim().Length == 0))
            {
                Desk.Current.Message(Ui.Decorated(box), LocalStrings.Load(typeof(Page), "Required", null));
                ok = false;
            }
            return ok;
        }
        #endregion

        #region Commands and messages
        private void Apply(object command)
        {
            Cmd cmd = command as Cmd;
            if (cmd == null) return;
            UIControl target = cmd.ControlId == null ? null : Find(c => c.ID == cmd.ControlId || Ui.Decorated(c) == cmd.ControlId);
            if (cmd.Message != null) Desk.Current.Message(cmd.ControlId, cmd.Message);
            if (cmd.SubId != null && target != null) target = target.FindControl(cmd.SubId);
            if (target == null) return;
            if (cmd.Visible.HasValue) target.Visible = cmd.Visible.Value;
            if (cmd.Disabled.HasValue && target is WebControl) ((WebControl)target).Enabled = !cmd.Disabled.Value;
            if (cmd.Focus) SetFocus(target);
        }

        /// <summary>Shows the messages of the desk: next to the control they name, else at the top of the form.</summary>
        private void ShowMessages()
        {
            Desk desk = Desk.Current;
            HtmlForm form = All().OfType<HtmlForm>().FirstOrDefault();
            if (form == null) return;
            PlaceHolder top = new PlaceHolder();
            form.Controls.AddAt(0, top);
            foreach (KeyValuePair<string, string> m in desk.Messages)
            {
                string html = "<p class=\"message\">" + HttpUtility.HtmlEncode(m.Value) + "</p>";
                UIControl near = m.Key.Length == 0 ? null : Find(c => c.ID == m.Key || Ui.Decorated(c) == m.Key || (Ui.Decorated(c) ?? "").EndsWith("_" + m.Key));
                if (near == null && m.Key.Contains("!")) near = Find(c => Ui.Decorated(c) == m.Key.Substring(0, m.Key.IndexOf('!')));
                if (near != null && near.Parent != null) near.Parent.Controls.AddAt(near.Parent.Controls.IndexOf(near) + 1, new LiteralControl(html));
                else top.Controls.Add(new LiteralControl(html));
            }
            desk.Messages.Clear();
            if (Frame != null && Frame.Question != null)
                top.Controls.Add(new LiteralControl(Submit.Html(this, "!answer", "Yes", "Yes", true) + " " + Submit.Html(this, "!answer", "No", "No", true)));
        }


        internal void Answer(string answer)
        {
            EventDelegate callback = Frame.Question;
            Frame.Question = null;
            if (callback != null) Guard(Frame.Applet, () => callback(answer));
        }
        #endregion
    }

    /// <summary>How the applets name and find controls.</summary>
    internal static class Ui
    {
        /// <summary>
        /// The name the applets know a control by: search-layout fields are SearchEdit_/SearchCombo_/
        /// SearchRange_ and their ID, an asset control's field is prefixed with the asset control's ID,
        /// other controls are named after their naming containers.
        /// </summary>
        internal static string Decorated(UIControl c)
        {
            if (c == null || c.ID == null) return null;
            AssetControl asset = c.Parent as AssetControl;
            if (asset != null) return asset.ID + "_SearchEdit_" + c.ID;
            if (Ancestor<SearchGridLayout>(c) != null && !(c is Grid))
            {
                if (c is EditBox && !(c.Parent is SearchRange)) return "SearchEdit_" + c.ID;
                if (c is DropDownBox) return "SearchCombo_" + c.ID;
                if (c is SearchRange) return "SearchRange_" + c.ID;
            }
            return c is System.Web.UI.Page ? "" : c.UniqueID.Replace('$', '_');
        }

        internal static T Ancestor<T>(UIControl c) where T : UIControl
        {
            for (UIControl p = c.Parent; p != null; p = p.Parent)
                if (p is T) return (T)p;
            return null;
        }

        internal static void Select(ListControl list, string value)
        {
            // A value that is not in the list leaves the selection as it is. Assigning it to
            // SelectedValue directly throws once the items are there.
            if (list.Items.FindByValue(value) != null) list.SelectedValue = value;
        }
    }

    /// <summary>The host of views that have no page of their own: user controls and stand-in views built in code.</summary>
    public class ViewHost : Page
    {
        internal override void BuildView()
        {
            HtmlForm form = new HtmlForm { ID = "form" };
            LiteralControl head = new LiteralControl();
            PreRender += (sender, e) => head.Text = "<html><head><title>" + HttpUtility.HtmlEncode(Title) + "</title></head><body>";
            Controls.Add(head);
            Controls.Add(form);
            Controls.Add(new LiteralControl("</body></html>"));
            ICodeView code = Frame.Applet as ICodeView;
            if (code != null) code.BuildView(form);
            else
            {
                UIControl view = LoadControl(Frame.View);
                view.ID = "v";
                form.Controls.Add(view);
            }
        }

    }

    /// <summary>A stand-in applet whose view is built in code rather than read from a user control.</summary>
    internal interface ICodeView
    {
        void BuildView(UIControl form);
    }

    /// <summary>The page of an info viewer: its applet is named, next / previous move through the records.</summary>
    public class InfoViewerPage : Page
    {
        private string applet;

        protected string Applet { set { applet = value; } }

        internal override string AppletName { get { return applet; } }
    }

    internal interface IBound
    {
        string Bind { get; }
    }

    internal interface IChangeControl
    {
        string ChangeRule { get; }
    }

    internal interface IActionControl
    {
        Result Act(string verb, string arg);
    }

    /// <summary>The submit buttons that carry actions.</summary>
    internal static class Submit
    {
        internal static string Html(UIControl source, string rule, string arg, string label, bool enabled)
        {
            return "<input type=\"submit\" name=\"" + HttpUtility.HtmlAttributeEncode("__act|" + (source is System.Web.UI.Page ? "" : source.UniqueID) + "|" + rule + "|" + arg)
                + "\" value=\"" + HttpUtility.HtmlAttributeEncode(label) + "\"" + (enabled ? "" : " disabled=\"disabled\"") + " />";
        }
    }

    public class EditBox : TextBox, IBound, IChangeControl
    {
        public string Moniker { get; set; }
        public string Bind { get; set; }
        public bool Required { get; set; }
        public string Format { get; set; }

        /// <summary>The rule of the popup button beside the box.</summary>
        public string Popup { get; set; }

        public string ChangeRule { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            // AutoPostBack is reset from ChangeRule before every render, so a value set in markup
            // or code is overwritten, unlike a plain TextBox.
            AutoPostBack = !string.IsNullOrEmpty(ChangeRule);
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!string.IsNullOrEmpty(Popup)) writer.Write(Submit.Html(this, Popup, "", "...", Enabled));
        }
    }

    public class DropDownItem
    {
        internal readonly string Text;
        internal readonly string Value;

        public DropDownItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public DropDownItem(string text, string value, string extra) : this(text, value)
        {
        }
    }

    public class DropDownBox : DropDownList, IBound, IChangeControl
    {
        public string Bind { get; set; }
        public string ChangeRule { get; set; }

        /// <summary>The CompList id of a collection whose records are the items (DataTextField, DataValueField).</summary>
        public string Source { get; set; }

        public string DefaultValue
        {
            set { Ui.Select(this, value); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Frame frame = string.IsNullOrEmpty(Source) ? null : ((Page)Page).Frame;
            ComponentBase records = frame == null ? null : Store.Unwrap(frame.Applet.Components[Source]);
            if (records == null) return;
            Items.Clear();
            foreach (ComponentBase r in records.Items) Items.Add(new ListItem(Converter.CastToString(r.Get(DataTextField, null)), Converter.CastToString(r.Get(DataValueField, null))));
        }

        public void AddItem(DropDownItem item)
        {
            Items.Add(new ListItem(item.Text, item.Value));
        }

        protected override void OnPreRender(EventArgs e)
        {
            // AutoPostBack is reset from ChangeRule before every render, so a value set in markup
            // or code is overwritten, unlike a plain DropDownList.
            AutoPostBack = !string.IsNullOrEmpty(ChangeRule);
            base.OnPreRender(e);
        }
    }

    public class Label : System.Web.UI.WebControls.Label, IBound
    {
        public string Bind { get; set; }
    }

    public class TextTemplate : Label
    {
    }

    public class HTMLComments : TextBox, IBound
    {
        public HTMLComments()
        {
            TextMode = TextBoxMode.MultiLine;
        }

        public string Bind { get; set; }
    }

    /// <summary>A button that runs its Rule (or, with Verb, a platform action such as "close").</summary>
    public class Button : WebControl
    {
        public string Text { get; set; }
        public string Rule { get; set; }
        public string Argument { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            // Writes only a submit input, without the span and attributes WebControl would render.
            // A button without a Rule is always shown disabled.
            writer.Write(Submit.Html(this, Rule ?? "", Argument ?? "", Text ?? ID, Enabled && Rule != null));
        }
    }

    public class TextButton : Button
    {
    }

    public class MenuCommand : Button
    {
    }

    public class GroupBox : Panel
    {
        public string Text
        {
            get { return GroupingText; }
            set { GroupingText = value; }
        }
    }

    public class GroupArea : Panel
    {
    }

    public class Tree : Panel
    {
    }

    public class UserControlContainer : Panel, INamingContainer
    {
        public string Moniker { get; set; }

        /// <summary>The child applet the container hosts (e.g. a budget-number field), started with Bind; one per frame.</summary>
        public string Applet { get; set; }
        public string Bind { get; set; }

        /// <summary>The hosted child builds its controls into the container on every request.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Frame frame = ((Page)Page).Frame;
            if (string.IsNullOrEmpty(Applet) || frame == null) return;
            VisualApplet child;
            if (!frame.Hosted.TryGetValue(Ui.Decorated(this), out child))
            {
                frame.Hosted[Ui.Decorated(this)] = child = VisualApplet.Create(Applet);
                child.Parent = frame.Applet;
                child.Start(new object[] { Bind });
            }
            ((ICodeView)child).BuildView(this);
        }
    }

    /// <summary>The navigation of a window: Close; next and previous on an info viewer.</summary>
    public class NavigationBar : WebControl, IActionControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"navigation\">");
            if (Page is InfoViewerPage)
                writer.Write(Submit.Html(this, "!previous", "", "Previous", true) + " " + Submit.Html(this, "!next", "", "Next", true) + " ");
            writer.Write(Submit.Html(this, "!close", "", "Close", true) + "</div>");
        }

        public Result Act(string verb, string arg)
        {
            Page page = (Page)Page;
            InfoViewerApplet viewer = page.Frame.Applet as InfoViewerApplet;
            if (verb == "next" && viewer != null) return viewer.InfoNextButtonClicked(null, false);
            if (verb == "previous" && viewer != null) return viewer.InfoPreviousButtonClicked(null, false);
            return CloseApplet(page);
        }

        /// <summary>A modal view closes without handing anything back; a window closes its applet.</summary>
        internal static Result CloseApplet(Page page)
        {
            VisualApplet applet = page.Frame.Applet;
            if (Desk.Current.Frames.Count(f => f.Applet == applet) > 1)
            {
                Desk.Current.Frames.Remove(page.Frame);
                return Result.Success;
            }
            return applet.Close(!page.Frame.Modal, new object[0]);
        }
    }

    /// <summary>Tabs: each TabPage names the rule that fills the pane when the tab is chosen.</summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabPane : WebControl, IActionControl, INamingContainer
    {
        internal readonly PlaceHolder Content = new PlaceHolder { ID = "c" };
        internal string Current;

        internal IEnumerable<TabPage> Pages { get { return Controls.OfType<TabPage>(); } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(Content);
        }

        internal void Open(TabPage tab)
        {
            if (tab != null) ((Page)Page).Raise(this, tab.Rule, new object[] { tab.ID });
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"tabs\" id=\"" + ClientID + "\">");
            foreach (TabPage tab in Pages) writer.Write(Submit.Html(this, "!tab", tab.ID, (tab.ID == Current ? "* " : "") + tab.Text, true) + " ");
            Content.RenderControl(writer);
            writer.Write("</div>");
        }

        public Result Act(string verb, string arg)
        {
            Open(Pages.FirstOrDefault(p => p.ID == arg));
            return Result.Success;
        }
    }

    public class TabPage : WebControl
    {
        public string Text { get; set; }
        public string Rule { get; set; }

        /// <summary>
        /// Writes nothing, unlike WebControl, which renders a span. TabPane draws each tab itself
        /// as a submit button.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>A search layout: its fields are the criteria, its grid the results.</summary>
    public class SearchGridLayout : Panel, IActionControl
    {
        internal Grid ResultGrid { get { return ((Page)Page).All().OfType<Grid>().First(g => Ui.Ancestor<SearchGridLayout>(g) == this); } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            Frame f = ((Page)Page).Frame;
            writer.Write("<div class=\"search\">" + Submit.Html(this, "!search", "", "Search", true));
            if (f.Modal) writer.Write(" " + Submit.Html(this, "!select", "", "Select", true) + " " + Submit.Html(this, "!cancel", "", "Cancel", true));
            writer.Write("</div>");
        }

        public Result Act(string verb, string arg)
        {
            Welririx.Search.SearchApplet search = (Welririx.Search.SearchApplet)((Page)Page).Frame.Applet;
            return verb == "select" ? search.SelectRecord() : verb == "cancel" ? search.Cancel() : search.Search();
        }

        /// <summary>What the fields ask for: a text field's text is contained, other values are equal.</summary>
        internal List<Filter> Criteria()
        {
            List<Filter> filters = new List<Filter>();
            foreach (UIControl c in ((Page)Page).All().Where(c => Ui.Ancestor<SearchGridLayout>(c) == this && !(c.Parent is SearchRange)))
            {
                EditBox box = c as EditBox;
                DropDownBox combo = c as DropDownBox;
                SearchRange range = c as SearchRange;
                AssetControl asset = c as AssetControl;
                if (box != null && !string.IsNullOrEmpty(box.Bind) && box.Text.Trim().Length > 0)
                    filters.Add(new Filter(box.Bind, Core.Data.ComparisonOperator.Like, box.Text.Trim()));
                if (combo != null && !string.IsNullOrEmpty(combo.Bind) && combo.SelectedValue.Length > 0)
                    filters.Add(new Filter(combo.Bind, Core.Data.ComparisonOperator.Equals, combo.SelectedValue));
                if (asset != null && !string.IsNullOrEmpty(asset.Bind_Asset) && asset.Box.Text.Trim().Length > 0)
                    filters.Add(new Filter(asset.Bind_Asset, Core.Data.ComparisonOperator.StartsWith, asset.Box.Text.Trim()));
                if (range != null) filters.AddRange(range.Criteria());
            }
            return filters;
        }
    }

    /// <summary>A from / to pair of boxes searching one value.</summary>
    public class SearchRange : WebControl, INamingContainer
    {
        private readonly EditBox from = new EditBox { ID = "from" };
        private readonly EditBox to = new EditBox { ID = "to" };

        public SearchRange()
        {
            Controls.Add(from);
            Controls.Add(to);
        }

        public string Bind
        {
            set { from.Bind = to.Bind = value; }
        }

        public EditBox this[int index] { get { return index == 0 ? from : to; } }

        internal IEnumerable<Filter> Criteria()
        {
            DateTime low, high;
            if (DateTime.TryParse(from.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out low))
                yield return new Filter(from.Bind, v => v is DateTime && (DateTime)v >= low);
            if (DateTime.TryParse(to.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out high))
                yield return new Filter(to.Bind, v => v is DateTime && (DateTime)v <= high.Date.AddDays(1).AddTicks(-1));
        }
    }

    /// <summary>An asset field: the asset's ID in a box named ebID.</summary>
    public class AssetControl : WebControl
    {
        internal readonly EditBox Box = new EditBox { ID = "ebID" };

        public AssetControl()
        {
            Controls.Add(Box);
        }

        public string AssetTypeList { get; set; }
        public string Bind_Asset { get; set; }
        public string Bind_Moniker { get; set; }
    }

    public class CmdShowMessageBox
    {
        public enum MessageBoxType
        {
            Information,
            Warning,
            Error,
            YesNo
        }

        public enum MessageBoxButton
        {
            Yes
        }
    }

    /// <summary>A command to the page: what it does to the control it names.</summary>
    public class Cmd
    {
        internal string ControlId;
        internal string SubId;
        internal string Message;
        internal bool? Visible;
        internal bool? Disabled;
        internal bool Focus;
    }

    public class CmdSetActionButtonCommandsVisibility : Cmd
    {
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool buttonVisible, string commandId, bool commandVisible)
        {
            ControlId = buttonId;
            SubId = commandId;
            Visible = commandVisible;
        }
    }

    public class CmdSetFocus : Cmd
    {
        public CmdSetFocus(string controlId)
        {
            ControlId = controlId;
            Focus = true;
        }
    }

    public class CmdSetInternalButtonDisabled : Cmd
    {
        public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
        {
            ControlId = buttonId;
            Disabled = disabled;
        }
    }

    public class CmdSetInternalButtonVisible : Cmd
    {
        public CmdSetInternalButtonVisible(string buttonId, bool visible)
        {
            ControlId = buttonId;
            Visible = visible;
        }
    }

    public class CmdSetPageLevelMsg : Cmd
    {
        public CmdSetPageLevelMsg(string id, string message, bool flag)
        {
            Message = message;
        }
    }

    public class CmdSetValidationMsg : Cmd
    {
        public CmdSetValidationMsg(string controlId, string message)
        {
            ControlId = controlId;
            Message = message;
        }
    }
}
