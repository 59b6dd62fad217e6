/*
 * Code-behind for a user control with the edit boxes, budget-number containers and usage grid used
 * to enter an extra-item cost. Like the other cost controls, it only declares fields and attaches
 * an empty Load handler during OnInit. All reading and writing of the control values is done by
 * its host.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.Core;

using Welririx.Search;
using Welririx.Search.Query;

using Welririx.ExceptionManagement;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.AssetManagement
{
	public partial class GroupInspCostNewExtraItem : System.Web.UI.UserControl
	{
        /// <summary>
        /// ASP.NET fills each field from the child control whose ID equals the field name. A name
        /// with no matching ID leaves the field null, and the declared type must match the
        /// control's type.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox editBoxExtraItem;
        protected Welririx.UI.Web.Controls.EditBox editBoxQuantityUsed;
        protected Welririx.UI.Web.Controls.EditBox editBoxComments;
        protected Welririx.UI.Web.Controls.EditBox editboxPayType;
        protected Welririx.UI.Web.Controls.EditBox ebRate;
        protected Welririx.UI.Web.Controls.EditBox editboxWorkFrom;
        protected Welririx.UI.Web.Controls.EditBox editboxWorkTo;
        protected Welririx.UI.Web.Controls.EditBox editboxChargeFrom;
        protected Welririx.UI.Web.Controls.EditBox editboxChargeTo;
        protected Welririx.UI.Web.Controls.Button buttonAddSelected;
        protected Welririx.UI.Web.Controls.GroupBox groupCostExtraItem1;
        protected Welririx.UI.Web.Controls.Grid gridExtraItemUsage;
        protected Welririx.UI.Web.Controls.Label textButtonAddSelected;
        protected Welririx.UI.Web.Controls.Label lblSourceBudgetNum;
        protected Welririx.UI.Web.Controls.UserControlContainer uccSourceBudgetNum;
        protected Welririx.UI.Web.Controls.Label lblDestBudgetNum;
        protected Welririx.UI.Web.Controls.UserControlContainer uccDestBudgetNum;
        protected Welririx.UI.Web.Controls.GroupBox groupCostExtraItem2;

        /// <summary>
        /// Attached to Load in InitializeComponent; it does nothing, so posted values reach the
        /// host unchanged.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// The Load subscription is made during Init so it exists before Load fires; base.OnInit
        /// then raises Init for any other listeners.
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
