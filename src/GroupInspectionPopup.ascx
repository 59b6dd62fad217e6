<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspectionPopup" %>
<h1>Choose a group inspection</h1>
<wx:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <p><label>Group number</label> <wx:EditBox runat="server" ID="EditBox1" Bind="GroupInspection.GroupInspectionKey" /></p>
  <p><label>Description</label> <wx:EditBox runat="server" ID="ebDescription" Bind="GroupInspection.Description" /></p>
  <wx:EditBox runat="server" ID="ebGroupProjectNumID" Visible="false" />
  <p><label>Asset type</label> <wx:DropDownBox runat="server" ID="ddbAssetType" Bind="GroupInspection.AssetType.AssetType" /></p>
  <wx:Grid runat="server" ID="Grid1" Bind="GroupInspection">
    <wx:GridColumn runat="server" Bind="GroupInspection.GroupInspectionKey" HeaderText="Group number" />
    <wx:GridColumn runat="server" Bind="GroupInspection.Description" HeaderText="Description" />
    <wx:GridColumn runat="server" ID="gcAssetType" Bind="GroupInspection.AssetType.FullDisplayName" HeaderText="Asset type" />
  </wx:Grid>
</wx:SearchGridLayout>
