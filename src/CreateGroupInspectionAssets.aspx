<%@ Page Language="C#" Inherits="Welririx.AssetManagement.CreateGroupInspectionAssets" %>
<html>
<head><title>Create group inspection: inspections</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBar" />
  <h2>Inspections of the group</h2>
  <wx:Grid runat="server" ID="gInspections" Bind="Inspections" CanDelete="true" DeleteRule="DeleteSelectedInspections">
    <wx:GridColumn runat="server" ID="gInspKey" Bind="InspectionNumber" HeaderText="Inspection" />
    <wx:GridColumn runat="server" ID="gcAssetKey" Bind="Asset.AssetKey" Hidden="true" />
    <wx:GridColumn runat="server" ID="gcAssetID" Bind="Asset.ID" HeaderText="Asset" />
    <wx:GridColumn runat="server" ID="gcSchedDate" Bind="ScheduledDateTime" HeaderText="Scheduled" />
    <wx:GridColumn runat="server" ID="gcResp" Bind="Responsibility.Code" HeaderText="Responsibility" />
    <wx:GridColumn runat="server" ID="gcStartDate" Bind="StartDateTime" HeaderText="Start" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Bind="ExpireDate" HeaderText="Expires" />
    <wx:GridColumn runat="server" ID="gcAssigned" Bind="AssignedTo.EmployeeID" HeaderText="Assigned to" />
  </wx:Grid>
  <p>
    <wx:Button runat="server" ID="button1" Text="Add new inspections" Rule="OnAddInspections" />
    <wx:Button runat="server" ID="button2" Text="Add existing inspections" Rule="AddExistInsp" />
  </p>
  <p>
    <wx:Button runat="server" ID="button3" Text="Previous" Rule="OnGroupInspPrev" />
    <wx:Button runat="server" ID="button4" Text="Save" Rule="OnSaveGroupInsp" />
    <wx:Button runat="server" ID="button5" Visible="false" />
    <wx:Button runat="server" ID="button6" Visible="false" />
  </p>
</form>
</body>
</html>
