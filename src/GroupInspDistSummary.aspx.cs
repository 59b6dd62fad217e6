using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.AssetManagement
{
    /// <summary>
    /// Code-behind for the modal distribution summary; the grid contents and description text are
    /// filled in by GroupInspDistSummaryApplet, not by this page.
    /// </summary>
    public class GroupInspDistSummary : Page
    {
        protected NavigationBar navBarBill;
        protected Welririx.UI.Web.Controls.GroupArea gaDistGrid;
        protected Welririx.UI.Web.Controls.GridColumn gcUID;
        protected Label lblDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcMeasure;
        protected Welririx.UI.Web.Controls.GridColumn gcUOM;
        protected Welririx.UI.Web.Controls.GridColumn gcSummaryCost;
        /// <summary>
        /// The applet finds this grid and lblDescription by their IDs through FindControl, so these
        /// IDs must stay unchanged in the markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid grdDistSummary;

        private void Page_Load(object sender, EventArgs e) {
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
            // InitializeComponent is called first so Page_Load is already attached when the base
            // class raises its events.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
