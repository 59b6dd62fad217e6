/*
 * Code-behind for a page that declares edit boxes for description, inspection type, dates,
 * responsibility and assignment, drop-downs for asset type and inspection source, a comments
 * control and an assets grid. OnInit only sets the header title, which is the same title
 * CreateGroupInspectionAssets uses, and attaches Page_Load to Load.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.AssetManagement
{
    public class CreateGroupInspectionFromAssets : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Protected so the inheriting .aspx markup class can reach these controls; this class
        /// neither fills the drop-downs nor reads the edit boxes or the grid.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbInspType;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
        protected Welririx.UI.Web.Controls.DropDownBox ddbInspSource;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        protected Welririx.UI.Web.Controls.EditBox ebSchedDate;
        protected Welririx.UI.Web.Controls.EditBox ebResp;
        protected Welririx.UI.Web.Controls.EditBox ebStartDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox ebAssigned;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox1;
        protected Welririx.UI.Web.Controls.Grid gAssets;
        protected Welririx.UI.Web.Controls.NavigationBar navBar;

        /// <summary>
        /// Empty; InitializeComponent attaches it to Load, so loading adds no behavior here beyond
        /// the base page.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the title and Load handler are set before the
            // base page initializes.
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            base.HeaderTitle = "Create Group Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
