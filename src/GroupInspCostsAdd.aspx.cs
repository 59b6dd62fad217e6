/*
 * Code-behind for the page that hosts group-inspection cost entry: a navigation bar, a cost-type
 * drop-down, a selection group box, an activities tree and a user-control container. The page
 * itself runs no logic. It binds these fields and attaches an empty Load handler during OnInit.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Utils;

using Welririx.Search;
using Welririx.Search.Query;

using Welririx.ExceptionManagement;

using Welririx.UI.Web.Controls;
using Welririx.LocalisationServices;
using Welririx.Office;
using Welririx.Logging;
using Welririx.ExceptionManagement.Fault;
using Welririx.Localisation;
using Welririx.Privilege;

namespace Welririx.AssetManagement
{
    public partial class GroupInspCostsAdd : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// These fields are bound by ASP.NET to the page controls with matching IDs; a name with no
        /// matching ID stays null.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.DropDownBox DropDownBoxCostType;
        protected Welririx.UI.Web.Controls.GroupBox gbSelection;
        protected Welririx.UI.Web.Controls.Tree treeActivities;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The Load handler is attached before base.OnInit raises Init, so it is in place well
        /// before the page's Load event.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
