using Welririx.UI.Web.Controls;
using System;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Code-behind for the page shown after a group inspection is saved.
    /// </summary>
    public class CreateGroupInspectionSaved : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.GroupBox gbInspType;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
        protected Welririx.UI.Web.Controls.Label label1;
        protected Welririx.UI.Web.Controls.NavigationBar navBar;

        /// <summary>
        /// Left empty; the saved page only shows markup content.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent sets the header title before base.OnInit so the base page sees it.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
            base.HeaderTitle = "Create Group Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
