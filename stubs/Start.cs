// Stand-in for the platform's menu (namespace Welririx.UI.Web): the start page of the site lists what a
// user opens from the menu and starts the module's applets as the platform would.
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using UIControl = System.Web.UI.Control;

namespace Welririx.UI.Web
{
    /// <summary>GET /Start.aspx: a new desk with the menu on it.</summary>
    public class StartPage : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            Desk desk = Desk.Current;
            desk.Frames.Clear();
            desk.Messages.Clear();
            new StartApplet().InitView();
            context.Response.Redirect(desk.Top.Url, false);
        }
    }

    /// <summary>The menu: each entry starts an applet of the module the way the platform does.</summary>
    public class StartApplet : VisualApplet, ICodeView
    {
        public override Result InitView()
        {
            return SetViewPage("code:Start");
        }

        void ICodeView.BuildView(UIControl form)
        {
            form.Controls.Add(new LiteralControl("<h1>Group inspections</h1><p>"));
            form.Controls.Add(new Button { ID = "btnSearch", Text = "Search group inspections", Rule = "SearchGroupInspections" });
            form.Controls.Add(new LiteralControl("</p><p>"));
            form.Controls.Add(new Button { ID = "btnCreate", Text = "Create a group inspection", Rule = "CreateGroupInspection" });
            form.Controls.Add(new LiteralControl("</p><p>"));
            form.Controls.Add(new Button { ID = "btnFromAssets", Text = "Create a group inspection from assets", Rule = "ChooseAssets" });
            form.Controls.Add(new LiteralControl("</p><p><label>Group inspection key</label> "));
            form.Controls.Add(new EditBox { ID = "ebKey" });
            form.Controls.Add(new Button { ID = "btnOpen", Text = "Open group inspection", Rule = "OpenGroupInspection" });
            form.Controls.Add(new Button { ID = "btnCosts", Text = "Add costs", Rule = "AddCosts" });
            form.Controls.Add(new LiteralControl("</p>"));
        }

        public Result SearchGroupInspections()
        {
            return CallChildApplet("Welririx.AssetManagement.LookupGroupInspApplet", null, (object)1);
        }

        public Result CreateGroupInspection()
        {
            return CallChildApplet("Welririx.AssetManagement.CreateGroupInspectionApplet", null);
        }

        public Result ChooseAssets()
        {
            return CallChildApplet("Welririx.AssetManagement.AssetLookupApplet", AssetsChosen, true, false, "");
        }

        /// <summary>The assets chosen in the asset search, as the component list a group is created from.</summary>
        public Result AssetsChosen(params object[] args)
        {
            GridState gs = args.Length > 0 ? args[0] as GridState : null;
            if (gs == null || gs.SelectedRows.Count == 0) return Result.Success;
            ComponentList assets = new ComponentList();
            foreach (GridState.GridRow row in gs.SelectedRows)
            {
                IComponent asset = NewComponent("Welririx.AssetManagement.Asset");
                asset.SetProperty("AssetKey", row.Cells.Cast<GridState.GridCell>().First(c => (c.Column.Bind ?? "").EndsWith(".AssetKey") || c.Column.Bind == "AssetKey").Value);
                asset.LoadByKey();
                assets.Add(asset, "Asset" + assets.Count);
            }
            return CallChildApplet("Welririx.AssetManagement.CreateGroupInspectionApplet", null, assets);
        }

        public Result OpenGroupInspection()
        {
            return CallChildApplet("Welririx.AssetManagement.GroupInspectionViewerApplet", null, (object)Converter.CastToInt(GetControlValue("ebKey")));
        }

        public Result AddCosts()
        {
            return CallChildApplet("Welririx.AssetManagement.GroupInspCostsAddApplet", null, Converter.CastToInt(GetControlValue("ebKey")));
        }
    }
}
