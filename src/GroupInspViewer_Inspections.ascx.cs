using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.AssetManagement
{
	/// <summary>
	///		Summary description for GroupInspViewer_Inspections.
	/// </summary>
	public abstract class GroupInspViewer_Inspections : System.Web.UI.UserControl
	{
		/// <summary>
		/// The fields match control IDs in the markup, and ASP.NET wires them up by name, so a
		/// rename must be made in both places.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gdTaskKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.Grid gInspection;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetKey;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here

		}

		/// <summary>
		/// The load handler has to be attached before base.OnInit runs, so that it is registered
		/// ahead of the Load event.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
