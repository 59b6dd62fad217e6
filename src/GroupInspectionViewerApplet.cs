/*
 * Runs the web viewer for one group inspection, which is a set of service inspections on assets of
 * a single asset type. From it the user can attach existing inspections, create new ones for
 * selected assets, detach them, bulk update them, delete resource-usage costs and spread costs
 * across inspections. The group component is stored in CompList under m_GroupInsp, and
 * m_InspMoniker holds the member-inspection table moniker that is worked out from the group's
 * asset type. InitView(key) must load the group and set m_InspMoniker before the page loads,
 * because InitialLoad and the grid methods read both. Child applets and message boxes report back
 * through EventDelegate callbacks. The cost-distribution handlers save their table, type and count
 * as state values, and ReturnFromDistSummary reads them back when the user answers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Street;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.ResourceUsage;
using Welririx.Core.ServerApplication;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.WorkManagement;
using System.Collections.Generic;

namespace Welririx.AssetManagement {
  public partial class GroupInspectionViewerApplet:InfoViewerApplet
  {
    /// <summary>
    /// Points at the viewer page under the base PagePath. InitView uses it as the view page when
    /// there is no key, and as the window to open when there is one.
    /// </summary>
    protected override string PageUrl
    {
      get
      {
        return base.PagePath + @"/GroupInspectionViewer.aspx";
      }
    }
    /// <summary>
    /// Only the inspection moniker is saved here, so it survives between requests. The three
    /// distribution values are saved directly by the distribute handlers when they run.
    /// </summary>
    protected override void SaveStateSettings(bool final)
    {
      SaveStateValue("_InspMoniker", m_InspMoniker);
      base.SaveStateSettings(final);
    }
    protected override Result RetrieveStateSettings()
    {
      // The value is read back with ToString, so this expects SaveStateSettings to have stored a
      // moniker earlier in the session.
      m_InspMoniker = GetStateValue("_InspMoniker").ToString();
      return base.RetrieveStateSettings();
    }
    protected override void CleanUpStateSettings()
    {
      // The moniker and the three distribution state values are all cleared, so a later session
      // cannot pick up a stale distribution table, type or count.
      base.CleanUpStateSettings();
      ClearStateValue("_InspMoniker");
      ClearStateValue(m_SVDISTTYPE);
      ClearStateValue(m_SVDISTDT);
      ClearStateValue(m_SVLENGTH);
    }
    /// <summary>
    /// Creates the empty group inspection component and registers it under m_GroupInsp, the ID
    /// every other method in this class uses to find it. It only does this when the base defaults
    /// succeed. An exception is shown in an error box and the base result is returned.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result r = Result.Success;

      try
      {
        r = base.SetDefaultValues();

        if (r.IsSuccess)
        {

          // The component is created from its moniker string and cast to the group inspection
          // interface. When creation returns null, nothing is registered.
          IGroupInspection itinerary = (IGroupInspection) base.NewComponent("Welririx.AssetManagement.GroupInspection");

          if (itinerary != null)
          {
            base.CompList.Add(itinerary, m_GroupInsp);
          }
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }
      return r;
    }
    /// <summary>
    /// When there is no key, the stored moniker is reset to an empty string and the viewer page is
    /// set without loading a group.
    /// </summary>
    public override Result InitView()
    {
      m_InspMoniker = "";
      return SetViewPage(PageUrl);
    }

    /// <summary>
    /// Loads the group whose key is passed in, works out the table monikers for its asset type,
    /// registers an "Inspections" collection and opens the viewer window at 900 by 636. When the
    /// group component is missing, or the load finds no data, no window is opened and the load
    /// result is returned.
    /// </summary>
    public override Result InitView(object key)
    {
      Result r = InitInfoViewer(key, m_GroupInsp);

      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

      if (itinerary != null)
      {
        // The key arrives as an object and is converted to an int before LoadByKey reads the
        // group.
        itinerary.GroupInspectionKey = Converter.CastToInt(key);
        r = itinerary.LoadByKey();
        // The source is set after the load, so the moniker built two lines below uses the service
        // source whatever the loaded record held.
        itinerary.InspectionSource = AssetInspectionSource.Service; //Service inspection
        // Continues only when the load succeeded and actually found a row; a missing group returns
        // the no-data result without opening the window.
        if (r.IsSuccess && !r.IsNoDataFound)
        {
          // The moniker kept for creating single inspections is built with the literal "S". The
          // collection moniker below is built from the source enum's string.
          m_InspMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(itinerary.AssetType.AssetType,"S");

          string moniker = BaseClassUtil.GetAssetInspectionTableMoniker(itinerary.AssetType.AssetType, itinerary.InspectionSource.ToString());

          // The collection is registered as "Inspections". LoadInspectionsGrid registers it again
          // for the asset type of the group it shows.
          CompList.Add(NewComponent(moniker + @"Collection"), "Inspections");

          // The window is opened only after the collection is registered, so the first InitialLoad
          // can already find "Inspections" in CompList.
          r = OpenWindow(PageUrl, 900, 636);

        }
      }
      return r;
    }
    /// <summary>
    /// Branches on the page being loaded. The AddNewInspections.aspx modal gets a blank template
    /// inspection and an empty asset collection. The main viewer gets its inspection type name, the
    /// distribution commands that fit the asset type, and the bulk update access check.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result r = Result.Success;

      if (base.Page.ViewPage == "AddNewInspections.aspx" )
      {
        // On the add-new page nothing is registered when the group component is missing.
        IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

        if (itinerary != null)
        {
          // The blank inspection registered as "Inspection" is the form the user fills in.
          // OnSaveAssetInsps later copies its field values into each new inspection.
          IComponent inspBase = NewComponent(m_InspMoniker);

          if (inspBase != null)
          {
            CompList.Add(inspBase, "Inspection");
          }

          // "SelectedAssets" collects the assets picked through SelectAssetsPopup and
          // AddSelectedAssets; OnSaveAssetInsps creates one inspection per item in it.
          IAssetGroupItemCollection selectedAssets = (IAssetGroupItemCollection) NewComponent("Welririx.AssetManagement.AssetGroupItemCollection");

          if (selectedAssets != null)
          {
            CompList.Add(selectedAssets, "SelectedAssets");
          }
          // Binds the add-new page's lookup controls to the inspection table moniker, so they look
          // up values for this asset type's inspections.
          SetMonikers();
        }
      }
      else
      {
        string inspectionTypeString = "";
        // The result of the type-name lookup replaces r. The commands added below then accumulate
        // onto it until base.InitialLoad's result replaces r at the end.
        r = GetInspectionTypeName(out inspectionTypeString);
        EditBox ebInspType = (EditBox) FindControl("ebInspType");

        if (ebInspType != null)
        {
          ebInspType.Text = inspectionTypeString;
        }

        // This branch reads itinerary.AssetType without a null check, so the group must already be
        // registered and loaded by InitView(key).
        IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);

        // The "distribute by length" item of the action button is hidden when the asset type has
        // no length branch in GetAssetDistributeInfo. A Park group, for example, is in the area
        // list but not the length list, so only distribute by area stays visible.
        if (!AssetTypeHasLength.Contains(itinerary.AssetType.AssetType))
        {
          r += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btnAction", true, "mcDistCostByLength", false));
        }
        // The "distribute by area" item is hidden in the same way for asset types missing from
        // AssetTypeHasArea; a Sewer Main Gravity group, for example, keeps only the length option.
        if (!AssetTypeHasArea.Contains(itinerary.AssetType.AssetType))
        {
          r += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btnAction", true, "mcDistCostByArea", false));
        }

        // The access path joins the asset type's inspection access path, the inspection type's
        // display name and "/Update". It is split on '/' so HasAccess receives the path as
        // separate segments.
        string accessCheckPath = itinerary.AssetType.GetInspectionAccessPath() + inspectionTypeString + @"/Update";

        if (!base.CurrentUser.HasAccess(accessCheckPath.Split('/')))
        {
          // The bulk update button is disabled rather than hidden when the user lacks update
          // access for this inspection type.
          r += Page.AddCommand(new CmdSetInternalButtonDisabled("mcBulkUpdate", true));
        }


        r = base.InitialLoad();
      }

      return r;
    }
    /// <summary>
    /// Before the base loads the control with this id, every column of the gInspection grid is
    /// pointed at the current inspection moniker. The key column's zoom is set to the inspection
    /// applet of this asset type. This runs only when the group component is registered; the base
    /// load runs either way.
    /// </summary>
    protected override Result InitialLoad(string id)
    {
      Result r = Result.Success;
      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);
      if (itinerary != null)
      {
        // The applet moniker uses the same literal "S" as m_InspMoniker, so the zoom opens the
        // same kind of inspection that the grid rows show.
        string inspAppletMoniker = BaseClassUtil.GetAssetInspectionAppletMoniker(itinerary.AssetType.AssetType, "S");

        Grid gInspection = (Grid) FindControl("gInspection");
        if (gInspection != null)
        {
          // Every column gets the moniker, so any bound column reads its field from this asset
          // type's inspection table.
          foreach (GridColumn column in gInspection.Columns)
          {
            column.Moniker = m_InspMoniker;
              
            if (column.ID == "gridInspKey")
            {
              column.Zoom = inspAppletMoniker;
            }
          }
        }
      }
      r = base.InitialLoad(id);
      
      return r;
    }
    /// <summary>
    /// Sets the moniker of each lookup edit box on the add-new page, and of the budget-number user
    /// control, to the current inspection moniker. A control that is not found on the page is
    /// skipped, so the method works on pages that carry only some of them.
    /// </summary>
    private void SetMonikers()
    {
      EditBox ebAssigned = FindControl<EditBox>("ebAssigned");
      if (ebAssigned != null)
      {
        ebAssigned.Moniker = m_InspMoniker;
      }      
      EditBox ebResp = FindControl<EditBox>("ebResp");
      if (ebResp != null)
      {
        ebResp.Moniker = m_InspMoniker;
      }      
      EditBox ebInitBy = FindControl<EditBox>("ebInitBy");
      if (ebInitBy != null)
      {
        ebInitBy.Moniker = m_InspMoniker;
      }      
      EditBox ebProject = FindControl<EditBox>("ebProject");
      if (ebProject != null)
      {
        ebProject.Moniker = m_InspMoniker;
      }      
      EditBox ebSource = FindControl<EditBox>("ebSource");
      if (ebSource != null)
      {
        ebSource.Moniker = m_InspMoniker;
      }      
      EditBox ebPlanKey = FindControl<EditBox>("ebPlanKey");
      if (ebPlanKey != null)
      {
        ebPlanKey.Moniker = m_InspMoniker;
      }
      UserControlContainer ucc = FindControl<UserControlContainer>("uccSourceBudgetNum");
      if (ucc != null)
      {
        ucc.Moniker = m_InspMoniker;
      }
      EditBox ebPriority = FindControl<EditBox>("ebPriority");
      if (ebPriority != null)
      {
        ebPriority.Moniker = m_InspMoniker;
      }      
      EditBox ebProblem = FindControl<EditBox>("ebProblem");
      if (ebProblem != null)
      {
        ebProblem.Moniker = m_InspMoniker;
      }      
    }

    #region "Info Applet Next / Previous"
    /// <summary>
    /// After the base moves to the next group, reloads that group's inspection grid, type name,
    /// inspection moniker and resource-usage grid. Each later step runs only while the result so
    /// far is successful.
    /// </summary>
    public override Result InfoNextButtonClicked(object val, bool windowClosed)
    {
      Result r = Result.Success;

      r = base.InfoNextButtonClicked(val, windowClosed);

      if (r.IsSuccess)
      {
        // The grid is reloaded before the moniker below is recomputed. That is fine because
        // LoadInspectionsGrid builds its own moniker from the group and does not read
        // m_InspMoniker.
        r += LoadInspectionsGrid();
        
        if (r.IsSuccess)
        {
          string inspectionTypeString = "";
          // The type-name result replaces r, so from here the returned result covers the type
          // lookup and the resource-usage refresh only.
          r = GetInspectionTypeName(out inspectionTypeString);
          SetControlValue("ebInspType", inspectionTypeString);
          IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

          if (itinerary != null)
          {
            // The moniker is recomputed because the next group may have a different asset type;
            // later adds, detaches and bulk updates create components from it.
            m_InspMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(itinerary.AssetType.AssetType,"S");
          }
          r += RefreshResourceUsageGrid();

        }
      }
      return r;
    }
    /// <summary>
    /// Mirrors InfoNextButtonClicked for the previous group: reloads the grid, type name, moniker
    /// and resource usage, in the same order and with the same result handling.
    /// </summary>
    public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
    {
      Result r = Result.Success;

      r = base.InfoPreviousButtonClicked(val, windowClosed);

      if (r.IsSuccess)
      {
        r += LoadInspectionsGrid();
        
        if (r.IsSuccess)
        {
          string inspectionTypeString = "";
          r = GetInspectionTypeName(out inspectionTypeString);
          SetControlValue("ebInspType", inspectionTypeString);
          IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

          if (itinerary != null)
          {
            m_InspMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(itinerary.AssetType.AssetType, "S");
          }
          r += RefreshResourceUsageGrid();
        }
      }
      return r;
    }
    #endregion

    #region "on Close"
    /// <summary>
    /// Handler for the close action; it hands off to the base DefaultCloseRule.
    /// </summary>
    public Result CloseRule()
    {
      return DefaultCloseRule();
    }
    #endregion

    #region "on Update"
    /// <summary>
    /// Handler for the update action; the result is taken from DefaultUpdateRule.
    /// </summary>
    public Result UpdateRule()
    {
      Result r = Result.Success;

      r = DefaultUpdateRule();
      return r;
    }

    #endregion

    #region "Add Inspections"
    /// <summary>
    /// Opens the inspection lookup with the group's asset type, the "Service" source and the
    /// group's inspection type as arguments. AfterLookupInsp is the callback that receives the
    /// chosen inspections. Nothing opens when the group component is missing.
    /// </summary>
    public Result RuleAddExistInsp()
    {
      Result r = Result.Success;
      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

      if (itinerary != null)
      {
        r = CallChildApplet("Welririx.AssetManagement.GroupInspInspectionLookupApplet", new EventDelegate(AfterLookupInsp), itinerary.AssetType.AssetType, "Service", itinerary.InspectionType);
      }
      return r;
    }
    /// <summary>
    /// Receives the chosen inspection numbers from the lookup and attaches each one to this group
    /// by writing the group key and updating it. When nothing comes back (an empty parameter
    /// array), the method returns Success and changes nothing.
    /// </summary>
    public Result AfterLookupInsp(params object[] parms)
    {
      Result r = Result.Success;

      if (parms.Length > 0)
      {
        IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);
        if (itinerary != null)
        {

          // A blank moniker skips all attachment work. The grid reload below still runs, because r
          // is still Success.
          if (m_InspMoniker.Trim().Length > 0)
          {
            // One component is reused for every number and is cleared before each one, so fields
            // loaded for one inspection do not stay set for the next.
            IComponent inspBase = NewComponent(m_InspMoniker);

            if (inspBase != null)
            {
              // The first parameter is a colon-separated list of inspection numbers. For example,
              // "101:102" attaches inspections 101 and 102 in that order.
              string[] insps = ((string) parms[0]).Split(':');
              foreach (string insp in insps)
              {
                inspBase.Clear();
                inspBase.SetProperty("InspectionNumber", Welririx.Core.Converter.CastToInt(insp));
                // An inspection that fails to load adds its failure to r and is skipped; the loop
                // goes on with the remaining numbers.
                Result r2 = inspBase.LoadByKey();
                if (r2.IsSuccess)
                {
                  // The transaction is opened before the group key is written. Update then runs
                  // inside it, and the commit or rollback below closes it.
                  inspBase.BeginTransaction("UpdateInsp");
                  inspBase.SetProperty("GroupInspection.GroupInspectionKey", itinerary.GroupInspectionKey);
                  r2 = inspBase.Update();
                  r += r2;

                  // Each inspection is committed or rolled back on its own update's result.
                  if (r2.IsSuccess)
                  {
                    r += inspBase.CommitTransaction("UpdateInsp");
                  }
                  else
                  {
                    r += inspBase.RollBackTransaction("UpdateInsp");
                  }
                }
                else
                {
                  r += r2;
                }
              }
            }
          }


          // The grid is reloaded only when every load, update and commit succeeded. After any
          // failure the grid keeps showing the old list.
          if (r.IsSuccess)
          {
            r += LoadInspectionsGrid();
          }
        }
      }

      return r;
    }
    #endregion

    #region "Detach Inspection"
    /// <summary>
    /// For each selected grid row, loads the inspection by its key, sets its group and schedule
    /// keys to 1 and saves the change in its own transaction. A failing row shows a CouldNotDetach
    /// message with its inspection number. When no row is selected, a SelectToDetach message is
    /// shown instead.
    /// </summary>
    public Result RuleDetachInsp()
    {
      Result r = Result.Success;

      // The grid state is found by a control name that contains "gInspection", so it matches
      // whatever prefix the page adds to the id.
      GridState state = (GridState) GetControlValueContaining("gInspection");
      if (state.SelectedRows.Count > 0)
      {
        IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

        foreach (GridState.GridRow row in state.SelectedRows)
        {
          // The inspection key is read from the "gridInspKey" cell, the same column that
          // InitialLoad(id) gives the inspection zoom.
          int inspKey = Converter.CastToInt(row.Cells["gridInspKey"].Value);
          IComponent inspBase = NewComponent(m_InspMoniker);
          inspBase.SetProperty("InspectionNumber", inspKey);
          // r is reset by each row's load, so a failure on an earlier row does not carry into the
          // rows after it. The result returned reflects the last row and the grid reload.
          r = inspBase.LoadByKey();

          if (r.IsSuccess)
          {
            // The group and schedule keys are both set to 1 before the transaction begins. Only
            // the update inside the transaction writes them.
            inspBase.SetProperty("GroupInspection.GroupInspectionKey", 1);
            inspBase.SetProperty("GroupInspectionSchedule.GroupInspectionScheduleKey", 1);
            r += inspBase.BeginTransaction("UpdateInsp");
            
            if (r.IsSuccess)
            {
              r += inspBase.Update();
            }

            // The commit happens only when the load, the begin and the update all succeeded;
            // otherwise the transaction is rolled back.
            if (r.IsSuccess)
            {
              r += inspBase.CommitTransaction("UpdateInsp");
            }
            else
            {
              r += inspBase.RollBackTransaction("UpdateInsp");
            }
            // The message is shown per failing row, after its rollback, using the number read back
            // from the component.
            if (!r.IsSuccess)
            {
              r += OpenMessageBox(LoadLocalString("CouldNotDetach", inspBase.GetProperty("InspectionNumber").ToString()));
            }

          }
        }
        // The grid is reloaded once after all rows are handled. The reload also clears the
        // selection, so detached rows are not picked again.
        r += LoadInspectionsGrid();
      }

      else
      {
        // The message text starts as the library's default string and is filled by LoadLocalString
        // through the ref argument.
        string msg = NullDefault.StringDefault;
        r += ServerApplication.Strings.LoadLocalString(ref msg, this, "SelectToDetach");
        r += OpenMessageBox(msg);
      }
      return r;
    }
    #endregion

    #region "Add New Inspections"
    /// <summary>
    /// Opens AddNewInspections.aspx as a modal window at 750 by 536 with a localized title. Loading
    /// that page takes the add-new branch of InitialLoad.
    /// </summary>
    public Result RuleAddNewInsp()
    {
      Result r = Result.Success;

      r = OpenModalWindow(PagePath + @"/AddNewInspections.aspx", 750, 536, LoadLocalString("AddNewInsp"));

      return r;
    }
    #endregion

    #region "Click Inspections Menu"
    /// <summary>
    /// Fills the tab named by keys[0] with the inspections user control, then loads its grid. keys
    /// must hold at least one element.
    /// </summary>
    public Result Swap_Inspections(params object[] keys)
    {
      Result r = Result.Success;
      r = FillTab(VContext.SourceID, (string) keys[0], PagePath + @"/GroupInspViewer_Inspections.ascx");
      if (r.IsSuccess)
      {
        r = LoadInspectionsGrid();
      }
      return r;
    }
    #endregion

    #region "Click Comments Menu"
    /// <summary>
    /// Fills the tab named by keys[0] with the comments user control. No data is loaded here.
    /// </summary>
    public Result Swap_Comments(params object[] keys)
    {
      Result r = Result.Success;
      r = FillTab(VContext.SourceID, (string) keys[0], PagePath + @"/GroupInspViewer_Comments.ascx");
      return r;
    }
    #endregion

    #region "Load Inspection grid"
    /// <summary>
    /// This registers a new "Inspections" collection for the current group's asset type and fills
    /// it with the group's members. It resets the grid selection so stale row picks are not reused.
    /// </summary>
    public Result LoadInspectionsGrid()
    {
      // The moniker comes from the group's asset type and inspection source. When it is null or
      // empty, the method returns Success without registering or loading anything.
      Result r = Result.Success;

      // The group is read without a null check, so callers must run this only after the group is
      // registered and loaded.
      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

      string inspBaseMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(itinerary.AssetType.AssetType, itinerary.InspectionSource.ToString());

      if (inspBaseMoniker != null && inspBaseMoniker.Length > 0)
      {
        // A new collection is registered under "Inspections" on every call, so the AfterPage
        // handler below is attached to this new collection only.
        CompList.Add(NewComponent(inspBaseMoniker + @"Collection"), "Inspections");
        IComponentCollection inspections = (IComponentCollection) CompList.GetByID("Inspections");

        // The collection is filtered by the group key, so Load returns only this group's member
        // inspections.
        inspections.SetProperty("GroupInspection", itinerary.GroupInspectionKey);
        // The handler is attached before Load, so pages fetched later run through
        // FormatInspections as well.
        inspections.AfterPage += new EventHandler<Welririx.Core.Data.Paging.PagerEventArgs>(Inspections_AfterPage);
        r = inspections.Load();

        if (r.IsSuccess)
        {
          // When all records came back in this load, the rows are formatted here. Otherwise
          // formatting is left to Inspections_AfterPage as pages arrive.
          if (inspections.HasMoreRecords == false)
          {
            FormatInspections(inspections);
          }
          inspections.EnableAutoPage();


          GridState state = (GridState) GetControlValueContaining("gInspection");
          if (state != null)
          {
            state.ClearSelections();
          }

        }

      }
      return r;
    }

    /// <summary>
    /// Formats each page as it is fetched, so rows beyond the first load also get a formatted
    /// Asset.ID. The pager is cast to a component collection.
    /// </summary>
    void Inspections_AfterPage(object sender, Welririx.Core.Data.Paging.PagerEventArgs e)
    {
      FormatInspections(e.Pager as IComponentCollection);

    }
    /// <summary>
    /// Writes a display asset ID into "Asset.ID" for each loaded inspection. Building rows are
    /// formatted with their floor and room IDs, RainRoadway rows with their from and to feet, and
    /// every other asset with no extra arguments.
    /// </summary>
    private void FormatInspections(IComponentCollection inspections)
    {
      for (int i = 0; i < inspections.Count; i++)
      {
        IAsset asset = (IAsset) inspections[i].GetProperty("Asset");

        string id = "";

        if (asset.AssetType.AssetType == (int) AssetType.Building)
        {
          // Building IDs take the inspection's floor and room IDs as strings, read from the
          // inspection and not from the asset.
          id = asset.GetFormattedAssetID(inspections[i].GetProperty("BuildingFloor.FloorID").ToString(), inspections[i].GetProperty("BuildingRoom.RoomID").ToString());
        }
        else if (asset.AssetType.AssetType == (int) AssetType.RainRoadway)
        {
          // RainRoadway IDs take the inspected stretch, so two inspections of one roadway over
          // different feet ranges show different IDs.
          id = asset.GetFormattedAssetID(Converter.CastToDouble(inspections[i].GetProperty("LinearFromFeet")), Converter.CastToDouble(inspections[i].GetProperty("LinearToFeet")));
        }
        else
        {
          id = asset.GetFormattedAssetID();
        }

        inspections[i].SetProperty("Asset.ID", id);
      }
    }
    #endregion
    /// <summary>
    /// Looks up the display name of the group's inspection type in the type table for its asset
    /// type. The result is handed back through the out parameter. With no group registered, the
    /// name is empty and the result is Success.
    /// </summary>
    private Result GetInspectionTypeName(out string typeName)
    {
      Result r = Result.Success;
      string name = "";

      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

      if (itinerary != null)
      {
        // The type table moniker uses the same literal "S" as m_InspMoniker, so the type is read
        // from the service inspection type table.
        string inspTypeMoniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(itinerary.AssetType.AssetType,"S");
        IComponent inspType = NewComponent(inspTypeMoniker);
        inspType.SetProperty("InspectionTypeKey", itinerary.InspectionType);
        r = inspType.LoadByKey();


        // The name is read after LoadByKey whether or not the load succeeded. The failure is still
        // returned in r for the caller.
        name = inspType.GetProperty("InspectionType").ToString();
      }

      typeName = name;
      return r;
    }

    /// <summary>
    /// The CompList ID under which the group inspection component is registered and looked up.
    /// </summary>
    private string m_GroupInsp = @"GroupInspection";

    #region "Save Inspections"
    /// <summary>
    /// Saves the add-new form by creating one inspection per selected asset. Each one copies the
    /// template inspection's field values, the group's inspection type and group key, and the
    /// asset's key. This runs only when the page controls validate and the child applets return a
    /// successful result with Information severity.
    /// </summary>
    public Result OnSaveAssetInsps()
    {
      Result r = Result.Success;

      if (ValidatePageControls())
      {
        r = ValidateChildApplets();
        // Both conditions must hold: a successful result with any other severity does not save.
        if (r.IsSuccess && r.Severity == ResultSeverity.Information)
        {
          IComponent inspBase = CompList.GetByID("Inspection");
          IAssetGroupItemCollection assetColl = (IAssetGroupItemCollection) CompList.GetByID("SelectedAssets");
          IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

          // When the template, the asset collection or the group is missing, nothing is added and
          // the modal stays open.
          if (inspBase != null && assetColl != null && itinerary != null)
          {
            try
            {
              // The template's field values are read once before the loop and written unchanged
              // into every new inspection.
              int inspTypeKey = itinerary.InspectionType;

              DateTime scheduledDateTime = inspBase.GetProperty<DateTime>("ScheduledDateTime");
              string Responsibility = inspBase.GetProperty<string>("Responsibility.Code");

              DateTime startDateTime = inspBase.GetProperty<DateTime>("StartDateTime");
              DateTime expireDate = inspBase.GetProperty<DateTime>("ExpireDate");
              string assignedTo = inspBase.GetProperty<string>("AssignedTo.EmployeeID");
              DateTime initiatedDateTime = inspBase.GetProperty<DateTime>("InitiatedDateTime");
              string initiatedBy = inspBase.GetProperty<string>("InitiatedBy.EmployeeID");
              string project = inspBase.GetProperty<string>("Project.Code");
              string source = inspBase.GetProperty<string>("InspectionSource.Code");
              string reference = inspBase.GetProperty<string>("ReferenceNumber");
              string planKey = inspBase.GetProperty<string>("PlanKey.Code");
              int budgetNumber = inspBase.GetProperty<int>("BudgetNumber.BudgetNumberKey");
              string priority = inspBase.GetProperty<string>("Priority.Code");
              string problem = inspBase.GetProperty<string>("Problem.Code");

              // Each asset gets a new component. Every Add result is accumulated into r, and a
              // failed Add does not stop the remaining assets.
              foreach (IAssetGroupItem assetGroup in assetColl)
              {
                IComponent newAssetInsp = NewComponent(m_InspMoniker);

                newAssetInsp.SetProperty("InspectionType.InspectionTypeKey", inspTypeKey);
                newAssetInsp.SetProperty("ScheduledDateTime", scheduledDateTime);
                newAssetInsp.SetProperty("Responsibility.Code", Responsibility);
                newAssetInsp.SetProperty("StartDateTime", startDateTime);
                newAssetInsp.SetProperty("ExpireDate", expireDate);
                newAssetInsp.SetProperty("AssignedTo.EmployeeID", assignedTo);
                newAssetInsp.SetProperty("InitiatedDateTime", initiatedDateTime);
                newAssetInsp.SetProperty("InitiatedBy.EmployeeID", initiatedBy);
                newAssetInsp.SetProperty("Project.Code", project);
                newAssetInsp.SetProperty("InspectionSource.Code", source);
                newAssetInsp.SetProperty("ReferenceNumber", reference);
                newAssetInsp.SetProperty("PlanKey.Code", planKey);
                newAssetInsp.SetProperty("BudgetNumber.BudgetNumberKey", budgetNumber);
                newAssetInsp.SetProperty("Priority.Code", priority);
                newAssetInsp.SetProperty("Problem.Code", problem);
                newAssetInsp.SetProperty("Asset.AssetKey", assetGroup.Asset.AssetKey);
                // Only RainRoadway inspections carry a linear range. The feet come from the group
                // item, which AddSelectedAssets filled from the lookup row.
                if (itinerary.AssetType.AssetType == (int) AssetType.RainRoadway)
                {
                  newAssetInsp.SetProperty("LinearFromFeet", assetGroup.FeetFromEntity);
                  // The meter values are the feet multiplied by 0.3048, the number of meters in a
                  // foot. For example, 100 feet is stored as 30.48 meters.
                  newAssetInsp.SetProperty("LinearFromMeters", assetGroup.FeetFromEntity * 0.3048);
                  newAssetInsp.SetProperty("LinearToFeet", assetGroup.FeetToEntity);
                  newAssetInsp.SetProperty("LinearToMeters", assetGroup.FeetToEntity * 0.3048);
                }
                // The group key is set last, so every new inspection is created already attached
                // to this group.
                newAssetInsp.SetProperty("GroupInspection.GroupInspectionKey", itinerary.GroupInspectionKey);

                r += newAssetInsp.Add();
              }
            }
            catch (Exception ex)
            {
              // An exception adds an error result and ends the loop. Inspections already added
              // before it stay added.
              r += new Result(6866997, ResultSeverity.Error, "Error adding new inspections to this group inspection.", ex);
            }

            // The modal is closed whether or not the adds succeeded, passing the name
            // LoadInspectionsGrid just as CloseInspAssets does.
            r += CloseModalView("LoadInspectionsGrid");
          }
        }
      }

      return r;
    }
    #endregion
    #region "Select Assets for Inspection"
    /// <summary>
    /// Opens the asset lookup with the group's asset type passed as a string. AddSelectedAssets is
    /// the callback that receives the chosen rows. Nothing opens without a group.
    /// </summary>
    public Result SelectAssetsPopup()
    {
      Result r = Result.Success;
      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

      if (itinerary != null)
      {
        r = base.CallChildApplet("Welririx.AssetManagement.AssetLookupApplet", new Welririx.UI.Web.Events.EventDelegate(AddSelectedAssets), true, false, itinerary.AssetType.AssetType.ToString());
      }
      return r;
    }
    /// <summary>
    /// Adds the rows chosen in the asset lookup to the "SelectedAssets" collection as group items,
    /// then refreshes the gAssets grid. Each item gets a fresh key and an order at the end of the
    /// list. The method returns NoDataFound when no grid state arrives or no row is selected.
    /// </summary>
    public Result AddSelectedAssets(params object[] objs)
    {
      Result r = Result.NoDataFound;
      if (objs != null && objs.Length > 0 && objs[0] is GridState)
      {
        GridState selects = (GridState) objs[0];
        IAssetGroupItemCollection groupAssets = (IAssetGroupItemCollection) CompList.GetByID("SelectedAssets");
        if (groupAssets != null)
        {
          // lastKey starts at 1000 and is raised to the highest existing GroupItemKey. For
          // example, existing keys 1001 and 1002 give 1003 next, and an empty collection gives
          // 1001.
          int order = 0;
          int lastKey = 1000;
          foreach (IAssetGroupItem asg in groupAssets)
          {
            if (asg.GroupItemKey > lastKey)
            {
              lastKey = asg.GroupItemKey;
            }
          }
          foreach (GridState.GridRow row in selects.SelectedRows)
          {
            // order is taken from the current count and pre-incremented when assigned. With two
            // items already in the list, the new one gets order 3.
            order = groupAssets.Count;
            // r is reset for each row. If no cell binds an asset key, r stays Success and the item
            // is added without a loaded asset.
            r = Result.Success;
            IAssetGroupItem assetGroup = (IAssetGroupItem) NewComponent("Welririx.AssetManagement.AssetGroupItem");
            if (assetGroup != null)
            {
              assetGroup.AutoLoad = false;
              foreach (GridState.GridCell gc in row.Cells)
              {
                // The asset key comes from the first cell whose column bind ends with ".AssetKey".
                // The asset is then loaded by that key and the cell scan stops.
                if (gc.Column.Bind != null && gc.Column.Bind.Length > 0 && gc.Column.Bind.EndsWith(".AssetKey"))
                {
                  assetGroup.Asset.AssetKey = Converter.CastToInt(gc.Value);
                  r = assetGroup.Asset.LoadByKey();
                  break;
                }
              }
              // The row is added only when the asset load succeeded and found a row; a key with no
              // asset is skipped.
              if (r.IsSuccess && !r.IsNoDataFound)
              {
                int at = assetGroup.Asset.AssetType.AssetType;

                // For the listed numeric asset type codes and RainRoadway, a second pass over the
                // row's cells copies extra fields from the lookup into the item.
                if ((at == 81) || (at == 21) || (at == 31) || (at == 28) || (at == 68) || (at == 89) || (at == 41) || (at==96) || (at == (int) AssetType.RainRoadway))
                {
                  
                  foreach (GridState.GridCell gc in row.Cells)
                  {
                    string bindVal = Converter.CastToString(gc.Column.Bind);

                    // For these five codes, the unit IDs and parallel line number are copied from
                    // cells whose bind contains the matching path. IndexOf must be greater than 0,
                    // so the path cannot be at the very start of the bind.
                    if (at == 81 || at == 21 || at == 31 || at == 28 || at == 41)
                    {
                      if (bindVal.IndexOf(@".UnitIDAsset.ID") > 0)
                        assetGroup.Asset.UnitIDAsset.ID = Converter.CastToString(gc.Value);
                      else if (bindVal.IndexOf(@".UnitID2Asset.ID") > 0)
                        assetGroup.Asset.UnitID2Asset.ID = Converter.CastToString(gc.Value);
                      else if (bindVal.IndexOf(@".ParallelLineNumber") > 0)
                        assetGroup.Asset.ParallelLineNumber = Converter.CastToString(gc.Value);
                    }
                    // This if and the RainRoadway branch after it form one else chain. The
                    // RainRoadway check runs only when the type is neither of these two codes.
                    if (at == 68 || at == 89)
                    {
                      if (bindVal.IndexOf(@".ID2") > 0)
                        assetGroup.Asset.ID2 = Converter.CastToString(gc.Value);
                    }

                    else if (at == (int) AssetType.RainRoadway)
                    {
                      // For RainRoadway, the from and to feet and the roadway feature are read from
                      // the lookup columns. OnSaveAssetInsps later uses the feet.
                      if (bindVal.EndsWith("fromFt"))
                        assetGroup.FeetFromEntity = Converter.CastToDouble(gc.Value);
                      else if (bindVal.EndsWith("toFt"))
                        assetGroup.FeetToEntity = Converter.CastToDouble(gc.Value);
                      else if (bindVal.EndsWith(".RoadwayFeature"))
                        assetGroup.RoadwayFeature = Converter.CastToInt(gc.Value);
                    }
                  }
                }

                // to handle multi select
                assetGroup.GroupItemKey = ++lastKey;

                // Keys and orders rise together as rows are added. DeleteSelectedAsset relies on
                // this to renumber orders by comparing keys.
                assetGroup.ComponentOrder = ++order;

                groupAssets.Add(assetGroup);
              }
            }
          }
          // The gAssets grid state is refreshed after all rows are handled, so the new items show
          // up in one refresh.
          GridState state = (GridState) GetControlValue("gAssets");
          if (state != null)
          {
            state.Refresh(true);
          }
        }
      }
      return r;
    }
    #endregion

    #region "Delete Selected Asset"
    /// <summary>
    /// Removes a row from the selected-assets grid and closes the gap in ComponentOrder. Items
    /// whose GroupItemKey is above the deleted key move up by one. For example, keys 1001 to 1003
    /// with orders 1 to 3 become orders 1 and 2 after 1002 is deleted.
    /// </summary>
    public Result DeleteSelectedAsset()
    {
      Result r = Result.Success;

      GridState state = (GridState) GetControlValue("gAssets");

      // BindDeletedGridRows fills the state's deleted keys. Only the first deleted key is used to
      // renumber.
      r = BindDeletedGridRows(state);
      int iDelKey = 0;
      // The grid state and at least one deleted key must exist; this line reads index 0 with no
      // check.
      iDelKey = Converter.CastToInt(state.DeletedKeys[0]);

      IAssetGroupItemCollection groupAssets = (IAssetGroupItemCollection) CompList.GetByID("SelectedAssets");
      if (groupAssets != null)
      {
        foreach (IAssetGroupItem asg in groupAssets)
        {
          // Renumbering compares keys rather than positions, which works because AddSelectedAssets
          // hands out keys in increasing order.
          if (asg.GroupItemKey > iDelKey)
          {
            asg.ComponentOrder--;
          }
        }
        state.Refresh(true);
      }

      return r;
    }


    #endregion
    #region "Close Add New Inspections"
    /// <summary>
    /// Closes the add-new modal without saving, passing the same LoadInspectionsGrid name as
    /// OnSaveAssetInsps.
    /// </summary>
    public Result CloseInspAssets()
    {
      Result r = Result.Success;
      r += CloseModalView("LoadInspectionsGrid");

      return r;
    }
    /// <summary>
    /// Selects every inspection of the group in the gInspection grid. It counts the group's
    /// inspections by loading them into a separate collection, then selects rows 0 up to that count
    /// and refreshes. When the collection cannot be created, the count stays 0.
    /// </summary>
    public Result SelectAllRows()
    {
      Result r = Result.Success;
      int inspTotal = 0;
      IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);
      IComponentCollection inspections = (IComponentCollection) NewComponent(m_InspMoniker + @"Collection");

      if (inspections != null)
      {
        // The group is read without a null check, and the collection is filtered by its key in the
        // same way as in LoadInspectionsGrid.
        inspections.SetProperty("GroupInspection", itinerary.GroupInspectionKey);
        r = inspections.Load();
        // The count is taken by enumerating the loaded items. It includes only what this single
        // Load returned.
        foreach (var insp in inspections)
        {
          inspTotal++;
        }
      }
      GridState state = (GridState) GetControlValueContaining("gInspection");
      // Selection starts at row 0 and spans inspTotal rows. The load result above is replaced by
      // this call's result.
      r = state.SelectRows(0, inspTotal);
      r += state.Refresh(true);

      return r;
    }

    #endregion

    #region "Bulk Update"

    /// <summary>
    /// Loads each selected inspection into a new collection and passes it, together with the
    /// group's asset type, to the bulk update applet. ReturnFromBulkUpdate receives the answer.
    /// With no row selected, the method returns Success and opens nothing.
    /// </summary>
    public Result OnUpdateInspections()
    {
      Result r = Result.Success;

      GridState state = (GridState) GetControlValueContaining("gInspection");
      if (state.SelectedRows.Count > 0)
      {
        IComponentCollection inspections = (IComponentCollection) NewComponent(m_InspMoniker + @"Collection");

        foreach (GridState.GridRow row in state.SelectedRows)
        {
          int inspKey = Converter.CastToInt(row.Cells["gridInspKey"].Value);
          IComponent inspBase = NewComponent(m_InspMoniker);
          inspBase.SetProperty("InspectionNumber", inspKey);
          // Each load result replaces r, and each component is added to the collection whether or
          // not it loaded. The CallChildApplet result below then replaces r again.
          r = inspBase.LoadByKey();
          inspections.Add(inspBase);
        }

        IGroupInspection itinerary = (IGroupInspection) CompList.GetByID(m_GroupInsp);

        r = CallChildApplet("Welririx.AssetManagement.BulkUpdateInspectionApplet", new EventDelegate(ReturnFromBulkUpdate), inspections, itinerary.AssetType.AssetType);
      }

      return r;
    }

    /// <summary>
    /// Expects the bulk update applet to return the count of updated inspections as an int. It
    /// shows that count in a localized message and reloads the grid. Any other first value, or no
    /// values, is ignored.
    /// </summary>
    public Result ReturnFromBulkUpdate(params object[] vals)
    {
      Result r = Result.Success;

      if (vals.Length > 0 && vals[0] is int)
      {
        int count = Converter.CastToInt(vals[0]);
        // The count is passed as a string into the localized NumInspectionsUpdated text, shown as
        // an information box.
        r += OpenMessageBox(LoadLocalString("NumInspectionsUpdated", count.ToString()), CmdShowMessageBox.MessageBoxType.Information);
        r += LoadInspectionsGrid();
      }

      return r;
    }
    #endregion

    #region Resource Usage
    /// <summary>
    /// Fills the tab named by keys[0] with the resource-usage user control and, when that succeeds,
    /// fills its grid.
    /// </summary>
    public Result SwapRule_Usage(params object[] keys)
    {
      Result r = Result.Success;
      r = FillTab(VContext.SourceID, (string) keys[0], PagePath + @"/GroupInspViewer_Usage.ascx");
      if (r.IsSuccess)
      {
        r += RefreshResourceUsageGrid();
      }
      return r;
    }
    /// <summary>
    /// Sets whether the user may add resource usage and reloads the cost summary into the
    /// gResourceUsage grid. Adding is allowed when the user has access to any menu item of the
    /// group-inspection section in the ResourceUsage configuration.
    /// </summary>
    public Result RefreshResourceUsageGrid()
    {

      Result r = Result.Success;
      IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);
      Grid resourceUsage = FindControl<Grid>("gResourceUsage");
      if (resourceUsage != null)
      {
        bool hasResourceAccess = false;
        // Without a ResourceUsage configuration, CanAdd is left as it was. With a configuration
        // but no group-inspection section, CanAdd is set to false.
        ResourceUsageConfig config = (ResourceUsageConfig) ConfigContext.GetConfig("ResourceUsage");
        if (config != null)
        {
          SectionConfigElement sectionConfig = config.Config.GetSectionGroupInspection();
          if (sectionConfig != null)
          {
            foreach (ItemConfigElement el in sectionConfig.Menu.Items)
            {
              // The first item the user has access to ends the search. One accessible cost type is
              // enough to allow adding.
              if (CurrentUser.HasAccess(el.AccessId))
              {
                hasResourceAccess = true;
                break;
              }
            }
          }
          resourceUsage.CanAdd = hasResourceAccess;
        }
      }



      Grid g = (Grid) FindControl("gResourceUsage");
      GridState state = (GridState) GetControlValueContaining("gResourceUsage");
      // The summary is loaded when either the grid control or its client state is found. The
      // control takes priority when both exist.
      if (state != null || g != null)
      {
        // The group is reloaded before summarizing, so costs added, deleted or distributed since
        // the last load appear in the summary.
        r += itinerary.LoadByKey();
        DataTable griddt;
        // The group fills griddt with its summarized costs through the out parameter.
        r += itinerary.SummarizeInspectionCosts(out griddt);

        if (g != null)
        {
          g.AddData(griddt, false);
        }

        else
        {
          if (state != null)
          {
            // When only the client state is present, its old rows are cleared first so the new
            // summary replaces them rather than adding to them.
            state.ClearData();
            state.AddData(griddt, false);
          }
        }
      }
      return r;

    }
    /// <summary>
    /// Opens the cost-add applet for this group's key. ReturnFromResourceUsage refreshes the usage
    /// grid when it returns.
    /// </summary>
    public Result AddResourceUsage()
    {
      Result r = Result.Success;
      IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);
      r = CallChildApplet(@"Welririx.AssetManagement.GroupInspCostsAddApplet", new EventDelegate(ReturnFromResourceUsage), itinerary.GroupInspectionKey);
      return r;
    }
    #region "return from resource usage"
    /// <summary>
    /// Refreshes the resource-usage grid after the cost-add applet returns, whatever parameters it
    /// sends back.
    /// </summary>
    public Result ReturnFromResourceUsage(params object[] p_Parameters)
    {
      Result r = Result.Success;
      r += RefreshResourceUsageGrid();
      return r;
    }
    #endregion
    #region "clear  grid selections"
    /// <summary>
    /// Clears and refreshes the selection of the usage grid, which is found by its decorated name.
    /// This does nothing when the state is not found.
    /// </summary>
    public void ClearResourceUsageGridSelections()
    {
      GridState state = (GridState) GetControlValContaining(GetDecoratedName("gResourceUsage"));
      if (state != null)
      {
        state.ClearSelections();
        state.Refresh(true);
      }
    }
    #endregion
    #region "Get all selected Resource Usage Keys"
    /// <summary>
    /// Collects the summary ordinal of each selected usage row from the cell bound to
    /// "gcSummaryOrdinal". It returns null, not an empty list, when the grid name or state is
    /// missing or nothing is selected. DeleteSelectedUsageRowsIfAccessAllows treats null as nothing
    /// to do.
    /// </summary>
    private List<string> GetSelectedKeys()
    {
      List<string> keys = null;
      string gridName = GetDecoratedName("gResourceUsage");
      if (gridName != null)
      {
        GridState state = GetControlValue(gridName) as GridState;
        if (state != null)
        {
          if (state.SelectedRows.Count > 0)
          {
            keys = new List<string>();
            foreach (GridState.GridRow row in state.SelectedRows)
            {
              foreach (GridState.GridCell cell in row.Cells)
              {
                // Only the first matching cell of each row is taken, and its value is stored as a
                // string such as "L42".
                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("gcSummaryOrdinal") == 0)
                {
                  keys.Add(cell.Value.ToString());
                  break;
                }
              }
            }
          }
        }
      }
      return keys;
    }
    #endregion
    #region "Delete selected usage rows the user may delete"
    /// <summary>
    /// The cost type of a summary ordinal, by its letter: the ResourceUsage menu item of that type.
    /// </summary>
    private static readonly Dictionary<string, string> m_UsageTypeIds = new Dictionary<string, string>
    {
      { "L", "Labor" }, { "V", "Vehicle" }, { "P", "PlantEquipment" }, { "F", "FleetEquipment" },
      { "C", "Professional" }, { "T", "Tool" }, { "X", "ExtraItem" }
    };
    /// <summary>
    /// Each selected ordinal, e.g. "L42", names a cost by type letter and key. Costs of a type whose
    /// access id the user holds are deleted; the names of the other types are collected.
    /// </summary>
    private Result DeleteSelectedUsageRowsIfAccessAllows(ref List<string> selectedKeys, ref List<string> typeNames, out bool foundResult, out bool foundNoAccessResult)
    {
      // Both flags start false and are set only by the loop, so a caller can tell "deleted
      // something" and "skipped something" apart.
      Result r = Result.Success;
      foundResult = false;
      foundNoAccessResult = false;

      // A null key list returns Success with both flags false, so OnDeleteSelectedUsage neither
      // refreshes nor shows a message.
      if (selectedKeys == null)
      {
        return r;
      }
      ResourceUsageConfig config = (ResourceUsageConfig) ConfigContext.GetConfig("ResourceUsage");
      // Without a configuration or section, no key finds a matching item. Every key is then
      // reported as lacking access, under the type id from the table above.
      SectionConfigElement sectionConfig = config == null ? null : config.Config.GetSectionGroupInspection();

      foreach (string key in selectedKeys)
      {
        string typeId = "";
        // A letter missing from the table leaves typeId null, so it matches no configured item and
        // counts as lacking access.
        m_UsageTypeIds.TryGetValue(key.Substring(0, 1), out typeId);
        ItemConfigElement usageType = null;
        if (sectionConfig != null)
        {
          // The loop does not stop at a match, so when two items share an id, the last one found
          // is used.
          foreach (ItemConfigElement el in sectionConfig.Menu.Items)
          {
            if (el.Id == typeId)
            {
              usageType = el;
            }
          }
        }
        // A key is skipped when its type is not configured or the user lacks that type's access
        // id. The type's display name is added once to typeNames. For example, three denied "V"
        // keys add "Vehicle" only once.
        if (usageType == null || !CurrentUser.HasAccess(usageType.AccessId))
        {
          string typeName = usageType == null ? typeId : usageType.Name;
          if (!typeNames.Contains(typeName))
          {
            typeNames.Add(typeName);
          }
          foundNoAccessResult = true;
          continue;
        }

        IComponent cost = null;
        // Each type letter chooses the group-inspection cost component to load. "C" maps to the
        // contractor cost, whose table entry is "Professional".
        switch (key.Substring(0, 1))
        {
          case "L": cost = NewComponent<IGroupInspectionLaborCost>(); break;
          case "V": cost = NewComponent<IGroupInspectionVehicleCost>(); break;
          case "P": cost = NewComponent<IGroupInspectionPlantEquipmentCost>(); break;
          case "F": cost = NewComponent<IGroupInspectionFleetEquipmentCost>(); break;
          case "C": cost = NewComponent<IGroupInspectionContractorCost>(); break;
          case "T": cost = NewComponent<IGroupInspectionToolCost>(); break;
          case "X": cost = NewComponent<IGroupInspectionExtraItemCost>(); break;
        }
        // The text after the letter is the cost key. For example, "L42" loads the labor cost with
        // CostKey 42.
        cost.SetProperty("CostKey", Converter.CastToInt(key.Substring(1)));
        Result loaded = cost.LoadByKey();
        r += loaded;
        // A cost is deleted only when it was found. foundResult turns true on the first deletion
        // and stays true.
        if (loaded.IsSuccess && !loaded.IsNoDataFound)
        {
          r += cost.Delete();
          foundResult = true;
        }
      }
      return r;
    }
    #endregion
    #region "on delete selected usage"
    /// <summary>
    /// Deletes the selected resource-usage rows the user is allowed to delete. It then refreshes
    /// the grid if anything was deleted and lists the denied types in one message. Both steps run
    /// only when the delete pass succeeded.
    /// </summary>
    public Result OnDeleteSelectedUsage()
    {
      Result r = Result.Success;

      bool foundResult = false;
      bool foundNoAccessResult = false;
      List<string> typeNames = new List<string>();
      List<string> selectedKeys = GetSelectedKeys();
      r = DeleteSelectedUsageRowsIfAccessAllows(ref selectedKeys, ref typeNames, out foundResult, out foundNoAccessResult);


      if (r.IsSuccess)
      {
        if (foundResult)
        {
          // The refresh and clear results are not added to r, so the returned result reflects only
          // the delete pass.
          RefreshResourceUsageGrid();
          ClearResourceUsageGridSelections();
        }
        if (foundNoAccessResult)
        {
          string[] typeArray = new string[typeNames.Count];
          // The names are copied into an array and joined with ", ". For example, Vehicle and Tool
          // appear as "Vehicle, Tool" in the localized message.
          typeNames.CopyTo(typeArray);

          OpenMessageBox(LoadLocalString("ResourceUsageTypeInsufficientAccessRights", string.Join(", ", typeArray)));
        }
      }
      return r;
    }
    #endregion
    #region "Distribute Costs by Count"
    /// <summary>
    /// Spreads costs evenly across the selected inspections. It builds a table with one row per
    /// selected inspection, with its inspection and asset keys and a measure of 0. It saves the
    /// ByEntity type, the table and the count in state, then asks for a Yes/No confirmation.
    /// ReturnFromDistSummary does the distribution on Yes.
    /// </summary>
    public Result OnDistributeCostByCount()
    {
      Result r = Result.Success;
      GridState state = (GridState) GetControlValueContaining("gInspection");

      #region "Initialize dataTable to pass to Distribute Costs Applet"

      int selectedTotal = 0;
      // The count, length and area handlers all build this table with the same column names.
      // GetAssetDistributeInfo and the group's distribution methods address columns by these
      // names.
      DataTable inspectionDt = new DataTable("dtGI_Info");
      inspectionDt.Columns.Add(new DataColumn("gcInspKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAssetKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAsset", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcMeasure", typeof(double)));
      inspectionDt.Columns.Add(new DataColumn("gcUOM", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcSummaryCost", typeof(double)));
      inspectionDt.AcceptChanges();

      #endregion

      if (state.SelectedRows.Count > 0)
      {
        // The selected count is saved and later passed to DistributeCosts as the number of
        // inspections that share the cost.
        selectedTotal = state.SelectedRows.Count;
        #region "Populate datatable to pass to cost applet"
        foreach (GridState.GridRow row in state.SelectedRows)
        {
          DataRow dtr = inspectionDt.NewRow();
          dtr["gcInspKey"] = Converter.CastToInt(row.Cells["gridInspKey"].Value);
          dtr["gcAssetKey"] = Converter.CastToInt(row.Cells["gcAssetKey"].Value);
          // Measures stay 0 because an even split by count needs no length or area. No asset
          // lookup is done for this table.
          dtr["gcMeasure"] = 0;
          inspectionDt.Rows.Add(dtr);
        }
        #endregion

        if (r.IsSuccess)
        {
          IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);

          SaveStateValue(m_SVDISTTYPE, DistributionType.ByEntity);
          SaveStateValue(m_SVDISTDT, inspectionDt);
          SaveStateValue(m_SVLENGTH, selectedTotal);

          // The confirmation's answer goes to ReturnFromDistSummary, which treats "Yes" like the
          // summary applet's "COMMIT". Yes is the default button.
          OpenMessageBox(LoadLocalString("ConfirmByCount"), CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(ReturnFromDistSummary), CmdShowMessageBox.MessageBoxButton.Yes);
        }
      }
      else
      {
        // With no inspection selected, a localized RecordNotSelected message from the search
        // applet's strings is shown and nothing is saved.
        OpenMessageBox(LoadLocalString("RecordNotSelected", typeof(SearchApplet)));
      }

      return r;
    }
    #endregion
    #region "Distribute Costs by Length"
    /// <summary>
    /// Spreads costs by length across the selected inspections. GetAssetDistributeInfo gives each
    /// row its asset ID, length and unit of measure. The table, the ByLength type and the count go
    /// to state. The group fills the table's distribution, and the summary applet shows it with two
    /// 0/1 flags: one for whether all rows share a unit, one for whether any length is positive.
    /// </summary>
    public Result OnDistributeCostByLength()
    {

      Result r = Result.Success;

      GridState state = (GridState) GetControlValueContaining("gInspection");

      #region "Initialize dataTable to pass to Distribute Costs Applet"

      DataTable inspectionDt = new DataTable("dtGI_Info");
      inspectionDt.Columns.Add(new DataColumn("gcInspKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAssetKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAsset", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcMeasure", typeof(double)));
      inspectionDt.Columns.Add(new DataColumn("gcUOM", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcSummaryCost", typeof(float)));
      inspectionDt.AcceptChanges();
      DataRow dtr;
      bool hasNonZeroMeasures = false;

      bool allAssetsHavingSameUOM = true;
      // "UOM" marks that no row has been read yet. The first row's unit replaces it and later rows
      // are compared with it. For example, Feet, Feet, Meters sets allAssetsHavingSameUOM to
      // false.
      string inspUOM = "UOM";
      int selected = 0;
      #endregion

      if (state.SelectedRows.Count > 0)
      {
        selected = state.SelectedRows.Count;
        int assetKey = 1;
        foreach (GridState.GridRow row in state.SelectedRows)
        {
          assetKey = Converter.CastToInt(row.Cells["gcAssetKey"].Value);
          dtr = inspectionDt.NewRow();
          // Cost and measure start at 0, so rows whose asset type does not fill a length keep 0
          // rather than an empty value.
          dtr["gcSummaryCost"] = 0;
          dtr["gcMeasure"] = 0;
          int inspkey = Converter.CastToInt(row.Cells["gridInspKey"].Value);
          dtr["gcInspKey"] = inspkey;
          // The row is passed by ref and filled in place with the asset ID, asset key, unit and
          // measure for the length distribution.
          GetAssetDistributeInfo(ref dtr, assetKey, inspkey, WorkManagement.DistributionType.ByLength);

          //while we are processing the info, 
          //check whether all assets have the same UOM. If not, 
          //unit cost calc would be avoided altogether.

          if (inspUOM.Equals("UOM"))
          {
            // A unit left empty reads as an empty string through ToString, so a first row with no
            // unit makes the empty string the reference unit.
            inspUOM = dtr["gcUOM"].ToString();
          }
          if (!inspUOM.Equals(dtr["gcUOM"].ToString()))
          {
            allAssetsHavingSameUOM = false;
          }

          // Only a strictly positive length counts. Rows at 0, including those clamped from
          // negative lengths, leave the flag unchanged.
          if (Converter.CastToDouble(dtr["gcMeasure"]) > 0)
          {
            hasNonZeroMeasures = true;
          }

          inspectionDt.Rows.Add(dtr);
        }
        if (r.IsSuccess)
        {
          IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);

          SaveStateValue(m_SVDISTTYPE, DistributionType.ByLength);
          SaveStateValue(m_SVDISTDT, inspectionDt);
          SaveStateValue(m_SVLENGTH, selected);

          int sameUOM = 0;
          if (allAssetsHavingSameUOM)
          {
            sameUOM = 1;
          }
          int nonZeroMeasures = 0;
          if (hasNonZeroMeasures)
          {
            nonZeroMeasures = 1;
          }

          // The table goes by ref to the group, which fills its distribution columns before the
          // summary applet shows it.
          r += itinerary.DisplayCostDistribution(ref inspectionDt, DistributionType.ByLength, selected);

          // The flags are passed as ints, 1 for true and 0 for false. The summary applet's answer
          // comes back to ReturnFromDistSummary.
          r += CallChildApplet("Welririx.AssetManagement.GroupInspDistSummaryApplet", new EventDelegate(ReturnFromDistSummary), inspectionDt, sameUOM, nonZeroMeasures);
        }
      }
      else
      {
        OpenMessageBox(LoadLocalString("RecordNotSelected", typeof(SearchApplet)));
      }


      return r;
    }
    #endregion
    #region "Distribute Costs by Area"
    /// <summary>
    /// Spreads costs by area, with the same flow as the length handler. The extra gcCalcProbFlag
    /// column is set to "Y" for assets whose width and length units differ, since no area can be
    /// computed for them. Here DisplayCostDistribution runs before the two flags are worked out.
    /// </summary>
    public Result OnDistributeCostByArea()
    {

      Result r = Result.Success;

      GridState state = (GridState) GetControlValueContaining("gInspection");

      // The ByArea type is saved before the selection check, so it stays in state even when no row
      // is selected. It is saved again below together with the table and count.
      SaveStateValue(m_SVDISTTYPE, DistributionType.ByArea);

      #region "Initialize dataTable to pass to Distribute Costs Applet"

      DataTable inspectionDt = new DataTable("dtGI_Info");
      inspectionDt.Columns.Add(new DataColumn("gcInspKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAssetKey", typeof(int)));
      inspectionDt.Columns.Add(new DataColumn("gcAsset", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcMeasure", typeof(double)));
      inspectionDt.Columns.Add(new DataColumn("gcUOM", typeof(string)));
      inspectionDt.Columns.Add(new DataColumn("gcSummaryCost", typeof(float)));
      inspectionDt.Columns.Add(new DataColumn("gcCalcProbFlag", typeof(string)));
      inspectionDt.AcceptChanges();
      DataRow dtr;
      bool hasNonZeroMeasures = false;

      bool allAssetsHavingSameUOM = true;
      string inspUOM = "UOM";
      int selected = 0;
      #endregion

      if (state.SelectedRows.Count > 0)
      {
        selected = state.SelectedRows.Count;
        int assetKey = 1;
        foreach (GridState.GridRow row in state.SelectedRows)
        {
          assetKey = Converter.CastToInt(row.Cells["gcAssetKey"].Value);
          dtr = inspectionDt.NewRow();
          dtr["gcSummaryCost"] = 0;
          dtr["gcMeasure"] = 0;
          int inspkey = Converter.CastToInt(row.Cells["gridInspKey"].Value);
          dtr["gcInspKey"] = inspkey;
          // For width-based assets, the area comes from length times width when both use the same
          // unit. Otherwise only the problem flag is set and the measure stays at the 0 set above.
          GetAssetDistributeInfo(ref dtr, assetKey, inspkey, WorkManagement.DistributionType.ByArea);

          //while we are processing the info, 
          //check whether all assets have the same UOM. If not, 
          //unit cost calc would be avoided altogether.

          if (inspUOM.Equals("UOM"))
          {
            inspUOM = dtr["gcUOM"].ToString();
          }
          if (!inspUOM.Equals(dtr["gcUOM"].ToString()))
          {
            allAssetsHavingSameUOM = false;
          }

          if (Converter.CastToDouble(dtr["gcMeasure"]) > 0)
          {
            hasNonZeroMeasures = true;
          }

          inspectionDt.Rows.Add(dtr);
        }
        if (r.IsSuccess)
        {
          IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);

          SaveStateValue(m_SVDISTTYPE, DistributionType.ByArea);
          SaveStateValue(m_SVDISTDT, inspectionDt);
          SaveStateValue(m_SVLENGTH, selected);

          // The group fills the area distribution into the table before the summary applet opens.
          // The state keeps the table saved just above.
          r += itinerary.DisplayCostDistribution(ref inspectionDt, DistributionType.ByArea, selected);

          int sameUOM = 0;
          if (allAssetsHavingSameUOM)
          {
            sameUOM = 1;
          }
          int nonZeroMeasures = 0;
          if (hasNonZeroMeasures)
          {
            nonZeroMeasures = 1;
          }

          r += CallChildApplet("Welririx.AssetManagement.GroupInspDistSummaryApplet", new EventDelegate(ReturnFromDistSummary), inspectionDt, sameUOM, nonZeroMeasures);
        }
      }
      else
      {
        OpenMessageBox(LoadLocalString("RecordNotSelected", typeof(SearchApplet)));
      }


      return r;
    }
    #endregion

    #region "Return From DistSummary"
    /// <summary>
    /// Runs the saved distribution when the user confirms. It reads the distribution type, table
    /// and selected count that a distribute handler saved in state. "COMMIT" from the summary
    /// applet or "Yes" from the count confirmation calls DistributeCosts; any other answer changes
    /// nothing.
    /// </summary>
    public Result ReturnFromDistSummary(params object[] p_parameters)
    {
      Result r = Result.Success;
      string usersResponse = NullDefault.StringDefault;
      // The casts expect a distribute handler to have saved all three values earlier in the
      // session. The count is unboxed directly as an int.
      DistributionType distTypeTemp = (DistributionType) GetStateValue(m_SVDISTTYPE);
      DataTable tempDataTable = (DataTable) GetStateValue(m_SVDISTDT);
      int selectedTemp = (int) GetStateValue(m_SVLENGTH);

      // The first parameter must exist. A null answer leaves the response at the default string
      // and skips the distribution.
      if (p_parameters[0] != null)
      {
        usersResponse = Converter.CastToString(p_parameters[0]);
      }

      if (usersResponse != NullDefault.StringDefault && tempDataTable != null)
      {
        if (usersResponse.Equals("COMMIT") || usersResponse.Equals("Yes"))
        {
          IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);
          // The group spreads the costs using the saved table, type and count. Success refreshes
          // the usage grid and shows a success message; failure shows a failure message.
          r += itinerary.DistributeCosts(tempDataTable, distTypeTemp, selectedTemp);
          if (r.IsSuccess)
          {
            RefreshResourceUsageGrid();
            OpenMessageBox(LoadLocalString("UsageDistributedSuccessfully"));
          }
          else
          {
            OpenMessageBox(LoadLocalString("UsageDistributeFailed"));
          }
        }
      }

      return r;
    }
    #endregion
    #region "Get Asset detail for cost distribution"
    /// <summary>
    /// Fills one distribution row for an inspection: the asset's display ID and key and, for the
    /// requested distribution type, the unit and the measure. The case is chosen by the group's
    /// asset type, not by each row's asset, because a group holds one asset type. An asset type
    /// with no case, or a distribution type its case lacks, leaves the row as the caller set it.
    /// </summary>
    private Result GetAssetDistributeInfo(ref DataRow dr, int CurrentAssetKey, int InspKey, WorkManagement.DistributionType distributionType)
    {
      Result r = Result.Success;
      IGroupInspection itinerary = CompList.GetById<IGroupInspection>(m_GroupInsp);

      switch (itinerary.AssetType.AssetType)
      {
        case (int) AssetType.Landscape:
          #region "Landscape"

          // Landscape fills both length and area from its own fields. A measure that is not
          // positive is written as 0.
          AssetManagement.Street.ILandscape landscape = NewComponent<AssetManagement.Street.ILandscape>();
          landscape.AssetKey = CurrentAssetKey;
          landscape.LoadByKey();
          dr["gcAsset"] = landscape.ID;
          dr["gcAssetKey"] = landscape.AssetKey;
          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = landscape.LengthUnitOfMeasure;
            if (landscape.Length > 0)
            {
              dr["gcMeasure"] = landscape.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          else if (distributionType == DistributionType.ByArea)
          {
            dr["gcUOM"] = landscape.AreaSizeUnitOfMeasure;
            if (landscape.AreaSize > 0)
            {
              dr["gcMeasure"] = landscape.AreaSize;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Street appurtenances take their length and area, each with its own unit.
        case (int) AssetType.StreetAppurtenance:
          #region "StreetAppurtenance"

          AssetManagement.Street.IStreetAppurtenance strAppurt = NewComponent<AssetManagement.Street.IStreetAppurtenance>();
          strAppurt.AssetKey = CurrentAssetKey;
          strAppurt.LoadByKey();
          dr["gcAsset"] = strAppurt.ID;
          dr["gcAssetKey"] = strAppurt.AssetKey;
          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = strAppurt.LengthUOM;
            if (strAppurt.Length > 0)
            {
              dr["gcMeasure"] = strAppurt.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          else if (distributionType == DistributionType.ByArea)
          {
            dr["gcUOM"] = strAppurt.AreaSizeUOM;
            if (strAppurt.AreaSize > 0)
            {
              dr["gcMeasure"] = strAppurt.AreaSize;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion
          break;

        // Park has only an area branch, which matches its absence from AssetTypeHasLength.
        case (int) AssetType.Park:
          #region "Park"

          AssetManagement.Park.IPark park = NewComponent<AssetManagement.Park.IPark>();
          park.AssetKey = CurrentAssetKey;
          park.LoadByKey();
          dr["gcAsset"] = park.ID;
          dr["gcAssetKey"] = park.AssetKey;
          if (distributionType == DistributionType.ByArea)
          {
            dr["gcUOM"] = park.AreaSizeUnitOfMeasure;
            if (park.AreaSize > 0)
            {
              dr["gcMeasure"] = park.AreaSize;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Gravity sewer mains use the formatted asset ID and the pipe length; this case has no
        // area branch.
        case (int) AssetType.SewerMainGravity:
          #region "Sewer Pipe"
          AssetManagement.Sewer.ISewerMain sewerMain = NewComponent<AssetManagement.Sewer.ISewerMain>();
          sewerMain.AssetKey = CurrentAssetKey;
          sewerMain.LoadByKey();
          dr["gcAsset"] = sewerMain.Asset.FormattedAssetId;
          dr["gcAssetKey"] = sewerMain.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = sewerMain.PipeLengthUOM;
            if (sewerMain.PipeLength > 0)
            {
              dr["gcMeasure"] = sewerMain.PipeLength;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Sewer service lines fill length only, with the plain asset ID.
        case (int) AssetType.SewerServiceLine:
          #region "Sewer ServiceLine"
          AssetManagement.Sewer.ISewerServiceLine sewerService = NewComponent<AssetManagement.Sewer.ISewerServiceLine>();
          sewerService.AssetKey = CurrentAssetKey;
          sewerService.LoadByKey();
          dr["gcAsset"] = sewerService.ID;
          dr["gcAssetKey"] = sewerService.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = sewerService.LengthUOM;
            if (sewerService.Length > 0)
            {
              dr["gcMeasure"] = sewerService.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Storm channels show the formatted asset ID and fill length only.
        case (int) AssetType.StormChannel:
          #region "Storm channel"
          AssetManagement.Storm.IStormChannel stormChannel = NewComponent<AssetManagement.Storm.IStormChannel>();
          stormChannel.AssetKey = CurrentAssetKey;
          stormChannel.LoadByKey();
          dr["gcAsset"] = stormChannel.Asset.FormattedAssetId;
          dr["gcAssetKey"] = stormChannel.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stormChannel.LengthUOM;
            if (stormChannel.Length > 0)
            {
              dr["gcMeasure"] = stormChannel.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Storm mains fill the pipe length and its unit, like gravity sewer mains.
        case (int) AssetType.StormMain:
          #region "Storm Main"
          AssetManagement.Storm.IStormMain stormMain = NewComponent<AssetManagement.Storm.IStormMain>();
          stormMain.AssetKey = CurrentAssetKey;
          stormMain.LoadByKey();
          dr["gcAsset"] = stormMain.Asset.FormattedAssetId;
          dr["gcAssetKey"] = stormMain.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stormMain.PipeLengthUOM;
            if (stormMain.PipeLength > 0)
            {
              dr["gcMeasure"] = stormMain.PipeLength;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Storm service lines fill length only.
        case (int) AssetType.StormServiceLine:
          #region "Storm ServiceLine"
          AssetManagement.Storm.IStormServiceLine stormService = NewComponent<AssetManagement.Storm.IStormServiceLine>();
          stormService.AssetKey = CurrentAssetKey;
          stormService.LoadByKey();
          dr["gcAsset"] = stormService.ID;
          dr["gcAssetKey"] = stormService.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stormService.LengthUOM;
            if (stormService.Length > 0)
            {
              dr["gcMeasure"] = stormService.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Water mains fill length only and show the formatted asset ID.
        case (int) AssetType.WaterMain:
          #region "Water Main"
          AssetManagement.Water.IWaterMain WaterMain = NewComponent<AssetManagement.Water.IWaterMain>();
          WaterMain.AssetKey = CurrentAssetKey;
          WaterMain.LoadByKey();
          dr["gcAsset"] = WaterMain.Asset.FormattedAssetId;
          dr["gcAssetKey"] = WaterMain.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = WaterMain.LengthUOM;
            if (WaterMain.Length > 0)
            {
              dr["gcMeasure"] = WaterMain.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Water service lines fill length only.
        case (int) AssetType.WaterServiceLine:
          #region "Water ServiceLine"
          AssetManagement.Water.IWaterServiceLine WaterService = NewComponent<AssetManagement.Water.IWaterServiceLine>();
          WaterService.AssetKey = CurrentAssetKey;
          WaterService.LoadByKey();
          dr["gcAsset"] = WaterService.ID;
          dr["gcAssetKey"] = WaterService.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = WaterService.LengthUOM;
            if (WaterService.Length > 0)
            {
              dr["gcMeasure"] = WaterService.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // For bridges, area is length times deck width when both use the same unit. For example,
        // 100 by 12 gives 1200, and the length unit is recorded as the row's unit.
        case (int) AssetType.Bridge:
          #region "Bridge"

          IBridge bridge = NewComponent<IBridge>();
          bridge.AssetKey = CurrentAssetKey;
          bridge.LoadByKey();
          dr["gcAsset"] = bridge.ID;
          dr["gcAssetKey"] = bridge.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = bridge.LengthUOM;

            if (bridge.Length > 0)
            {
              dr["gcMeasure"] = bridge.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (bridge.DeckWidthUOM.Equals(bridge.LengthUOM))
            {
              dr["gcUOM"] = bridge.LengthUOM;

              if (bridge.Length > 0 && bridge.DeckWidth > 0)
              {
                dr["gcMeasure"] = bridge.Length * bridge.DeckWidth;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              // When the deck width unit differs from the length unit, the row is flagged instead.
              // Its unit is left unset and its measure stays 0.
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Street segments compute area from length times surface width under the same-unit rule as
        // bridges.
        case (int) AssetType.StreetSegment:
          #region "Street Segment"
          AssetManagement.Street.IStreetSegment stSegment = NewComponent<AssetManagement.Street.IStreetSegment>();
          stSegment.AssetKey = CurrentAssetKey;
          stSegment.LoadByKey();
          dr["gcAsset"] = stSegment.Asset.FormattedAssetId;
          dr["gcAssetKey"] = stSegment.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stSegment.LengthUOM;
            if (stSegment.Length > 0)
            {
              dr["gcMeasure"] = stSegment.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (stSegment.SurfaceWidthUOM.Equals(stSegment.LengthUOM))
            {
              dr["gcUOM"] = stSegment.LengthUOM;
              if (stSegment.Length > 0 && stSegment.SurfaceWidth > 0)
              {
                dr["gcMeasure"] = stSegment.Length * stSegment.SurfaceWidth;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Sewer miscellaneous assets compute area from length times width and flag rows whose
        // units differ.
        case (int) AssetType.SewerMiscellaneous:
          #region "Sewer Miscellaneous"
          AssetManagement.Sewer.ISewerMiscellaneous SewerMiscellaneous = NewComponent<AssetManagement.Sewer.ISewerMiscellaneous>();
          SewerMiscellaneous.AssetKey = CurrentAssetKey;
          SewerMiscellaneous.LoadByKey();
          dr["gcAsset"] = SewerMiscellaneous.ID;
          dr["gcAssetKey"] = SewerMiscellaneous.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = SewerMiscellaneous.LengthUOM;

            if (SewerMiscellaneous.Length > 0)
            {
              dr["gcMeasure"] = SewerMiscellaneous.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (SewerMiscellaneous.WidthUOM.Equals(SewerMiscellaneous.LengthUOM))
            {
              dr["gcUOM"] = SewerMiscellaneous.LengthUOM;

              if (SewerMiscellaneous.Length > 0 && SewerMiscellaneous.Width > 0)
              {
                dr["gcMeasure"] = SewerMiscellaneous.Length * SewerMiscellaneous.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Water miscellaneous assets follow the same length and width rules as sewer
        // miscellaneous.
        case (int) AssetType.WaterMiscellaneous:
          #region "Water Miscellaneous"
          AssetManagement.Water.IWaterMiscellaneous WaterMiscellaneous = NewComponent<AssetManagement.Water.IWaterMiscellaneous>();
          WaterMiscellaneous.AssetKey = CurrentAssetKey;
          WaterMiscellaneous.LoadByKey();
          dr["gcAsset"] = WaterMiscellaneous.ID;
          dr["gcAssetKey"] = WaterMiscellaneous.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = WaterMiscellaneous.LengthUOM;

            if (WaterMiscellaneous.Length > 0)
            {
              dr["gcMeasure"] = WaterMiscellaneous.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (WaterMiscellaneous.WidthUOM.Equals(WaterMiscellaneous.LengthUOM))
            {
              dr["gcUOM"] = WaterMiscellaneous.LengthUOM;

              if (WaterMiscellaneous.Length > 0 && WaterMiscellaneous.Width > 0)
              {
                dr["gcMeasure"] = WaterMiscellaneous.Length * WaterMiscellaneous.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Storm miscellaneous assets follow the same length and width rules.
        case (int) AssetType.StormMiscellaneous:
          #region "Storm Miscellaneous"
          AssetManagement.Storm.IStormMiscellaneous stMisc = NewComponent<AssetManagement.Storm.IStormMiscellaneous>();
          stMisc.AssetKey = CurrentAssetKey;
          stMisc.LoadByKey();
          dr["gcAsset"] = stMisc.ID;
          dr["gcAssetKey"] = stMisc.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stMisc.LengthUOM;

            if (stMisc.Length > 0)
            {
              dr["gcMeasure"] = stMisc.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (stMisc.WidthUOM.Equals(stMisc.LengthUOM))
            {
              dr["gcUOM"] = stMisc.LengthUOM;

              if (stMisc.Length > 0 && stMisc.Width > 0)
              {
                dr["gcMeasure"] = stMisc.Length * stMisc.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Plant miscellaneous assets follow the same length and width rules.
        case (int) AssetType.PlantMiscellaneous:
          #region "Plant Miscellaneous"
          AssetManagement.Plant.IPlantMiscellaneous plantMisc = NewComponent<AssetManagement.Plant.IPlantMiscellaneous>();
          plantMisc.AssetKey = CurrentAssetKey;
          plantMisc.LoadByKey();
          dr["gcAsset"] = plantMisc.ID;
          dr["gcAssetKey"] = plantMisc.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = plantMisc.LengthUOM;

            if (plantMisc.Length > 0)
            {
              dr["gcMeasure"] = plantMisc.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (plantMisc.WidthUOM.Equals(plantMisc.LengthUOM))
            {
              dr["gcUOM"] = plantMisc.LengthUOM;

              if (plantMisc.Length > 0 && plantMisc.Width > 0)
              {
                dr["gcMeasure"] = plantMisc.Length * plantMisc.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Industrial waste mains fill the pipe length only.
        case (int) AssetType.IndWasteMain:
          #region "IndWaste pipe"
          AssetManagement.IndWaste.IIndWasteMain indMain = NewComponent<AssetManagement.IndWaste.IIndWasteMain>();
          indMain.AssetKey = CurrentAssetKey;
          indMain.LoadByKey();
          dr["gcAsset"] = indMain.Asset.FormattedAssetId;
          dr["gcAssetKey"] = indMain.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = indMain.PipeLengthUOM;
            if (indMain.PipeLength > 0)
            {
              dr["gcMeasure"] = indMain.PipeLength;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Industrial waste miscellaneous assets compute area from length times width, with the
        // same-unit rule.
        case (int) AssetType.IndWasteMiscellaneous:
          #region "IndWaste Miscellaneous"
          AssetManagement.IndWaste.IIndWasteMiscellaneous indMiscellaneous = NewComponent<AssetManagement.IndWaste.IIndWasteMiscellaneous>();
          indMiscellaneous.AssetKey = CurrentAssetKey;
          indMiscellaneous.LoadByKey();
          dr["gcAsset"] = indMiscellaneous.ID;
          dr["gcAssetKey"] = indMiscellaneous.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = indMiscellaneous.LengthUOM;

            if (indMiscellaneous.Length > 0)
            {
              dr["gcMeasure"] = indMiscellaneous.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (indMiscellaneous.WidthUOM.Equals(indMiscellaneous.LengthUOM))
            {
              dr["gcUOM"] = indMiscellaneous.LengthUOM;

              if (indMiscellaneous.Length > 0 && indMiscellaneous.Width > 0)
              {
                dr["gcMeasure"] = indMiscellaneous.Length * indMiscellaneous.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Industrial waste service lines fill length only, with the formatted asset ID.
        case (int) AssetType.IndWasteServiceLine:
          #region "IndWaste ServiceLine"
          AssetManagement.IndWaste.IIndWasteServiceLine indService = NewComponent<AssetManagement.IndWaste.IIndWasteServiceLine>();
          indService.AssetKey = CurrentAssetKey;
          indService.LoadByKey();
          dr["gcAsset"] = indService.Asset.FormattedAssetId;
          dr["gcAssetKey"] = indService.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = indService.LengthUOM;
            if (indService.Length > 0)
            {
              dr["gcMeasure"] = indService.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Rail segments fill length only.
        case (int) AssetType.RailSegment:
          #region "Rail Segment"

          AssetManagement.Railway.IRailSegment rlSegment = NewComponent<AssetManagement.Railway.IRailSegment>();
          rlSegment.AssetKey = CurrentAssetKey;
          rlSegment.LoadByKey();
          dr["gcAsset"] = rlSegment.Asset.FormattedAssetId;
          dr["gcAssetKey"] = rlSegment.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = rlSegment.LengthUOM;
            if (rlSegment.Length > 0)
            {
              dr["gcMeasure"] = rlSegment.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Rail appurtenances read their own length and area fields, each with its own unit.
        case (int) AssetType.RailAppurtenance:
          #region "Rail Appurtenance"

          AssetManagement.Railway.IRailAppurtenance raAppurt = NewComponent<AssetManagement.Railway.IRailAppurtenance>();
          raAppurt.AssetKey = CurrentAssetKey;
          raAppurt.LoadByKey();

          dr["gcAsset"] = raAppurt.ID;
          dr["gcAssetKey"] = raAppurt.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = raAppurt.LengthUOM;
            if (raAppurt.Length > 0)
            {
              dr["gcMeasure"] = raAppurt.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          else if (distributionType == DistributionType.ByArea)
          {
            dr["gcUOM"] = raAppurt.AreaSizeUOM;
            if (raAppurt.AreaSize > 0)
            {
              dr["gcMeasure"] = raAppurt.AreaSize;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Rail bridges compute area from length times deck width under the same-unit rule as road
        // bridges.
        case (int) AssetType.RailBridge:
          #region "Rail Bridge"
          Welririx.AssetManagement.Railway.IRailBridge raBridge = NewComponent<Welririx.AssetManagement.Railway.IRailBridge>();
          raBridge.AssetKey = CurrentAssetKey;
          raBridge.LoadByKey();
          dr["gcAsset"] = raBridge.ID;
          dr["gcAssetKey"] = raBridge.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = raBridge.LengthUOM;
            if (raBridge.Length > 0)
            {
              dr["gcMeasure"] = raBridge.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (raBridge.DeckWidthUOM.Equals(raBridge.LengthUOM))
            {
              dr["gcUOM"] = raBridge.LengthUOM;

              if (raBridge.Length > 0 && raBridge.DeckWidth > 0)
              {
                dr["gcMeasure"] = raBridge.Length * raBridge.DeckWidth;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }

            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Sidewalks compute area from length times width and flag rows whose units differ.
        case (int) AssetType.Sidewalk:
          #region "SideWalk"

          AssetManagement.Street.ISidewalk sidewalk = NewComponent<AssetManagement.Street.ISidewalk>();
          sidewalk.AssetKey = CurrentAssetKey;
          sidewalk.LoadByKey();
          dr["gcAsset"] = sidewalk.ID;
          dr["gcAssetKey"] = sidewalk.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = sidewalk.LengthUOM;

            if (sidewalk.Length > 0)
            {
              dr["gcMeasure"] = sidewalk.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {

            if (sidewalk.WidthUOM.Equals(sidewalk.LengthUOM))
            {
              dr["gcUOM"] = sidewalk.LengthUOM;

              if (sidewalk.Length > 0 && sidewalk.Width > 0)
              {
                dr["gcMeasure"] = sidewalk.Length * sidewalk.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion
          break;

        // RainRoadway is the only case that reads the inspection itself. The unit is always
        // "Feet", and the measure is the inspected stretch: LinearToFeet minus LinearFromFeet. For
        // example, 250 minus 100 gives 150, and a zero or reversed range gives 0.
        case (int) AssetType.RainRoadway:
          #region "Rainroadway"

          AssetManagement.Roadway.IRoadway roadway = NewComponent<AssetManagement.Roadway.IRoadway>();
          roadway.AssetKey = CurrentAssetKey;
          roadway.LoadByKey();
          dr["gcUOM"] = "Feet";
          dr["gcAsset"] = roadway.ID;
          dr["gcAssetKey"] = roadway.AssetKey;


          if (distributionType == DistributionType.ByLength)
          {
            Welririx.AssetManagement.Roadway.IRoadwayServiceInspection thisRoadwayServiceInsp = NewComponent<Welririx.AssetManagement.Roadway.IRoadwayServiceInspection>();
            thisRoadwayServiceInsp.InspectionNumber = InspKey;
            thisRoadwayServiceInsp.LoadByKey();

            double feet = thisRoadwayServiceInsp.LinearToFeet - thisRoadwayServiceInsp.LinearFromFeet;

            if (feet > 0)
            {
              dr["gcMeasure"] = feet;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Reservoir embankments fill length only.
        case (int) AssetType.ReservoirEmbankment:
          #region "Reservoir Embankment"

          AssetManagement.Reservoir.IReservoirEmbankment embank = NewComponent<AssetManagement.Reservoir.IReservoirEmbankment>();
          embank.AssetKey = CurrentAssetKey;
          embank.LoadByKey();
          dr["gcAsset"] = embank.ID;
          dr["gcAssetKey"] = embank.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = embank.LengthUOM;
            if (embank.Length > 0)
            {
              dr["gcMeasure"] = embank.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Reservoir miscellaneous assets compute area from length times width, with the same-unit
        // rule.
        case (int) AssetType.ReservoirMiscellaneous:
          #region "Reservoir Miscellaneous"
          AssetManagement.Reservoir.IReservoirMiscellaneous reservoirMisc = NewComponent<AssetManagement.Reservoir.IReservoirMiscellaneous>();
          reservoirMisc.AssetKey = CurrentAssetKey;
          reservoirMisc.LoadByKey();
          dr["gcAsset"] = reservoirMisc.ID;
          dr["gcAssetKey"] = reservoirMisc.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = reservoirMisc.LengthUOM;

            if (reservoirMisc.Length > 0)
            {
              dr["gcMeasure"] = reservoirMisc.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          else if (distributionType == DistributionType.ByArea)
          {
            if (reservoirMisc.WidthUOM.Equals(reservoirMisc.LengthUOM))
            {
              dr["gcUOM"] = reservoirMisc.LengthUOM;

              if (reservoirMisc.Length > 0 && reservoirMisc.Width > 0)
              {
                dr["gcMeasure"] = reservoirMisc.Length * reservoirMisc.Width;
              }
              else
              {
                dr["gcMeasure"] = 0;
              }
            }
            else
            {
              dr["gcCalcProbFlag"] = "Y";
            }
          }
          #endregion

          break;

        // Usage areas have only an area branch, which matches their absence from
        // AssetTypeHasLength.
        case (int) AssetType.UsageArea:
          #region "Usage Area"

          Welririx.AssetManagement.UsageArea.IUsageArea usageArea = NewComponent<Welririx.AssetManagement.UsageArea.IUsageArea>();
          usageArea.AssetKey = CurrentAssetKey;
          usageArea.LoadByKey();
          dr["gcAsset"] = usageArea.ID;
          dr["gcAssetKey"] = usageArea.AssetKey;

          if (distributionType == DistributionType.ByArea)
          {
            dr["gcUOM"] = usageArea.AreaSizeUnitOfMeasure;
            if (usageArea.AreaSize > 0)
            {
              dr["gcMeasure"] = usageArea.AreaSize;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }

          #endregion

          break;

        // Storm levees fill length only.
        case (int) AssetType.StormLevee:
          #region "Storm Levee"
          AssetManagement.Storm.IStormLevee stormLevee = NewComponent<AssetManagement.Storm.IStormLevee>();
          stormLevee.AssetKey = CurrentAssetKey;
          stormLevee.LoadByKey();
          dr["gcAsset"] = stormLevee.ID;
          dr["gcAssetKey"] = stormLevee.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = stormLevee.LengthUOM;
            if (stormLevee.Length > 0)
            {
              dr["gcMeasure"] = stormLevee.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

        // Culverts fill length only.
        case (int) AssetType.Culvert:
          #region "Culvert"
          AssetManagement.Street.ICulvert culvert = NewComponent<AssetManagement.Street.ICulvert>();
          culvert.AssetKey = CurrentAssetKey;
          culvert.LoadByKey();
          dr["gcAsset"] = culvert.ID;
          dr["gcAssetKey"] = culvert.AssetKey;

          if (distributionType == DistributionType.ByLength)
          {
            dr["gcUOM"] = culvert.LengthUOM;
            if (culvert.Length > 0)
            {
              dr["gcMeasure"] = culvert.Length;
            }
            else
            {
              dr["gcMeasure"] = 0;
            }
          }
          #endregion

          break;

      }

      return r;
    }
    #endregion


    #endregion



    #region "variables"
    /// <summary>
    /// Asset types whose case in GetAssetDistributeInfo has a length branch. InitialLoad hides
    /// "distribute by length" for any other type. The list has the same 27 types as the switch's
    /// length branches.
    /// </summary>
    private List<int> AssetTypeHasLength = new List<int>() {
                                                   (int) AssetType.Landscape, 
                                                   (int) AssetType.StreetAppurtenance, 
                                                   (int) AssetType.StreetSegment, 
                                                   (int) AssetType.SewerMainGravity, 
                                                   (int) AssetType.SewerServiceLine, 
                                                   (int) AssetType.StormChannel, 
                                                   (int) AssetType.StormMain, 
                                                   (int) AssetType.StormServiceLine, 
                                                   (int) AssetType.WaterMain, 
                                                   (int) AssetType.WaterServiceLine, 
                                                   (int) AssetType.Bridge, 
                                                   (int) AssetType.SewerMiscellaneous, 
                                                   (int) AssetType.WaterMiscellaneous, 
                                                   (int) AssetType.StormMiscellaneous, 
                                                   (int) AssetType.PlantMiscellaneous, 
                                                   (int) AssetType.IndWasteMain, 
                                                   (int) AssetType.IndWasteMiscellaneous, 
                                                   (int) AssetType.IndWasteServiceLine, 
                                                   (int) AssetType.RailSegment, 
                                                   (int) AssetType.RailAppurtenance, 
                                                   (int) AssetType.Sidewalk, 
                                                   (int) AssetType.RainRoadway, 
                                                   (int) AssetType.ReservoirEmbankment, 
                                                   (int) AssetType.ReservoirMiscellaneous, 
                                                   (int) AssetType.StormLevee, 
                                                   (int) AssetType.Culvert, 
                                                   (int) AssetType.RailBridge

                                                 };

    /// <summary>
    /// Asset types whose case in GetAssetDistributeInfo has an area branch. InitialLoad hides
    /// "distribute by area" for any other type. The list matches the 15 area branches.
    /// </summary>
    private List<int> AssetTypeHasArea = new List<int> {
                                                   (int) AssetType.Landscape, 
                                                   (int) AssetType.StreetAppurtenance, 
                                                   (int) AssetType.Park, 
                                                   (int) AssetType.Bridge, 
                                                   (int) AssetType.StreetSegment, 
                                                   (int) AssetType.SewerMiscellaneous, 
                                                   (int) AssetType.WaterMiscellaneous, 
                                                   (int) AssetType.StormMiscellaneous, 
                                                   (int) AssetType.PlantMiscellaneous, 
                                                   (int) AssetType.RailAppurtenance, 
                                                   (int) AssetType.RailBridge, 
                                                   (int) AssetType.Sidewalk, 
                                                   (int) AssetType.ReservoirMiscellaneous, 
                                                   (int) AssetType.UsageArea,
                                                   (int) AssetType.IndWasteMiscellaneous
                                                 };
    /// <summary>
    /// State key for the distribution type, saved by the distribute handlers and read by
    /// ReturnFromDistSummary.
    /// </summary>
    private const string m_SVDISTTYPE = "SVDISTTYPE";
    /// <summary>
    /// State key for the distribution table built from the selected inspections.
    /// </summary>
    private const string m_SVDISTDT = "SVDISTDT";
    /// <summary>
    /// State key for the number of selected inspections, which ReturnFromDistSummary passes to
    /// DistributeCosts.
    /// </summary>
    private const string m_SVLENGTH = "SVLENGTH";
    /// <summary>
    /// Table moniker of the member inspections for the current group's asset type. InitView(key)
    /// and the next and previous handlers set it, and the state settings carry it across requests.
    /// It is used to create inspections and collections and to bind controls. InitView() without a
    /// key resets it to an empty string.
    /// </summary>
    private string m_InspMoniker;
    #endregion

  }

}
