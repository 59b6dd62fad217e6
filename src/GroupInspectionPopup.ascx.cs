using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Search;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Abstract because ASP.NET builds the concrete type from the .ascx markup; the applet fills
    /// its controls by ID.
    /// </summary>
    public abstract class GroupInspectionPopup : System.Web.UI.UserControl
    {

        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ebGroupProjectNumID;
        protected Welririx.UI.Web.Controls.Grid Grid1;
        /// <summary>
        /// The applet looks this up as "SearchEdit_EditBox1" to prefill the group number.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox EditBox1;
        /// <summary>
        /// The applet looks this up as "SearchCombo_ddbAssetType", so renaming it in the markup
        /// stops the list from being filled.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
        protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

		#region Web Form Designer generated code
        /// <summary>
        /// Only wires up Page_Load; search behaviour lives in GroupInspectionPopupApplet.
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

		#endregion
    }
}
