<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AddNewInspections" %>
<html>
<head><title>Add new inspections</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBar" />
  <wx:GroupBox runat="server" ID="gbInspType" Text="New inspections">
    <p><label>Scheduled</label> <wx:EditBox runat="server" ID="ebSchedDate" Bind="Inspection.ScheduledDateTime" /></p>
    <p><label>Start</label> <wx:EditBox runat="server" ID="ebStartDate" Bind="Inspection.StartDateTime" /></p>
    <p><label>Expires</label> <wx:EditBox runat="server" ID="ebExpireDate" Bind="Inspection.ExpireDate" /></p>
    <p><label>Responsibility</label> <wx:EditBox runat="server" ID="ebResp" Bind="Inspection.Responsibility.Code" /></p>
    <p><label>Assigned to</label> <wx:EditBox runat="server" ID="ebAssigned" Bind="Inspection.AssignedTo.EmployeeID" /></p>
  </wx:GroupBox>
  <h2>Assets</h2>
  <wx:Grid runat="server" ID="gAssets" Bind="SelectedAssets" Key="GroupItemKey" CanDelete="true" DeleteRule="DeleteSelectedAsset">
    <wx:GridColumn runat="server" Bind="ComponentOrder" HeaderText="Order" />
    <wx:GridColumn runat="server" Bind="Asset.ID" HeaderText="Asset" />
  </wx:Grid>
  <p>
    <wx:Button runat="server" ID="button1" Text="Add assets" Rule="SelectAssetsPopup" />
    <wx:Button runat="server" ID="button2" Text="Save" Rule="OnSaveAssetInsps" />
    <wx:Button runat="server" ID="button3" Text="Cancel" Rule="CloseInspAssets" />
  </p>
</form>
</body>
</html>
