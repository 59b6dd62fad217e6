namespace Welririx.AssetManagement
{
    using System;
    using System.Web;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core.Business;

    /// <summary>
    /// Code-behind for the group inspection creation page; its fields are bound by name to the
    /// controls declared in the markup, so renaming one here requires renaming it there too.
    /// </summary>
    public class AddNewInspections : Page
    {
        protected GroupBox gbInspType;
        protected Button button1;
        protected Button button2;
        protected Button button3;
        protected Button button4;
        protected Grid gAssets;
        protected EditBox ebSchedDate;
        protected EditBox ebExpireDate;
        protected EditBox ebStartDate;
        protected EditBox ebResp;
        protected EditBox ebAssigned;
        protected NavigationBar navBar;
        private void Page_Load(object sender, EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// OnInit
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so that the Load handler and header
            // title are set before the base page starts its own initialization.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "Create Group Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
