<%@ Control Language="C#" %>
<h1>Search group inspections</h1>
<wx:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <p><label>Group number</label> <wx:EditBox runat="server" ID="ebGroupKey" Bind="GroupInspection.GroupInspectionKey" Popup="PopupGroupKey" /></p>
  <p><label>Description</label> <wx:EditBox runat="server" ID="ebDescription" Bind="GroupInspection.Description" /></p>
  <p><label>Asset type</label> <wx:DropDownBox runat="server" ID="ddbAssetType" Bind="GroupInspection.AssetType.AssetType" ChangeRule="OnAssetTypeChanged" /></p>
  <p><label>Inspection type</label> <wx:EditBox runat="server" ID="ebInspType" Popup="PopupInspectionType" /></p>
  <wx:Grid runat="server" ID="Grid1" Bind="GroupInspection">
    <wx:GridColumn runat="server" Bind="GroupInspection.GroupInspectionKey" HeaderText="Group number" Zoom="Welririx.AssetManagement.GroupInspectionViewerApplet" />
    <wx:GridColumn runat="server" Bind="GroupInspection.Description" HeaderText="Description" />
    <wx:GridColumn runat="server" Bind="GroupInspection.AssetType.FullDisplayName" HeaderText="Asset type" />
    <wx:GridColumn runat="server" Bind="GroupInspection.InspectionSource" HeaderText="Source" />
  </wx:Grid>
</wx:SearchGridLayout>
<p><wx:Button runat="server" ID="btnDelete" Text="Delete" Rule="OnDeleteGroupInspections" /></p>
