/*
 * Shows a group inspection's distribution summary in a modal window and lets the user confirm or
 * cancel it. InitView stores the grid data and two flags in state and opens the page; InitialLoad
 * later reads the data back and fills the grid, then runs the base load and sets the tab title.
 * LoadGridData uses the flags to choose between a review message and a list of reasons the group
 * is invalid, which also disables Save. CleanUpStateSettings clears the three state keys.
 */
using System;
using System.Data;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.AssetManagement
{
    public class GroupInspDistSummaryApplet : ChildVisualApplet
    {
        protected override string PageUrl { get { return PagePath + "/GroupInspDistSummary.aspx"; } }

        /// <summary>
        /// State key that carries the DataTable from InitView to InitialLoad.
        /// </summary>
        private const string SVSaveGridData = "SVSaveGridData";

        /// <summary>
        /// State keys for the two flags, where a value of 1 means true.
        /// </summary>
        private string m_SVHasALength = "SVHasALength";
        private string m_SVIsSameType = "SVIsSameType";
        
        #region InitView
        /// <summary>
        /// CleanUpStateSettings
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            ClearStateValue(SVSaveGridData);
            ClearStateValue(m_SVHasALength);
            ClearStateValue(m_SVIsSameType);
            
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// InitView for Group 
        /// </summary>
        public Result InitView(DataTable ds, int b_SameUOM, int b_HasMeasurement) 
        {
            Result result = Result.Success;

            // Both flags are saved even when ds is null, but then no window opens and nothing else
            // happens.
            SaveStateValue(m_SVHasALength, b_HasMeasurement);
            SaveStateValue(m_SVIsSameType, b_SameUOM);
            if (ds != null)
            {
                SaveStateValue(SVSaveGridData, ds);
                // Opens a 600 by 436 modal window titled with the localized page title, and adds
                // its result to the returned result.
                result += OpenModalWindow(PageUrl, 600, 436, LoadLocalString("PageTitle"));
            }

            return result;
        }
        #endregion

        #region GeneralUseServicedMethods


        /// <summary>
        /// InitialLoad
        /// </summary>
        /// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
           
            // The as-cast gives null when no table is stored, in which case nothing loads and
            // Success is returned.
            DataTable ds = GetStateValue(SVSaveGridData) as DataTable;

            if (ds != null) 
            {
                result += LoadGridData(ds);

                // Each later step runs only if the earlier steps succeeded.
                if(result.IsSuccess)
                {
                    result += base.InitialLoad();

                    if (result.IsSuccess)
                    {
                        result += SetViewTabTitle(LoadLocalString("PageTitle"));
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// LoadGridData
        /// </summary>
        public Result LoadGridData(DataTable ds)
        {
            Result result = Result.Success;
            Grid grdDist = (Grid)FindControl("grdDistSummary");
            Label lblDescription = (Label)FindControl("lblDescription");
            

            string descriptionStr = NullDefault.StringDefault;

            Button btnSave = (Button)FindControl("btnSave");
            int hasMeasurement = (int)GetStateValue(m_SVHasALength);
            int isSameType = (int)GetStateValue(m_SVIsSameType);
            
            // Saving needs both flags to equal 1. For example, isSameType 0 and hasMeasurement 1
            // gives InvalidInspections followed by NotSameUOM, with Save disabled.
            if (isSameType.Equals(1) && hasMeasurement.Equals(1))
            {
                lblDescription.Text = LoadLocalString("ReviewUsage");
            }
            else
            {
              
				btnSave.Enabled = false;
           
                descriptionStr = LoadLocalString("InvalidInspections");

                if (!isSameType.Equals(1))
                {
                    descriptionStr += LoadLocalString("NotSameUOM");
                }

                if (!hasMeasurement.Equals(1))
                {
                    descriptionStr += LoadLocalString("NoAreaOrLength");
                }

                lblDescription.Text = descriptionStr;
            }

            // The grid is filled only when rows exist, while the description is set in every case.
            if (grdDist != null && ds.Rows.Count > 0)
            {
                grdDist.AddData(ds);
            }

            return result; 
 
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// OnClickSaveRule
        /// </summary>
        /// <returns>Result</returns>
        public Result OnClickSaveRule()
        { 
            Result result = Result.Success;

            // The two handlers differ only in the tag passed here, COMMIT or CANCEL.
            CloseModalView(true, "COMMIT");

            return result;
        }

        /// <summary>
        /// OnClickCancelRule
        /// </summary>
        /// <returns>Result</returns>
        public Result OnClickCancelRule()
        {
            Result result = Result.Success;

            CloseModalView(true, "CANCEL");

            return result;
        }
        #endregion
    }
}
