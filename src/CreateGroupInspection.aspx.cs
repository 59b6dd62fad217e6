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
    /// Code-behind for the page that starts a group inspection; each field must match the ID of a
    /// control in the markup for the page to bind it.
    /// </summary>
    public class CreateGroupInspection : Page
    {
		protected GroupBox gbInspType;
		protected EditBox ebDescription;
		protected EditBox ebInspType;
		protected DropDownBox ddbAssetType;
		protected DropDownBox ddbInspSource;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected Button button4;
		protected HTMLComments HTMLComments1;
		protected GroupBox gbComments;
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
			// InitializeComponent runs before base.OnInit so the title and Load handler are set
			// before the base page initializes.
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
