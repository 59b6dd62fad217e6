/*
 * Drives a multi-page wizard that builds a group inspection plus one asset inspection per chosen
 * asset, then saves them together. The user either starts on CreateGroupInspection.aspx or arrives
 * on CreateGroupInspectionFromAssets.aspx with assets already chosen. From the first page the user
 * picks an asset type and inspection type, then moves to the assets page. There, inspections are
 * added through the AddNewInspections.aspx modal or by looking up existing ones. Components live
 * in CompList under the IDs held by m_GROUPINSP, "SelectedAssets", "Inspection" (a template whose
 * fields are copied to each new inspection) and "Inspections", while asset type, inspection type
 * key and table moniker travel between requests as state values. InitialLoad prepares each page by
 * its name, and the save handlers write the group and its inspections inside one transaction
 * opened on the group inspection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.SystemLogging;
using Welririx.UI.Web.Utils;
using Welririx.Resources;
using Welririx.Resources.EmployeeWorkItem;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Summary description for CreateGroupInspectionApplet.
    /// </summary>
    public class CreateGroupInspectionApplet : VisualApplet
    {
        /// <summary>
        /// CompList ID of the group inspection component; every handler looks the group up through
        /// this field, so changing it moves all of them together.
        /// </summary>
        protected string m_GROUPINSP = "GroupInspection";
        /// <summary>
        /// Asset type key chosen for the group. The start value 1 acts as "none chosen":
        /// InitialLoad and OnAssetTypeSelect only take values above 1.
        /// </summary>
        private int _assetType = 1;
        /// <summary>
        /// Key of the chosen inspection type, set in OnGroupInspNext; InitialLoad only redisplays
        /// it when it is above 1, so 1 means not chosen yet.
        /// </summary>
        private int _inspectionType = 1;
        /// <summary>
        /// Component moniker of the asset inspection table for the current asset type.
        /// OnSaveAssetInsps and AfterLookupInsp create inspections with it, and SetMonikers binds
        /// lookup controls to it; it stays empty until a page load sets it.
        /// </summary>
        private string m_Moniker = "";

        public struct ResultCodesApplet
        {
            public static long ComponentIsNull;
        }

        /// <summary>
        /// First wizard page; InitView and OnGroupInspPrev both return here.
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/CreateGroupInspection.aspx"; }
        }

        /// <summary>
        /// sets default values for the applet
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // Registers an empty group inspection and an empty selected-asset collection so later
            // handlers can find them by ID. A component that NewComponent does not return is not
            // registered, and each handler checks its lookup for null.
            Result res = base.SetDefaultValues();

            // Create new inspection and add it to CompList
            IGroupInspection inspection = (IGroupInspection)NewComponent("Welririx.AssetManagement.GroupInspection");
            if (inspection != null)
            {
                CompList.Add(inspection, this.m_GROUPINSP);
            }

            // InitView(int, ArrayList) and AddSelectedAssets fill this collection; the assets grid
            // shows it.
            IAssetGroupItemCollection SelectedAssets = (IAssetGroupItemCollection)NewComponent("Welririx.AssetManagement.AssetGroupItemCollection");
            if (SelectedAssets != null)
            {
                CompList.Add(SelectedAssets, "SelectedAssets");
            }

            return res;
        }

        /// <summary>
        /// Retrieve values from state.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            // Restores the values SaveStateSettings wrote, before the base class restores its own
            // state; the keys must match those used in SaveStateSettings and CleanUpStateSettings.
            _assetType = Converter.CastToInt(GetStateValue("_AssetType"));
            _inspectionType = Converter.CastToInt(GetStateValue("_InspectionType"));
            m_Moniker = GetStateValue("_Moniker").ToString();
            return base.RetrieveStateSettings();
        }

        /// <summary>
        /// Saves values to state.
        /// </summary>
        /// <param name="final"></param>
        protected override void SaveStateSettings(bool final)
        {
            // Persists asset type, inspection type key and moniker so they survive between
            // requests; RetrieveStateSettings reads them back under the same keys.
            this.SaveStateValue("_AssetType", _assetType);
            this.SaveStateValue("_InspectionType", _inspectionType);
            this.SaveStateValue("_Moniker", m_Moniker);

            base.SaveStateSettings(final);
        }


        protected override void CleanUpStateSettings()
        {
            // Clears this applet's state keys after the base cleanup, including "_Inspections",
            // which OnGroupInspNext and OnGroupInspPrev save.
            base.CleanUpStateSettings();
            this.ClearStateValue("_AssetType");
            this.ClearStateValue("_InspectionType");
            this.ClearStateValue("_Moniker");
            this.ClearStateValue("_Inspections");
        }

        public override Result InitView()
        {
            // Default entry: shows the first wizard page with no preset asset type.
            return SetViewPage(PageUrl);
        }

        /// <summary>
        /// Used for initializing the view with an asset type collection from ESS
        /// </summary>
        /// <param name="AssetTypeCode"></param>
        public Result InitView(Object AssetTypeCode)
        {
            // Shows the first page and presets the asset type, which InitialLoad then uses as the
            // dropdown default when it is above 1.
            Result res = SetViewPage(PageUrl);

            _assetType = Converter.CastToInt(AssetTypeCode);

            return res;
        }

        /// <summary>
        /// Validates componentlist for compatible asset types in selected records
        /// </summary>
        /// <param name="cl"></param>
        public Result InitView(ComponentList cl)
        {
            // Starts from success, so an empty list does nothing and returns success.
            Result res = Result.Success;

            if(cl.Count > 0)
            {
                // Every selected component must share the first one's asset type key. For example,
                // keys 21, 21, 21 continue with 21, while 21, 21, 31 show the
                // "NotTheSameAssetType" message instead. Each component is cast to IBaseAsset, so
                // the list must hold assets.
                var comp = cl.First();
                int assetTypeKey = ((IAssetTypeBase)((IBaseAsset)comp).AssetType).AssetType;
                bool sameAssetType = cl.All(x => ((IAssetTypeBase)((IBaseAsset)x).AssetType).AssetType == assetTypeKey);
                if(sameAssetType)
                {
                    // The asset keys go into an ArrayList for the launch overload, which opens the
                    // from-assets page with them.
                    var keys = cl.Select(x => ((IBaseAsset)x).AssetKey);
                    res += InitView(assetTypeKey, new System.Collections.ArrayList(keys.ToList()));
                }
                else
                {
                    // The localized message is loaded into mess by reference and then shown in a
                    // message box; no page opens in this case.
                    string mess = "";
                    res += ServerApplication.Strings.LoadLocalString(ref mess, this, "NotTheSameAssetType");
                    res += OpenMessageBox(mess);
                }
            }

            return res;
        }

        /// <summary>
        /// Used for initializing the view when launched from ESS
        /// </summary>
        /// <param name="AssetTypeCode"></param>
        /// <param name="AssetList"></param>
        public Result InitView(int AssetTypeCode, ArrayList AssetList)
        {
            // Opens the from-assets page in a 750 by 636 window, then fills the selected-asset
            // collection that page will show.
            Result res = OpenWindow(PagePath + "/CreateGroupInspectionFromAssets.aspx", 750, 636);

            _assetType = Converter.CastToInt(AssetTypeCode);

            // Relies on SetDefaultValues having registered "SelectedAssets"; if it is absent, the
            // passed keys are dropped.
            IAssetGroupItemCollection SelectedAssets = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
            if (SelectedAssets != null)
            {
                // Each list entry is unboxed as int while iterating.
                foreach (int assetkey in AssetList)
                {
                    IAssetGroupItem newItem =
                        (IAssetGroupItem)NewComponent("Welririx.AssetManagement.AssetGroupItem");

                    if (newItem != null)
                    {
                        // Loads each asset by key so the grid can show its details.
                        newItem.Asset.AssetKey = assetkey;
                        newItem.Asset.LoadByKey();
                        // Order and group item key both follow the collection size, so three
                        // assets get 1, 2 and 3. AddSelectedAssets later starts its keys above
                        // 1000, so later additions don't collide with these.
                        newItem.ComponentOrder = SelectedAssets.Count + 1;
                        newItem.GroupItemKey = SelectedAssets.Count + 1;
                        SelectedAssets.Add(newItem);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Implements initial loading the pages (Initialize drop down fields.)
        /// </summary>
        protected override Result InitialLoad()
        {
            // Runs base loading, then prepares whichever wizard page is being shown; separate ifs
            // compare Page.ViewPage with each page name, so only the matching block does work.
            Result res = base.InitialLoad();

            // First page: fills the asset type dropdown and redisplays an inspection type already
            // chosen.
            if (Page.ViewPage == "CreateGroupInspection.aspx")
            {
                DropDownBox ddb = (DropDownBox)FindControl("ddbAssetType");
                if (ddb != null)
                {
                    // Lists purchased asset types from the "AllAssets" asset list. Each item shows
                    // FullDisplayName and carries the numeric asset type key as its value, which
                    // OnAssetTypeSelect reads back.
                    IAssetList assetList = ServerApplication.Resolve<IAssetList>();
                    assetList.ListId = "AllAssets";
                    IAssetTypeCollection assetTypeList = assetList.CreateAssetTypeList();
                    IEnumerable<IAssetType> pAssetsList = assetTypeList.PurchasedAssetTypes;

                    foreach (IAssetType at in pAssetsList)
                    {
                        DropDownItem pItem = new DropDownItem(at.FullDisplayName, ((IAssetTypeBase)at).AssetType.ToString(), "");
                        ddb.AddItem(pItem);
                    }

                    // 1 is the unset start value, so a default is only applied once a type has
                    // been chosen or passed to InitView.
                    if (_assetType > 1)
                    {
                        ddb.DefaultValue = _assetType.ToString();
                    }

                    // When coming back through OnGroupInspPrev, _inspectionType holds a key above
                    // 1. It is loaded by key from the inspection type table so the edit box shows
                    // its code again.
                    if (_inspectionType > 1)
                    {
                        string TableMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(_assetType, "S");
                        if (TableMoniker != null && TableMoniker.Length > 0)
                        {
                            IComponent assetInspType =
                                NewComponent(TableMoniker);

                            if (assetInspType != null)
                            {
                                assetInspType.SetProperty("InspectionTypeKey", _inspectionType);
                                res = assetInspType.LoadByKey();
                                // A key with no row puts the "InvalidInspType" message on the edit
                                // box instead of filling it.
                                if (res.IsNoDataFound)
                                {
                                    string mess = "InvalidInspType";
                                    mess = base.LoadLocalString(mess, mess);
                                    SetValidationMessage("ebInspType", mess);
                                }
                                else
                                {
                                    res += SetControlValue("ebInspType",
                                        Converter.CastToString(assetInspType.GetProperty("InspectionType")));
                                }
                            }
                        }
                    }
                }

                IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");
                if (Inspections != null)
                {
                    Inspections = (IComponentCollection)GetStateValue("_Inspections");
                }
            }

            // From-assets page: the asset type comes from InitView, so the dropdown default is
            // applied without the above-1 check.
            if (Page.ViewPage == "CreateGroupInspectionFromAssets.aspx")
            {
                DropDownBox ddb = (DropDownBox)FindControl("ddbAssetType");
                if (ddb != null)
                {
                    IAssetList assetList = ServerApplication.Resolve<IAssetList>();
                    assetList.ListId = "AllAssets";
                    IAssetTypeCollection assetTypeList = assetList.CreateAssetTypeList();
                    IEnumerable<IAssetType> pAssetsList = assetTypeList.PurchasedAssetTypes;

                    foreach (IAssetType at in pAssetsList)
                    {
                        DropDownItem pItem = new DropDownItem(at.FullDisplayName, ((IAssetTypeBase)at).AssetType.ToString(), "");
                        ddb.AddItem(pItem);
                    }

                    ddb.DefaultValue = _assetType.ToString();
                }

                // Creates the template inspection and an empty collection for the asset type's
                // inspection table; the collection moniker is the table moniker plus "Collection".
                // The moniker is kept in m_Moniker for later creation and for binding lookup
                // controls.
                string TableMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(_assetType, "S");
                if (TableMoniker != null && TableMoniker.Length > 0)
                {
                    IComponent assetInsp = NewComponent(TableMoniker);
                    if (assetInsp != null)
                    {
                        CompList.Add(assetInsp, "Inspection");
                    }

                    IComponentCollection assetInspCol = (IComponentCollection)NewComponent(TableMoniker + "Collection");
                    if (assetInspCol != null)
                    {
                        CompList.Add(assetInspCol, "Inspections");
                    }

                    m_Moniker = TableMoniker;
                    SetMonikers();
                }
            }

            // Modal for adding new inspections: clears the template and the asset selection so
            // each opening starts empty, then binds this page's lookup controls to the stored
            // m_Moniker.
            if (Page.ViewPage == "AddNewInspections.aspx")
            {
                IComponent assetInsp = CompList.GetByID("Inspection");
                if (assetInsp != null)
                {
                    assetInsp.Clear();
                }

                IAssetGroupItemCollection SelectedAssets = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
                if (SelectedAssets != null)
                {
                    SelectedAssets.Clear();
                }

                SetMonikers();
            }

            // Assets page: on first arrival, creates the inspection collection and template from
            // the table moniker. That moniker is picked by asset type and by the group's source,
            // which OnGroupInspNext sets to GroupInspection before navigating here.
            if (Page.ViewPage == "CreateGroupInspectionAssets.aspx")
            {
                IComponentCollection Inspections = null;
                Inspections = (IComponentCollection)CompList.GetByID("Inspections");

                // When "Inspections" is already registered, as on a return visit, no new
                // collection or template is created.
                if (Inspections == null)
                {
                    IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
                    if (groupInsp != null)
                    {
                        string TableMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(_assetType, groupInsp.InspectionSource.ToString());
                        if (TableMoniker != null && TableMoniker.Length > 0)
                        {
                            m_Moniker = TableMoniker;
                            IComponentCollection assetInspCol = (IComponentCollection)NewComponent(TableMoniker + "Collection");
                            if (assetInspCol != null)
                            {
                                CompList.Add(assetInspCol, "Inspections");
                            }
                            IComponent assetInsp = NewComponent(TableMoniker);
                            if (assetInsp != null)
                            {
                                CompList.Add(assetInsp, "Inspection");

                            }
                        }
                    }
                }
                else
                {
                    Inspections = (IComponentCollection)GetStateValue("_Inspections");
                }
            }
            return res;
        }

        private void SetMonikers()
        {
            // Points each lookup control of the inspection form at m_Moniker, so their values
            // resolve against the current asset inspection table. Controls not on the current page
            // are skipped, so m_Moniker must be set before this runs.
            EditBox ebAssigned = FindControl<EditBox>("ebAssigned");
            if (ebAssigned != null)
            {
                ebAssigned.Moniker = m_Moniker;
            }

            EditBox ebRes = FindControl<EditBox>("ebResp");
            if (ebRes != null)
            {
                ebRes.Moniker = m_Moniker;
            }

            EditBox ebInitBy = FindControl<EditBox>("ebInitBy");
            if (ebInitBy != null)
            {
                ebInitBy.Moniker = m_Moniker;
            }

            EditBox ebPrj = FindControl<EditBox>("ebProject");
            if (ebPrj != null)
            {
                ebPrj.Moniker = m_Moniker;
            }

            EditBox ebSource = FindControl<EditBox>("ebSource");
            if (ebSource != null)
            {
                ebSource.Moniker = m_Moniker;
            }

            EditBox ebPlanKey = FindControl<EditBox>("ebPlanKey");
            if (ebPlanKey != null)
            {
                ebPlanKey.Moniker = m_Moniker;
            }

            UserControlContainer uccSourceBudgetNum = FindControl<UserControlContainer>("uccSourceBudgetNum");
            if (uccSourceBudgetNum != null)
            {
                uccSourceBudgetNum.Moniker = m_Moniker;
            }

            EditBox ebPriority = FindControl<EditBox>("ebPriority");
            if (ebPriority != null)
            {
                ebPriority.Moniker = m_Moniker;
            }

            EditBox ebProblem = FindControl<EditBox>("ebProblem");
            if (ebProblem != null)
            {
                ebProblem.Moniker = m_Moniker;
            }
        }

        public Result OnInspectionTypePopup()
        {
            Result res = Result.Success;

            // The control that raised the event supplies its current text. That text is passed to
            // the popup with the asset type, and InspectionTypePopupClosed receives the result.
            string inspTypeValue = (string)GetControlValue(VContext.SourceID);
            res = CallChildApplet("Welririx.AssetManagement.InspectionTypePopupApplet",
                new EventDelegate(InspectionTypePopupClosed),
                new Object[] { _assetType, inspTypeValue });

            return res;
        }

        /// <param name="val"></param>
        public Result InspectionTypePopupClosed(params Object[] val)
        {
            Result res = Result.Success;

            // The popup result must hold at least two values; the second is written into
            // ebInspType, and fewer values leave the box unchanged.
            if (val != null && val.Length > 1)
            {
                res += SetControlValueContaining("ebInspType", val[1].ToString());
            }

            return res;
        }

        public Result OnSaveGroupInsp()
        {
            Result res = Result.Success;

            // Nothing is saved unless the page controls validate; a missing group inspection also
            // leaves res at success with nothing written.
            if (ValidatePageControls())
            {
                IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
                IComponentCollection assetInspectionList = (IComponentCollection)CompList.GetByID("Inspections");

                if (groupInsp != null)
                {
                    // Marks the group's source before it is inserted.
                    groupInsp.InspectionSource = AssetInspectionSource.GroupInspection;
                    // The group insert and every inspection write share the transaction named
                    // "SaveGroupInsp"; commit and rollback must use the same name.
                    res = groupInsp.BeginTransaction("SaveGroupInsp");
                    if (res.IsSuccess)
                    {
                        try
                        {
                            // The group is inserted first, so its GroupInspectionKey exists before
                            // being stamped onto each inspection.
                            res = groupInsp.Add();

                            if (res.IsSuccess)
                            {
                                foreach (IComponent assetInspection in assetInspectionList)
                                {
                                    // Links each inspection in the collection to the new group
                                    // through its nested group key property.
                                    assetInspection.SetProperty("GroupInspection.GroupInspectionKey",
                                                                 groupInsp.GroupInspectionKey);

                                    // Inspection numbers above 1000 are updated and the rest
                                    // inserted. Numbers given in this applet as Count + 1 stay in
                                    // the insert branch while the list holds 1000 or fewer items;
                                    // for example, the third new inspection gets 3 and is added.
                                    if (Converter.CastToInt(assetInspection.GetProperty("InspectionNumber")) > 1000)
                                    {
                                        res += assetInspection.Update();
                                    }
                                    else
                                    {
                                        res += assetInspection.Add();
                                    }
                                }
                            }

                            // Results are combined with +=, so one failed write makes res fail and
                            // rolls back the whole group. Only a clean run commits and switches to
                            // the saved page.
                            if (res.IsSuccess)
                            {
                                res += groupInsp.CommitTransaction("SaveGroupInsp");

                                if (res.IsSuccess)
                                {
                                    res += SetViewPage(PagePath + "/CreateGroupInspectionSaved.aspx");
                                }
                            }
                            else
                            {
                                res += groupInsp.RollBackTransaction("SaveGroupInsp");
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception also rolls back, and an error result carrying the
                            // exception is appended so the caller sees the failure.
                            res += groupInsp.RollBackTransaction("SaveGroupInsp");

                            res += new Result(6866999L,
                                ResultSeverity.Error, "Error adding a Group Inpsection", ex);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Creates an inspection for each selected asset and saves the group inspection.
        /// </summary>
        public Result OnSaveFromAssets()
        {
            Result res = Result.Success;
            // Becomes false when the typed inspection type has no row, which stops the inspections
            // from being built and saved.
            bool valid = true;

            if (ValidatePageControls())
            {
                try
                {
                    // validate all child applets
                    res = ValidateChildApplets();
                    // Requires an exact Success severity, so warnings from child applets also stop
                    // the save.
                    if (res.IsSuccess && res.Severity == ResultSeverity.Success)
                    {
                        IComponent assetInsp = CompList.GetByID("Inspection");
                        IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
                        IAssetGroupItemCollection assetList = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
                        IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");

                        // All four components must be registered: the template, the group, the
                        // selected assets and the inspection collection.
                        if (assetInsp != null &&
                            groupInsp != null &&
                            assetList != null &&
                            Inspections != null)
                        {
                            // The inspection type is found by the code typed into ebInspType. For
                            // asset types that are not system types, the lookup is narrowed by
                            // asset type as well.
                            string inspType = GetControlValue("ebInspType").ToString();
                            string TableMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(_assetType, "S");
                            if (TableMoniker != null && TableMoniker.Length > 0)
                            {
                                IComponent assetInspType =
                                    NewComponent(TableMoniker);

                                if (assetInspType != null)
                                {
                                    assetInspType.SetProperty("InspectionType", inspType);
                                    IAssetType assetType = NewComponent<IAssetType>();
                                    assetType.AssetType = _assetType;
                                    if (!assetType.IsSystemType())
                                    {
                                        assetInspType.SetProperty("AssetType.AssetType", assetType.AssetType);
                                    }

                                    // LoadByID looks the type up by its code rather than its key;
                                    // the key it finds becomes the group's InspectionType.
                                    res = assetInspType.LoadByID();
                                    if (res.IsNoDataFound)
                                    {
                                        valid = false;
                                        string mess = "InvalidInspType";
                                        mess = base.LoadLocalString(mess, mess);
                                        SetValidationMessage("ebInspType", mess);
                                    }
                                    else
                                    {
                                        groupInsp.InspectionType = Converter.CastToInt(assetInspType.GetProperty("InspectionTypeKey"));
                                    }
                                }

                                if (valid)
                                {
                                    // Switches from the inspection type table moniker to the asset
                                    // inspection table moniker, which is used to build the
                                    // inspections.
                                    TableMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(_assetType, "S");

                                    // The template's fields are read once, so every inspection
                                    // built below gets the same schedule, responsibility, people,
                                    // project, codes and budget number.
                                    int inspsTypeKey = groupInsp.InspectionType;
                                    DateTime inspsScheduledDateTime = assetInsp.GetProperty<DateTime>("ScheduledDateTime");
                                    string inspsResponsibility = assetInsp.GetProperty<string>("Responsibility.Code");
                                    DateTime inspsStartDateTime = assetInsp.GetProperty<DateTime>("StartDateTime");
                                    DateTime inspsExpireDate = assetInsp.GetProperty<DateTime>("ExpireDate");
                                    string inspsAssignedTo = assetInsp.GetProperty<string>("AssignedTo.EmployeeID"); // backed by key;
                                    DateTime inspsInitiatedDateTime = assetInsp.GetProperty<DateTime>("InitiatedDateTime");
                                    string inspsInitiatedBy = assetInsp.GetProperty<string>("InitiatedBy.EmployeeID"); // backed by key;
                                    string inspsProject = assetInsp.GetProperty<string>("Project.Code");
                                    string inspsInspectionSource = assetInsp.GetProperty<string>("InspectionSource.Code");
                                    string inspsReferenceNumber = assetInsp.GetProperty<string>("ReferenceNumber");
                                    string inspsPlanKey = assetInsp.GetProperty<string>("PlanKey.Code");
                                    int inspsBudgetNumberKey = assetInsp.GetProperty<int>("BudgetNumber.BudgetNumberKey");
                                    string inspsPriority = assetInsp.GetProperty<string>("Priority.Code");
                                    string inspsProblem = assetInsp.GetProperty<string>("Problem.Code");

                                    // One new inspection per selected asset; they differ only in
                                    // asset key, linear range and number.
                                    foreach (IAssetGroupItem ent in assetList)
                                    {
                                        IComponent assetInspection = NewComponent(TableMoniker);
                                        assetInspection.SetProperty("InspectionType.InspectionTypeKey", inspsTypeKey);
                                        assetInspection.SetProperty("ScheduledDateTime", inspsScheduledDateTime);
                                        assetInspection.SetProperty("Responsibility.Code", inspsResponsibility);
                                        assetInspection.SetProperty("StartDateTime", inspsStartDateTime);
                                        assetInspection.SetProperty("ExpireDate", inspsExpireDate);
                                        assetInspection.SetProperty("AssignedTo.EmployeeID", inspsAssignedTo);
                                        assetInspection.SetProperty("InitiatedDateTime", inspsInitiatedDateTime);
                                        assetInspection.SetProperty("InitiatedBy.EmployeeID", inspsInitiatedBy);
                                        assetInspection.SetProperty("Project.Code", inspsProject);
                                        assetInspection.SetProperty("InspectionSource.Code", inspsInspectionSource);
                                        assetInspection.SetProperty("ReferenceNumber", inspsReferenceNumber);
                                        assetInspection.SetProperty("PlanKey.Code", inspsPlanKey);
                                        assetInspection.SetProperty("BudgetNumber.BudgetNumberKey", inspsBudgetNumberKey);
                                        assetInspection.SetProperty("Priority.Code", inspsPriority);
                                        assetInspection.SetProperty("Problem.Code", inspsProblem);

                                        assetInspection.SetProperty("Asset.AssetKey", ent.Asset.AssetKey);

                                        // For this asset type, the item's foot range is stored
                                        // both in feet and in meters at 0.3048 m per foot; for
                                        // example, 250 ft becomes 76.2 m.
                                        if (_assetType == (int)AssetType.RainRoadway)
                                        {
                                            assetInspection.SetProperty("LinearFromFeet", ent.FeetFromEntity);
                                            assetInspection.SetProperty("LinearFromMeters", ent.FeetFromEntity * .3048);
                                            assetInspection.SetProperty("LinearToFeet", ent.FeetToEntity);
                                            assetInspection.SetProperty("LinearToMeters", ent.FeetToEntity * .3048);
                                        }

                                        // Numbers follow the collection size, giving 1, 2, 3 in an
                                        // empty list, which OnSaveGroupInsp treats as new rows to
                                        // insert.
                                        assetInspection.SetProperty("InspectionNumber", Inspections.Count + 1);
                                        Inspections.Add(assetInspection);
                                    }

                                    // Saving reuses OnSaveGroupInsp, which validates page controls
                                    // again and writes the group and its inspections in one
                                    // transaction.
                                    res += OnSaveGroupInsp();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions while building the inspections become an error result instead of
                    // propagating.
                    res += new Result(6866999L,
                        ResultSeverity.Error, "Error adding a Group Inpsection", ex);
                }
            }

            return res;
        }

        public Result OnAssetTypeSelect()
        {
            Result res = Result.Success;
            // Values of 1 or below are ignored, matching the unset start value. A real change
            // clears ebInspType because valid inspection types depend on the asset type.
            int assetTypeSelect = Converter.CastToInt(GetControlValue("ddbAssetType"));
            if (assetTypeSelect > 1)
            {
                this._assetType = assetTypeSelect;

                // Reset the inspection type
                res += SetControlValue("ebInspType", "");
            }

            return res;
        }

        public Result OnGroupInspNext()
        {
            Result res = Result.Success;

            if (ValidatePageControls())
            {
                IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
                IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");
                if (groupInsp != null)
                {
                    // The source is set before leaving the page because InitialLoad on the assets
                    // page uses it to pick the inspection table moniker.
                    groupInsp.InspectionSource = AssetInspectionSource.GroupInspection;
                    string inspType = GetControlValue("ebInspType").ToString();
                    // Uses the same code lookup as OnSaveFromAssets; an unknown code shows
                    // "InvalidInspType" and the wizard stays on this page.
                    string TableMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(_assetType, "S");
                    if (TableMoniker != null && TableMoniker.Length > 0)
                    {
                        IComponent assetInspType =
                            NewComponent(TableMoniker);

                        if (assetInspType != null)
                        {
                            assetInspType.SetProperty("InspectionType", inspType);
                            IAssetType assetType = NewComponent<IAssetType>();
                            assetType.AssetType = _assetType;
                            if (!assetType.IsSystemType())
                            {
                                assetInspType.SetProperty("AssetType.AssetType", assetType.AssetType);
                            }

                            res = assetInspType.LoadByID();
                            if (res.IsNoDataFound)
                            {
                                string mess = "InvalidInspType";
                                mess = base.LoadLocalString(mess, mess);
                                SetValidationMessage("ebInspType", mess);
                            }
                            else
                            {
                                // The key is also kept in _inspectionType so InitialLoad can show
                                // it again after OnGroupInspPrev.
                                _inspectionType = Converter.CastToInt(assetInspType.GetProperty("InspectionTypeKey"));
                                groupInsp.InspectionType = Converter.CastToInt(assetInspType.GetProperty("InspectionTypeKey"));
                                res += SetViewPage(PagePath + "/CreateGroupInspectionAssets.aspx");
                            }
                        }
                    }
                    // Runs whether or not the lookup succeeded, storing the current collection
                    // (which may be null) in state.
                    SaveStateValue("_Inspections", Inspections);
                }
            }

            return res;
        }

        public Result OnGroupInspPrev()
        {
            Result res = Result.Success;
            IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");

            // Nothing happens when no inspection type table moniker exists for the asset type.
            // Otherwise the inspections go to state, and the CompList entry whose ID equals that
            // moniker is removed before returning to the first page.
            string TableMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(_assetType, "S");
            if (TableMoniker != null && TableMoniker.Length > 0)
            {
                SaveStateValue("_Inspections", Inspections);
                // Remove existing Asset Type Inspection Type collection
                CompList.RemoveByID(TableMoniker);
                res += SetViewPage(PagePath + "/CreateGroupInspection.aspx");
            }

            return res;
        }

        public Result OnAddInspections()
        {
            Result res = Result.Success;

            // Opens the new-inspections page modally at 750 by 536 with the localized "AddNewInsp"
            // title; OnSaveAssetInsps or CloseInspAssets closes it.
            res = OpenModalWindow(PagePath + "/AddNewInspections.aspx",
                750, 536, LoadLocalString("AddNewInsp"));

            return res;
        }

        public Result OpenInfoviewer()
        {
            Result res = Result.Success;

            // Opens the viewer for the group's key, which exists once OnSaveGroupInsp has added
            // the group.
            IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
            if (groupInsp != null)
            {
                res = CallChildApplet("Welririx.AssetManagement.GroupInspectionViewerApplet",
                    null, groupInsp.GroupInspectionKey);
            }

            return res;
        }

        /// <summary>
        /// Event that calls a child applet for choosing selected assets to inspect
        /// </summary>
        public Result SelectAssetsPopup()
        {
            Result res = Result.Success;

            // The asset lookup is limited to the current asset type, passed as a string, and
            // AddSelectedAssets receives the chosen rows.
            res = CallChildApplet("Welririx.AssetManagement.AssetLookupApplet",
                                    new EventDelegate(AddSelectedAssets), true, false, _assetType.ToString());

            return res;
        }

        /// <summary>
        /// Used to add an asset chosen from the child applet to the list of inspected assets
        /// </summary>
        /// <param name="objs"></param>
        public Result AddSelectedAssets(params Object[] objs)
        {
            Result res = Result.NoDataFound;

            // Expects a GridState as the first argument; anything else leaves the selection
            // unchanged.
            if (objs != null && objs.Length > 0 && objs[0] is GridState)
            {
                GridState gs = (GridState)objs[0];

                // Add these entities to AssetItemCollection
                IAssetGroupItemCollection SelectedAssets = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
                if (SelectedAssets != null)
                {
                    int OrderNum = 0;

                    // Get the largest group item key and use it in the item added.
                    int groupItemKey = 1000;
                    foreach (IAssetGroupItem existingItem in SelectedAssets)
                    {
                        if (existingItem.GroupItemKey > groupItemKey)
                            groupItemKey = existingItem.GroupItemKey;
                    }

                    foreach (GridState.GridRow gr in gs.SelectedRows)
                    {
                        // Order is reset from the current size for each row, so each new item gets
                        // Count + 1.
                        OrderNum = SelectedAssets.Count;

                        Result itemRes = Result.Success;
                        IAssetGroupItem newItem =
                            (IAssetGroupItem)NewComponent("Welririx.AssetManagement.AssetGroupItem");

                        if (newItem != null)
                        {
                            // AutoLoad is switched off; the asset is loaded explicitly once its
                            // key is found in the row.
                            newItem.AutoLoad = false;

                            // The first column bound to a path ending in ".AssetKey" or "rwKey"
                            // supplies the key, and loading that asset ends the scan.
                            foreach (GridState.GridCell gc in gr.Cells)
                            {
                                if (gc.Column.Bind != null &&
                                    gc.Column.Bind.ToString().Length > 0)
                                {
                                    // Look for the asset key
                                    if (gc.Column.Bind.ToString().EndsWith(".AssetKey") ||
                                        gc.Column.Bind.ToString().EndsWith("rwKey"))
                                    {
                                        newItem.Asset.AssetKey = Converter.CastToInt(gc.Value);

                                        // We should autoload here since we may check for the existance of
                                        // the asset and go to next asset if it does not exist.
                                        itemRes = newItem.Asset.LoadByKey();
                                        break;
                                    }
                                }
                            }

                            // Rows whose asset cannot be loaded, or is not found, are skipped and
                            // not added.
                            if (itemRes.IsSuccess && !itemRes.IsNoDataFound)
                            {
                                int typeKey = newItem.Asset.AssetType.AssetType;
                                // Only these asset type keys copy extra identifying cells from the
                                // grid row into the item.
                                if (typeKey == 81 ||
                                    typeKey == 21 ||
                                    typeKey == 31 ||
                                    typeKey == 28 ||
                                    typeKey == 68 ||
                                    typeKey == 89 ||
                                    typeKey == 41 ||
                                    typeKey == 96 ||
                                    typeKey == 100)
                                {
                                    foreach (GridState.GridCell gc in gr.Cells)
                                    {
                                        string bindMoniker;
                                        bindMoniker = gc.Column.Bind.ToString();

                                        if (typeKey == 81 ||
                                        typeKey == 21 ||
                                        typeKey == 31 ||
                                        typeKey == 28 ||
                                        typeKey == 41)
                                        {
                                            // IndexOf > 0 requires the fragment to follow some
                                            // prefix, as in a bound path ending with it.
                                            if (bindMoniker.IndexOf(".UnitIDAsset.ID") > 0)
                                            {
                                                newItem.Asset.UnitIDAsset.ID = Converter.CastToString(gc.Value);
                                            }
                                            else if (bindMoniker.IndexOf(".UnitID2Asset.ID") > 0)
                                            {
                                                newItem.Asset.UnitID2Asset.ID = Converter.CastToString(gc.Value);
                                            }
                                            else if (bindMoniker.IndexOf(".ParallelLineNumber") > 0)
                                            {
                                                newItem.Asset.ParallelLineNumber = Converter.CastToString(gc.Value);
                                            }
                                        }

                                        if (typeKey == 68 ||
                                            typeKey == 89)
                                        {
                                            if (bindMoniker.IndexOf(".ID2") > 0)
                                            {
                                                newItem.Asset.ID2 = Converter.CastToString(gc.Value);
                                            }
                                        }
                                        else if (typeKey == (int)AssetType.RainRoadway)
                                        {
                                            // Roadway items take their from and to feet and their
                                            // feature value from the row. The save handlers later
                                            // turn these feet into linear ranges in feet and
                                            // meters.
                                            if (bindMoniker.EndsWith("fromFt"))
                                            {
                                                newItem.FeetFromEntity = Converter.CastToDouble(gc.Value);
                                            }
                                            else if (bindMoniker.EndsWith("toFt"))
                                            {
                                                newItem.FeetToEntity = Converter.CastToDouble(gc.Value);
                                            }
                                            else if (bindMoniker.EndsWith(".RoadwayFeature"))
                                            {
                                                newItem.RoadwayFeature = Converter.CastToInt(gc.Value);
                                            }
                                        }
                                    }
                                }

                                // Key and order are pre-incremented, so each added row gets one
                                // more than the running values.
                                newItem.GroupItemKey = ++groupItemKey;
                                newItem.ComponentOrder = ++OrderNum;
                                SelectedAssets.Add(newItem);
                            }
                        }
                    }

                    // Refreshes the assets grid so the added rows appear.
                    GridState gsAssets = (GridState)GetControlValue("gAssets");
                    if (gsAssets != null)
                    {
                        gsAssets.Refresh(true);
                    }
                }

            }

            return res;
        }

        public Result DeleteSelectedAsset()
        {
            GridState gs = (GridState)GetControlValue("gAssets");
            // Marks the grid's deleted rows against the bound collection.
            Result res = BindDeletedGridRows(gs);

            int groupItemKey = 0;
            // Only the first deleted key drives renumbering: items with a larger group item key
            // move up one place. For example, keys 1001, 1002, 1003 with orders 1, 2, 3 become
            // 1001 and 1003 with orders 1 and 2 when 1002 is deleted. This relies on keys rising
            // with order, as AddSelectedAssets assigns them.
            groupItemKey = Converter.CastToInt(gs.DeletedKeys[0]);

            // Reset OrderNumber field accordingly
            IAssetGroupItemCollection SelectedAssets = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
            if (SelectedAssets != null)
            {
                foreach (IAssetGroupItem ent in SelectedAssets)
                {
                    if (ent.GroupItemKey > groupItemKey)
                    {
                        ent.ComponentOrder = ent.ComponentOrder - 1;
                    }
                }
                gs.Refresh(true);
            }

            return res;
        }

        public Result DeleteSelectedInspections()
        {
            // Deleted inspections go only through grid binding; the numbers of the remaining
            // inspections are left as they are.
            GridState gs = (GridState)GetControlValue("gInspections");
            return BindDeletedGridRows(gs);
        }

        /// <summary>
        /// Create all the new asset inspections.
        /// </summary>
        public Result OnSaveAssetInsps()
        {
            Result res = Result.Success;
            // Becomes false at the first inspection that fails ValidateAssetInspection; later ones
            // are neither checked nor added.
            bool valid = true;
            // Receives the localized "InvalidAssetData" text when validation fails.
            string msg = Welririx.Core.Business.NullDefault.StringDefault;

            if (ValidatePageControls())
            {
                // validate all child applets
                res = ValidateChildApplets();
                if (res.IsSuccess && res.Severity == ResultSeverity.Success)
                {
                    IComponent assetInsp = CompList.GetByID("Inspection");
                    IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");
                    IAssetGroupItemCollection assetList = (IAssetGroupItemCollection)CompList.GetByID("SelectedAssets");
                    IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);

                    if (assetInsp != null && Inspections != null && assetList != null && groupInsp != null)
                    {
                        // Uses the group's inspection type key set by OnGroupInspNext, and copies
                        // the template's fields onto each new inspection created with m_Moniker.
                        int inspsTypeKey = groupInsp.InspectionType;
                        DateTime inspsScheduledDateTime = assetInsp.GetProperty<DateTime>("ScheduledDateTime");
                        string inspsResponsibility = assetInsp.GetProperty<string>("Responsibility.Code");
                        DateTime inspsStartDateTime = assetInsp.GetProperty<DateTime>("StartDateTime");
                        DateTime inspsExpireDate = assetInsp.GetProperty<DateTime>("ExpireDate");
                        string inspsAssignedTo = assetInsp.GetProperty<string>("AssignedTo.EmployeeID"); // backed by key;
                        DateTime inspsInitiatedDateTime = assetInsp.GetProperty<DateTime>("InitiatedDateTime");
                        string inspsInitiatedBy = assetInsp.GetProperty<string>("InitiatedBy.EmployeeID"); // backed by key;
                        string inspsProject = assetInsp.GetProperty<string>("Project.Code");
                        string inspsInspectionSource = assetInsp.GetProperty<string>("InspectionSource.Code");
                        string inspsReferenceNumber = assetInsp.GetProperty<string>("ReferenceNumber");
                        string inspsPlanKey = assetInsp.GetProperty<string>("PlanKey.Code");
                        int inspsBudgetNumberKey = assetInsp.GetProperty<int>("BudgetNumber.BudgetNumberKey");
                        string inspsPriority = assetInsp.GetProperty<string>("Priority.Code");
                        string inspsProblem = assetInsp.GetProperty<string>("Problem.Code");


                        foreach (IAssetGroupItem ent in assetList)
                        {
                            IComponent assetInspection = NewComponent(m_Moniker);
                            assetInspection.SetProperty("InspectionType.InspectionTypeKey", inspsTypeKey);
                            assetInspection.SetProperty("ScheduledDateTime", inspsScheduledDateTime);
                            assetInspection.SetProperty("Responsibility.Code", inspsResponsibility);
                            assetInspection.SetProperty("StartDateTime", inspsStartDateTime);
                            assetInspection.SetProperty("ExpireDate", inspsExpireDate);
                            assetInspection.SetProperty("AssignedTo.EmployeeID", inspsAssignedTo);
                            assetInspection.SetProperty("InitiatedDateTime", inspsInitiatedDateTime);
                            assetInspection.SetProperty("InitiatedBy.EmployeeID", inspsInitiatedBy);
                            assetInspection.SetProperty("Project.Code", inspsProject);
                            assetInspection.SetProperty("InspectionSource.Code", inspsInspectionSource);
                            assetInspection.SetProperty("ReferenceNumber", inspsReferenceNumber);
                            assetInspection.SetProperty("PlanKey.Code", inspsPlanKey);
                            assetInspection.SetProperty("BudgetNumber.BudgetNumberKey", inspsBudgetNumberKey);
                            assetInspection.SetProperty("Priority.Code", inspsPriority);
                            assetInspection.SetProperty("Problem.Code", inspsProblem);

                            assetInspection.SetProperty("Asset.AssetKey", ent.Asset.AssetKey);

                            if (_assetType == (int)AssetType.RainRoadway)
                            {
                                assetInspection.SetProperty("LinearFromFeet", ent.FeetFromEntity);
                                assetInspection.SetProperty("LinearFromMeters", ent.FeetFromEntity * .3048);
                                assetInspection.SetProperty("LinearToFeet", ent.FeetToEntity);
                                assetInspection.SetProperty("LinearToMeters", ent.FeetToEntity * .3048);
                            }

                            // The number follows the collection size, which includes inspections
                            // added earlier or brought in by lookup.
                            assetInspection.SetProperty("InspectionNumber", Inspections.Count + 1);

                            // Short-circuit: once valid is false, ValidateAssetInspection is not
                            // called again and nothing more is added.
                            if (valid && ValidateAssetInspection(assetInspection))
                            {
                                Inspections.Add(assetInspection);
                            }
                            else
                            {
                                valid = false;
                            }
                        }

                        if (valid)
                        {
                            // Closing the modal calls LoadInspectionsGrid on this applet. The
                            // count includes earlier inspections, so an empty asset selection
                            // still closes the modal when the collection already has items;
                            // otherwise "NoAssetSelected" is shown on the group box.
                            if (Inspections.Count > 0)
                            {
                                res += this.CloseModalView("LoadInspectionsGrid");
                            }
                            else
                            {
                                res += Page.AddCommand(new CmdSetValidationMsg("gbInspType", Welririx.Core.ServerApplication.Strings.LoadLocalString("NoAssetSelected", this)));
                            }
                        }
                        else
                        {
                            // An error box is shown, and inspections validated before the failure
                            // stay in the collection.
                            res += ServerApplication.Strings.LoadLocalString(ref msg, this, "InvalidAssetData");
                            res += OpenMessageBox(msg, CmdShowMessageBox.MessageBoxType.Error);
                        }
                    }
                }
            }

            return res;
        }

        public Result CloseInspAssets()
        {
            Result res = Result.Success;

            // Closes the modal without creating inspections, still refreshing the inspections grid
            // through the named callback.
            res += this.CloseModalView("LoadInspectionsGrid");
            return res;
        }

        public Result AddExistInsp()
        {
            Result res = Result.Success;

            IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
            if (groupInsp != null)
            {
                // The lookup is filtered by the group's asset type key, the "Service" argument and
                // the group's inspection type key.
                res = CallChildApplet("Welririx.AssetManagement.GroupInspInspectionLookupApplet",
                                        new EventDelegate(AfterLookupInsp),
                                        groupInsp.AssetType.AssetType,
                                        "Service",
                                        groupInsp.InspectionType);
            }

            return res;
        }

        /// <summary>
        /// Used to add an inspection chosen from the child applet to the list of inspections
        /// </summary>
        /// <param name="parms"></param>
        public Result AfterLookupInsp(params Object[] parms)
        {
            Result res = Result.Success;
            Result resTmp = Result.Success;

            // The first argument is a colon-separated list of inspection numbers; for example,
            // "1201:1305" loads and adds two inspections.
            if (parms.Length > 0)
            {
                IGroupInspection groupInsp = (IGroupInspection)CompList.GetByID(m_GROUPINSP);
                IComponentCollection Inspections = (IComponentCollection)CompList.GetByID("Inspections");
                if (groupInsp != null && Inspections != null)
                {
                    // With no moniker set yet, nothing is added, but the grid still refreshes.
                    if (m_Moniker.Length > 0)
                    {
                        // Read the selected rows from modal view (if any) and copy to original 
                        // list view.
                        string[] inspNums = ((string)parms[0]).Split(':');
                        foreach (string sInspNum in inspNums)
                        {
                            IComponent insp = NewComponent(m_Moniker);
                            if (insp != null)
                            {
                                insp.SetProperty("InspectionNumber", Converter.CastToInt(sInspNum));
                                // Each number is loaded from the inspection table. A failed load
                                // adds its result to res, while the other numbers are still loaded
                                // and added.
                                resTmp = insp.LoadByKey();
                                if (resTmp.IsSuccess)
                                {
                                    resTmp += Inspections.Add(insp);
                                }
                                else
                                {
                                    res += resTmp;
                                }
                            }
                        }
                    }

                    // The grid is refreshed only when every load succeeded.
                    if (res.IsSuccess)
                    {
                        res += LoadInspectionsGrid();
                    }
                }
            }

            return res;
        }

        /// <param name="keys"></param>
        public Result LoadInspectionsGrid(params Object[] keys)
        {
            Result res = Result.Success;

            // The keys are ignored; the method only refreshes the inspections grid, which lets
            // CloseModalView and AfterLookupInsp use it after changing the collection.
            GridState gs = (GridState)GetControlValue("gInspections");
            if (gs != null)
            {
                gs.Refresh(true);
            }

            return res;
        }

        private bool ValidateAssetInspection(IComponent assetInspection)
        {
            // Checks that the assigned employee ID and the responsibility code exist. It returns
            // false at the first lookup that fails or finds no row, and blank values are not
            // looked up and pass.
            Result res = Result.Success;
            bool valid = true;
            string employeeId = Welririx.Core.Business.NullDefault.StringDefault;
            string responsibilityCode = Welririx.Core.Business.NullDefault.StringDefault;
            
            // The logic is even though mandatory field(s), if there is an invalid value, it will be invalid.
            // If clears, the logic will be reset.

            // Employee
            employeeId = assetInspection.GetProperty("AssignedTo.EmployeeID").ToString();
            responsibilityCode = assetInspection.GetProperty("Responsibility.Code").ToString();

          
            // Assigned employee
            IEmployee employee = NewComponent<IEmployee>();
            // Whitespace-only IDs count as blank, so they skip the lookup.
            if (employee != null && employeeId.Trim().Length > 0)
            {
                employee.EmployeeID = employeeId;
                res = employee.LoadByID();
                if (!res.IsSuccess || res.IsNoDataFound)
                {
                    valid = false;
                    return valid;                  
                }              
            }

            // Responsibility
            IAssetResponsibility responsibility = NewComponent<IAssetResponsibility>();
            // Checked only after the employee passes; a blank code likewise skips the lookup.
            if (responsibility != null && responsibilityCode.Trim().Length > 0)
            {
                responsibility.Code = responsibilityCode;
                res = responsibility.LoadByID();
                if (!res.IsSuccess || res.IsNoDataFound)
                {
                    valid = false;
                    return valid;
                }
            }

            return valid;
        }
    }
}
