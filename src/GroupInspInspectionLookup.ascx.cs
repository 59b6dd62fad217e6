/*
 * Provides an inspection lookup for group inspections. The user control only wires its Load
 * handler, while the applet configures the search page for one asset type. InitView stores the
 * asset type and inspection type, and SaveStateSettings and RetrieveStateSettings carry them
 * between requests. InitialLoad then uses them to point the search controls and result grid at
 * that asset type's inspection table and to show the inspection type's name. PerformSearch adds a
 * group inspection filter, and SelectRecord closes the modal view with the selected inspection
 * numbers joined by colons.
 */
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
	///		Summary description for GroupInspInspectionLookup.
	/// </summary>
	public abstract class GroupInspInspectionLookup : System.Web.UI.UserControl
	{
		/// <summary>
		/// These fields reference the markup controls, but the applet below looks controls up by ID
		/// strings, some of them prefixed, such as "SearchEdit_ebInspNum".
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebGroupProjectNumID;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
		protected Welririx.UI.Web.Controls.EditBox ebInspNum;
		protected Welririx.UI.Web.Controls.SearchRange srSchedDate;
		protected Welririx.UI.Web.Controls.SearchRange srCompDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Grid gLookupInsp;
		protected Welririx.UI.Web.Controls.AssetControl acAsset;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here

        }

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before the base
			// initialization continues.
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



    /// <summary>
    /// Group Inspection Inspection Lookup
    /// </summary>
    public class GroupInspInspectionLookupApplet : Welririx.Search.SearchApplet
    {
        /// <summary>
        /// Starts at 1 and keeps that value until InitView or retrieved state overwrites it.
        /// </summary>
        private int m_AssetType = 1;
        private int m_InspType = 0;

        protected override string PageUrl
        {
            get { return (this.PagePath + "/GroupInspInspectionLookup.ascx"); }
        }
        /// <summary>
        /// The base view is initialized before the two fields are stored. InitialLoad and
        /// PerformSearch both read these fields, so InitView must run before either of them.
        /// </summary>
        public Result InitView(int AssetType, string Source, int InspType)
        {
            Result result = base.InitView(true, false, this.PageUrl);

            m_AssetType = AssetType;
            m_InspType = InspType;


            return result;
        }
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            // These keys must match the ones read in RetrieveStateSettings and cleared in
            // CleanUpStateSettings, or the asset and inspection types are lost between requests.
            this.SaveStateValue("_AssetType", m_AssetType);
            this.SaveStateValue("_InspType", m_InspType);
        }
        protected override Result RetrieveStateSettings()
        {
            m_AssetType = (int)this.GetStateValue("_AssetType");
            m_InspType = (int)this.GetStateValue("_InspType");
            return base.RetrieveStateSettings();
        }
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("_AssetType");
            this.ClearStateValue("_InspType");
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // If either moniker is blank after trimming, none of the controls are reconfigured and
            // they keep their markup bindings.
            string strMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(m_AssetType, "S");
            string strTypeMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(m_AssetType, "S");
            if ((strMoniker.Trim().Length > 0) && (strTypeMoniker.Trim().Length > 0))
            {
                // The table name is the text after the last dot, so "A.B.Inspection" gives
                // "Inspection". With no dot, LastIndexOf returns -1 and the whole moniker is used.
                string strTable = strMoniker.Substring(strMoniker.LastIndexOf(".") + 1);
                //Special controls
                AssetControl ac = (AssetControl)this.FindControl("acAsset");
                if (ac != null)
                {
                    ac.AssetTypeList = m_AssetType.ToString();
                    // The existing binding is prefixed with the table name, so a field "Asset"
                    // becomes "Inspection.Asset".
                    ac.Bind_Asset = strTable + "." + ac.Bind_Asset;
                    ac.Bind_Moniker = strMoniker;
                }
                EditBox eb = (EditBox)this.FindControl("SearchEdit_ebInspNum");
                if (eb != null)
                {
                    eb.Moniker = strMoniker;
                    eb.Bind = strTable + "." + eb.Bind;
                }
                eb = (EditBox)this.FindControl("SearchEdit_ebInspType");
                if (eb != null)
                {
                    // Loads the inspection type record whose key is m_InspType so the edit box
                    // shows its name. The load result is merged into the overall result.
                    Welririx.Core.Business.IComponent cpnt = NewComponent(strTypeMoniker);
                    if (cpnt != null)
                    {
                        cpnt.SetProperty("InspectionTypeKey", m_InspType);
                        result += cpnt.LoadByKey();
                        eb.Text = cpnt.GetProperty("InspectionType").ToString();
                    }
                        
                    eb.Moniker = strMoniker;
                    eb.Bind = strTable + "." + eb.Bind;
                }
                SearchRange sr = (SearchRange)this.FindControl("SearchRange_srSchedDate");
                if (sr != null)
                {
                    // Index 0 and index 1 are the two ends of the range, and both get the same
                    // moniker and table prefix.
                    sr[0].Moniker = strMoniker;
                    sr[0].Bind = strTable + "." + sr[0].Bind;
                    sr[1].Moniker = strMoniker;
                    sr[1].Bind = strTable + "." + sr[1].Bind;
                }
                sr = (SearchRange)this.FindControl("SearchRange_srCompDate");
                if (sr != null)
                {
                    sr[0].Moniker = strMoniker;
                    sr[0].Bind = strTable + "." + sr[0].Bind;
                    sr[1].Moniker = strMoniker;
                    sr[1].Bind = strTable + "." + sr[1].Bind;
                }

                //Main Grid
                Grid g = (Grid)this.FindControl("gLookupInsp");
                if (g != null)
                {
                    g.Bind = strTable;
                    // Every grid column is given the inspection table moniker.
                    foreach (GridColumn col in g.Columns)
                    {
                        col.Moniker = strMoniker;
                    }
                }
            }

            // The base load runs only after the bindings are set, and its result is combined with
            // any failure from the type lookup.
            result += base.InitialLoad();

            return result;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            // A null collection is replaced so that the group inspection condition can always be
            // added.
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }

            string strMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(m_AssetType, "S");
            string strAssetMoniker;
            string strTable;


            // For example, "Welririx.X.Inspection" becomes "X" after the prefix is removed and the
            // last segment is cut off. This throws if no dot is left.
            strAssetMoniker = strMoniker.Replace("Welririx.", "");

            strAssetMoniker = strAssetMoniker.Substring(0, strAssetMoniker.LastIndexOf("."));

            strTable = strMoniker.Substring(strMoniker.LastIndexOf(".") + 1);

            // Adds a condition, alongside any conditions the caller passed, that the inspection
            // table's group inspection key equals 1.
            wheres.Add(new IDOperativeByCommonID(strAssetMoniker,
                                                strTable + ".GroupInspection.GroupInspectionKey",
                                                ComparisonOperator.Equals,
                                                1));

            return base.PerformSearch(wheres, substitute);
        }

        // Select Event Handling
        public override Result SelectRecord()
        {
            Result r = Result.Success;
            string inspectionNumbers = "";
            // Each selected row adds its InspectionNumber plus a colon. For example, "I-1" and
            // "I-2" build "I-1:I-2:", and the trailing colon is then trimmed to give "I-1:I-2".
            // With no rows selected, the method returns Success without closing the view.
            GridState Gstate = (GridState)this.GetControlValueContaining("gLookupInsp");
            if (Gstate.SelectedRows.Count > 0)
            {
                foreach (GridState.GridRow currentRow in Gstate.SelectedRows)
                {
                    inspectionNumbers = inspectionNumbers + currentRow.Cells["InspectionNumber"].Value.ToString() + ":";
                }
                inspectionNumbers = inspectionNumbers.Substring(0,inspectionNumbers.Length -1);
                return CloseModalView(true, inspectionNumbers);
            }
            return r;
        }
    }





}
