/*
 * Code-behind for a user control that holds the edit boxes, budget-number containers and usage
 * grid for entering a contracted-service cost. It only declares control fields and attaches an
 * empty Load handler, so it keeps no state and does no work of its own. Whatever hosts the control
 * reads and writes these values. The Load handler is attached in OnInit, before the base Init
 * runs, so it is in place long before Load is raised.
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
    public partial class GroupInspCostNewContractedServices : System.Web.UI.UserControl
    {
        /// <summary>
        /// ASP.NET assigns each protected field below to the child control whose ID matches the
        /// field name. A field whose name matches no control ID stays null, so a field and its
        /// control ID must be renamed together.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox editBoxExtraItemChargeFrom;
        protected Welririx.UI.Web.Controls.EditBox editBoxExtraItemChargeTo;
        protected Welririx.UI.Web.Controls.GridColumn gcRate;
        protected Welririx.UI.Web.Controls.TextButton textButtonAddSelected;
        protected Welririx.UI.Web.Controls.Button buttonAddSelected;
        protected Welririx.UI.Web.Controls.EditBox editboxChargeTo;
        protected Welririx.UI.Web.Controls.EditBox editboxChargeFrom;
        protected Welririx.UI.Web.Controls.EditBox editboxWorkTo;
        protected Welririx.UI.Web.Controls.EditBox editboxWorkFrom;
        protected Welririx.UI.Web.Controls.EditBox ebRate;
        protected Welririx.UI.Web.Controls.EditBox editboxComments;
        protected Welririx.UI.Web.Controls.UserControlContainer uccDestBudgetNum;
        protected Welririx.UI.Web.Controls.Label lblDestBudgetNum;
        protected Welririx.UI.Web.Controls.UserControlContainer uccSourceBudgetNum;
        protected Welririx.UI.Web.Controls.Label lblSourceBudgetNum;
        protected Welririx.UI.Web.Controls.GroupBox GroupBoxProfessional1;
        protected Welririx.UI.Web.Controls.EditBox ebReference;
        protected Welririx.UI.Web.Controls.EditBox ebSubsection;
        protected Welririx.UI.Web.Controls.EditBox ebSection;
        protected Welririx.UI.Web.Controls.EditBox ebContractor;
        protected Welririx.UI.Web.Controls.EditBox ebContract;
        protected Welririx.UI.Web.Controls.Grid gridProfessionalUsage;
        protected Welririx.UI.Web.Controls.EditBox ebUsage;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.GroupBox groupCostExtraItem2;

        /// <summary>
        /// Runs on every request through the Load subscription made in InitializeComponent. It sets
        /// nothing, so the controls keep the values posted back or set by the host.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// InitializeComponent runs first so the Load handler is subscribed during Init.
        /// Subscribing any later than Load would mean Page_Load never runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises the Init event for other subscribers; leaving it out would stop
            // them running.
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
