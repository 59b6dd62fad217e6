<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspInspectionLookup" %>
<h1>Inspections not in a group</h1>
<wx:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <wx:GroupBox runat="server" ID="GroupBox1" Text="Find inspections">
    <p><label>Inspection number</label> <wx:EditBox runat="server" ID="ebInspNum" Bind="InspectionNumber" /></p>
    <p><label>Asset</label> <wx:AssetControl runat="server" ID="acAsset" Bind_Asset="Asset.ID" /></p>
    <p><label>Inspection type</label> <wx:EditBox runat="server" ID="ebInspType" Bind="InspectionType.InspectionType" /></p>
    <p><label>Scheduled</label> <wx:SearchRange runat="server" ID="srSchedDate" Bind="ScheduledDateTime" /></p>
    <p><label>Completed</label> <wx:SearchRange runat="server" ID="srCompDate" Bind="CompletedDateTime" /></p>
    <wx:EditBox runat="server" ID="ebGroupProjectNumID" Visible="false" />
  </wx:GroupBox>
  <wx:Grid runat="server" ID="gLookupInsp" Bind="Inspection">
    <wx:GridColumn runat="server" ID="InspectionNumber" Bind="InspectionNumber" HeaderText="Inspection" />
    <wx:GridColumn runat="server" Bind="Asset.ID" HeaderText="Asset" />
    <wx:GridColumn runat="server" ID="gcAssetType" Bind="Asset.AssetType.FullDisplayName" HeaderText="Asset type" />
    <wx:GridColumn runat="server" Bind="InspectionType.InspectionType" HeaderText="Inspection type" />
    <wx:GridColumn runat="server" Bind="ScheduledDateTime" HeaderText="Scheduled" />
  </wx:Grid>
</wx:SearchGridLayout>
