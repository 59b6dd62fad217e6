/*
 * Code-behind for a page titled "Create Group Inspection" that declares its buttons, inspections
 * grid, grid columns and navigation bar as protected fields. OnInit sets the header title and
 * attaches Page_Load to the Load event, and no other logic runs in this class.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.AssetManagement
{
    public class CreateGroupInspectionAssets : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Protected so the .aspx markup class, which inherits from this one, can reach these
        /// controls; nothing in this class reads or sets any of them.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.Button button5;
        protected Welririx.UI.Web.Controls.GridColumn gInspKey;
        protected Welririx.UI.Web.Controls.GridColumn gcAssetKey;
        protected Welririx.UI.Web.Controls.GridColumn gcAssetID;
        protected Welririx.UI.Web.Controls.GridColumn gcSchedDate;
        protected Welririx.UI.Web.Controls.GridColumn gcResp;
        protected Welririx.UI.Web.Controls.GridColumn gcStartDate;
        protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
        protected Welririx.UI.Web.Controls.GridColumn gcAssigned;
        protected Welririx.UI.Web.Controls.Grid gInspections;
        protected Welririx.UI.Web.Controls.Button button6;
        protected Welririx.UI.Web.Controls.NavigationBar navBar;

        /// <summary>
        /// Empty; InitializeComponent attaches it to Load.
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
            // InitializeComponent runs before base.OnInit, so the header title and the Load
            // handler are already in place when the base page initializes.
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
