using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement
{
	/// <summary>
	/// Read-only viewer for one group inspection; data and actions come from the named applet.
	/// </summary>
	public class GroupInspectionViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
        protected Welririx.UI.Web.Controls.TabPage tpgUsage;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ebGroupKey;
        protected Welririx.UI.Web.Controls.TabPane tpGroupInspection;
        protected Welririx.UI.Web.Controls.EditBox ebAssetType;
        protected Welririx.UI.Web.Controls.EditBox ebInspSource;
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        /// <summary>
        /// Menu command declared for adding a new item; its handling is not in this code-behind.
        /// </summary>
        protected Welririx.UI.Web.Controls.MenuCommand mcAddNewItem;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs first so the Applet name is set before base.OnInit needs it.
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
            base.Applet = "GroupInspectionViewerApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
