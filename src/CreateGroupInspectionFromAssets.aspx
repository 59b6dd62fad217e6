<%@ Page Language="C#" Inherits="Welririx.AssetManagement.CreateGroupInspectionFromAssets" %>
<html>
<head><title>Create group inspection from assets</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBar" />
  <wx:GroupBox runat="server" ID="gbInspType" Text="Group inspection">
    <p><label>Description</label> <wx:EditBox runat="server" ID="ebDescription" Bind="GroupInspection.Description" /></p>
    <p><label>Asset type</label> <wx:DropDownBox runat="server" ID="ddbAssetType" Bind="GroupInspection.AssetType.AssetType" /></p>
    <p><label>Inspection type</label> <wx:EditBox runat="server" ID="ebInspType" Popup="OnInspectionTypePopup" /></p>
    <p><label>Source</label> <wx:DropDownBox runat="server" ID="ddbInspSource" Bind="GroupInspection.InspectionSource"><asp:ListItem Value="GroupInspection" Text="Group inspection" /><asp:ListItem Value="Service" Text="Service" /></wx:DropDownBox></p>
  </wx:GroupBox>
  <wx:GroupBox runat="server" ID="gbComments" Text="Comments">
    <wx:HTMLComments runat="server" ID="HTMLComments1" Bind="GroupInspection.Comments" />
  </wx:GroupBox>
  <wx:GroupBox runat="server" ID="Groupbox1" Text="Inspections">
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
    <wx:Button runat="server" ID="button2" Text="Save" Rule="OnSaveFromAssets" />
    <wx:Button runat="server" ID="button3" Visible="false" />
    <wx:Button runat="server" ID="button4" Visible="false" />
  </p>
</form>
</body>
</html>
