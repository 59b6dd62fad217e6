/*
 * Provides a search applet for finding group inspections, filtered by an asset type and an
 * inspection-type text, and for deleting the inspections selected in the results grid. The asset
 * type is kept in _AssetType, saved to and restored from applet state, and drives whether the
 * inspection-type box is enabled. PerformSearch turns the inspection-type text into inspection
 * type keys through the asset type's inspection-type component before adding the restriction.
 * Deletion runs in steps: OnDeleteGroupInspections saves the selected keys and a usage flag to
 * state and opens DeleteConfirm.aspx, InitialLoad shows them on that page, and
 * DeleteSelectedGroups reads the keys back to delete them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Search.Query;
using Welririx.Core.Search;
using Welririx.Security.Authentication;
using Welririx.Security.Authorization;
using Welririx.Security.Sessions;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.AssetManagement
{
    public class LookupGroupInspApplet : SearchApplet
    {
        /// <summary>
        /// Asset type key; values above 1 count as a chosen asset type, while 1 or less means none,
        /// so the type dropdown is left blank and the inspection-type box is disabled.
        /// </summary>
        int _AssetType = 1;
        

        // Overridden to provide correct path for controls used in this applet
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/LookupGroupInsp.ascx";
            }
        }

        /// <summary>
        /// The argument is cast to int after the base view is set up; for example an argument of
        /// "5" gives _AssetType 5.
        /// </summary>
        public override Result InitView(object AssetType)
        {
            Result r = base.InitView(false, PageUrl);
            _AssetType = Converter.CastToInt(AssetType);
            return r;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            SaveStateValue("AssetType", _AssetType);
        }

        protected override Result RetrieveStateSettings()
        {
            // Reads the asset type before the base restore runs; the cast assumes
            // SaveStateSettings has already stored an int under "AssetType".
            _AssetType = (int)GetStateValue("AssetType");
            return base.RetrieveStateSettings();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("AssetType");
            // Also clears the deletion keys and usage flag saved by OnDeleteGroupInspections, so
            // they do not carry over to a later delete.
            ClearStateValue("_GroupKeys");
            ClearStateValue("_HasUsage");
        }

        protected override Result InitialLoad()
        {
            Result r = Result.Success;
            // The same applet serves the delete-confirmation page, which shows the count of keys
            // and the usage flag saved before the dialog was opened, instead of the search form.
            if (Page.ViewPage == "DeleteConfirm.aspx")
            {
                List<int> GroupKeys = GetStateValue<List<int>>("_GroupKeys");
                bool HasUsage = GetStateValue<bool>("_HasUsage");
                Label lblCount = FindControl<Welririx.UI.Web.Controls.Label>("lblCount");
                if (lblCount != null)
                {
                    // Shows how many group inspections were selected, for example "3" when three
                    // rows were picked.
                    lblCount.Text = GroupKeys.Count.ToString();
                }
                Label lblUsage = FindControl<Welririx.UI.Web.Controls.Label>("lblUsage");
                if (lblUsage != null)
                {
                    // The usage warning label is shown only when at least one selected group
                    // inspection reported resource usage.
                    lblUsage.Visible = HasUsage;
                }
            }
            else
            {
                //Setup Asset Type selection control
                DropDownBox ddbAssetType = this.FindControl("SearchCombo_ddbAssetType") as DropDownBox;
                if (ddbAssetType != null)
                {
                    IAssetList al = ServerApplication.Resolve<IAssetList>();
                    al.ListId = "AllAssets";
                    IAssetTypeCollection atc = al.CreateAssetTypeList();
                    IEnumerable<IAssetType> purchTypes = atc.PurchasedAssetTypes;
                    foreach (IAssetType pat in purchTypes)
                    {
                        // Each purchased asset type becomes an item whose value is its numeric
                        // AssetType as a string, so the selected value can later be cast back to a
                        // key.
                        DropDownItem ddItem = new DropDownItem(pat.FullDisplayName, (pat as IAssetType).AssetType.ToString(), "");
                        ddbAssetType.AddItem(ddItem);
                    }
                    DropDownItem ddAll = new DropDownItem("", "", "");
                    // A blank item is added after the types and stands for no asset type chosen.
                    ddbAssetType.AddItem(ddAll);
                    // For example _AssetType 5 selects item "5" and enables ebInspType, while the
                    // default 1 selects the blank item and disables it.
                    if (_AssetType > 1)
                        ddbAssetType.SelectedValue = _AssetType.ToString();
                    else
                        ddbAssetType.SelectedValue = "";
                    EnableControl(GetDecoratedName("ebInspType"), _AssetType > 1);
                }
            }

            r = r + base.InitialLoad();
            return r;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result r = Result.Success;

            //Add restriction for search on inspection type
            List<int> InspTypeKeys = new List<int>();
            string InspType = GetControlValContaining<string>("ebInspType");
            // A blank inspection-type box adds no restriction; otherwise matching type keys are
            // looked up and required with an In comparison.
            if (!string.IsNullOrEmpty(InspType))
            {
                GetInspectionTypeKeys(InspType, out InspTypeKeys);
                if (wheres == null)
                {
                    // A collection is created when the caller passes none, so the restriction is
                    // never lost.
                    wheres = new DBOperativeCollection();
                }
                wheres.Add(new IDOperativeByCommonID("AssetManagement", "GroupInspection.InspectionType", ComparisonOperator.In, InspTypeKeys.ToArray()));
            }
            return base.PerformSearch(wheres, substitute);
        }

        public Result OnDeleteGroupInspections()
        {
            Result r = Result.Success;
            List<int> GroupInspKeys = new List<int>();
            bool HasUsages = false;
            GridState gs = GetControlValueContaining<GridState>("Grid1");
            if (gs != null)
            {
                foreach (GridState.GridRow row in gs.SelectedRows)
                {
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        // Only the first cell per row whose column ID ends with
                        // ".GroupInspectionKey" is taken, giving one key for each selected row.
                        if (cell.Column.ID.EndsWith(".GroupInspectionKey"))
                        {
                            GroupInspKeys.Add(Converter.CastToInt(cell.Value));
                            break;
                        }
                    }
                }
            }
            if (GroupInspKeys.Count > 0)
            {
                // The usage flag and keys are stored in state because the confirmation page and
                // DeleteSelectedGroups run in later requests and read them from there.
                r = CheckForResourceUsage(GroupInspKeys, out HasUsages);
                SaveStateValue("_HasUsage", HasUsages);
                SaveStateValue("_GroupKeys", GroupInspKeys);
                r = OpenModalWindow(PagePath + "/DeleteConfirm.aspx", 336, 336, LoadLocalString("DeleteConfirm"));

            }
            else
            {
                // With no rows selected, no state is saved and a message is shown instead of the
                // dialog.
                OpenMessageBox(LoadLocalString("RecordNotSelected", typeof(SearchApplet)));
            }
            return r;
        }

        //A check for resource usages of the selected group inspections
        private Result CheckForResourceUsage(List<int> GroupInspKeys, out bool HasUsage)
        {
            Result r = Result.Success;
            HasUsage = false;
            // Loads each group inspection in turn and stops at the first one with resource usage,
            // so later keys are not checked; load results are combined into the returned Result.
            foreach (int key in GroupInspKeys)
            {
                IGroupInspection GI = NewComponent<IGroupInspection>();
                GI.GroupInspectionKey = key;
                r = r + GI.LoadByKey();
                if(GI.HasResourceUsage())
                {
                    HasUsage = true;
                    break;
                }
            }
            return r;
        }

        public Result OnDeleteConfirmCancel()
        {
            return CloseView(false);
        }

        public Result DetachAndCloseRule()
        {
            // Closes the confirmation dialog naming DeleteSelectedGroups with mode "Close";
            // DetachOnlyRule does the same with mode "Detach".
            return CloseModalView("DeleteSelectedGroups", "Close");
        }

        public Result DetachOnlyRule()
        {
            return CloseModalView("DeleteSelectedGroups", "Detach");
        }

        public Result DeleteSelectedGroups(string mode)
        {
            Result r = Result.Success;
            List<int> GroupInspKeys = GetStateValue<List<int>>("_GroupKeys");
            foreach (int key in GroupInspKeys)
            {
                IGroupInspection GI = NewComponent<IGroupInspection>();
                GI.GroupInspectionKey = key;
                Result loaded = GI.LoadByKey();
                // A failed load adds its own failure and skips Delete for that key, while the loop
                // goes on with the remaining keys; the mode string is passed to Delete unchanged.
                r = r + (loaded.IsSuccess ? GI.Delete(mode) : loaded);
            }
            // Searches again after all deletes so the grid reflects the removed rows.
            r = r + PerformSearch();
            return r;
        }

        public Result PopupGroupKey()
        {
            Result r = Result.Success;
            // The ID of the control that raised the event is read and its value is passed, along
            // with _AssetType, to the group inspection popup.
            string id = (string)GetControlValue(VContext.SourceID);
            CallChildApplet(typeof(GroupInspectionPopupApplet).ToString(), new EventDelegate(ClosePopup), _AssetType, id);
            return r;
        }

        public Result ClosePopup(params object[] parms)
        {
            Result r = Result.Success;
            // Only a GridState in the first parameter is handled; any other callback payload
            // leaves the control unchanged.
            if (parms != null && parms.Length > 0 && parms[0] is GridState)
            {
                GridState gs = parms[0] as GridState;
                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used, and a blank key is ignored rather than
                    // written back.
                    string GroupInspKey = gs.SelectedRows[0].Cells["GroupInspection.GroupInspectionKey"].Value.ToString();
                    if (GroupInspKey.Trim() != string.Empty)
                    {
                        r = r + SetControlValue(VContext.SourceID, GroupInspKey);
                    }
                }
            }
            return r;
        }

        public Result OnAssetTypeChanged()
        {
            Result r = Result.Success;
            string AssetType = GetControlValContaining<string>("ddbAssetType");
            // Clearing the asset type also empties the inspection-type text, so a type filter for
            // one asset type is not applied without an asset type.
            if (string.IsNullOrEmpty(AssetType))
            {
                SetControlValueContaining("ebInspType", "");
                EnableControl(GetDecoratedName("ebInspType"), false);
            }
            else
            {
                EnableControl(GetDecoratedName("ebInspType"), true);
            }
            return r;
        }

        public Result PopupInspectionType()
        {
            Result r = Result.Success;
            string AssetType = GetControlValContaining<string>("ddbAssetType");
            if (!string.IsNullOrEmpty(AssetType))
            {
                int AssetTypeKey = Converter.CastToInt(AssetType);
                // A non-blank asset type of 1 or less opens nothing and shows no message; only a
                // blank selection shows the prompt.
                if (AssetTypeKey > 1)
                {
                    string Value = GetControlValContaining<string>("ebInspType");
                    CallChildApplet(typeof(InspectionTypePopupApplet).ToString(), new EventDelegate(InspTypePopupClosed), AssetTypeKey, Value);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString("SelectAssetTypeFirst"));
            }
            return r;
        }

        public Result InspTypePopupClosed(params object[] parms)
        {
            Result r = Result.Success;
            // The chosen inspection type is read from the second parameter, so at least two
            // parameters are needed and it must be a string.
            if (parms != null && parms.Length > 1 && (parms[1] is string))
            {
                r = r + SetControlValue(VContext.SourceID, (parms[1].ToString()));
            }
            return r;
        }

        private Result GetFamilyAndTableInfo(out string Family, out string Table, out string InspMoniker)
        {
            Result r = Result.Success;
            // All three outputs start empty and stay empty when no asset type above 1 is selected.
            Family = "";
            Table = "";
            InspMoniker = "";

            string AssetType = GetControlValContaining<string>("ddbAssetType");
            if (!string.IsNullOrEmpty(AssetType))
            {
                int AssetTypeKey = Converter.CastToInt(AssetType);
                if (AssetTypeKey > 1)
                {
                    IAssetType AT = NewComponent<IAssetType>();
                    AT.AssetType = AssetTypeKey;
                    r = AT.LoadByKey();
                    InspMoniker = AT.InspectionTypeComponentMoniker;
                    // The moniker is split at its last dot. For example
                    // "Welririx.Fleet.VehicleInspType" gives Table "VehicleInspType" and, after
                    // both Replace calls, Family "Fleet".
                    Table = InspMoniker.Substring(InspMoniker.LastIndexOf('.') + 1);
                    // Replace removes every occurrence of "." plus Table in the moniker, not only
                    // the last one, and the next line removes "Welririx." wherever it appears.
                    Family = InspMoniker.Replace("." + Table, "");
                    Family = Family.Replace("Welririx.", "");
                }
            }
            return r;
        }
        private Result GetInspectionTypeKeys(string InspType, out List<int> InspTypeKeys)
        {
            Result r = Result.Success;
            string Family = "";
            string Table = "";
            string InspMoniker = "";
            InspTypeKeys = new List<int>();
            // The asset type's inspection-type component moniker gives the collection to query:
            // its name plus "Collection" is created, and Family and Table build the column filter.
            r = GetFamilyAndTableInfo(out Family, out Table, out InspMoniker);
            IComponentCollection InspColl = (IComponentCollection)NewComponent(InspMoniker + "Collection");
            DBOperativeCollection wheres = new DBOperativeCollection();
            // A Like comparison on Table.InspectionType in the Family matches the entered text,
            // and each loaded component's InspectionTypeKey is collected.
            wheres.Add(new IDOperativeByCommonID(Family, Table + ".InspectionType", ComparisonOperator.Like, InspType));
            r = InspColl.Load(wheres);
            foreach(IComponent ic in InspColl)
            {
                InspTypeKeys.Add(ic.GetProperty<int>("InspectionTypeKey"));
            }
            // When text was entered but nothing matched, the key 999 is added so the list passed
            // to the In restriction in PerformSearch is not empty.
            if (!string.IsNullOrEmpty(InspType) && InspTypeKeys.Count == 0)
            {
                InspTypeKeys.Add(999);
            }
            return r;
        }
    }
}
