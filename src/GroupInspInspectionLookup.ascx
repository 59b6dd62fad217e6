<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspInspectionLookup" %>
<h1>Find inspections to attach</h1>
<wx:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <p><label>Inspection number</label> <wx:EditBox runat="server" ID="ebInspNum" Bind="InspectionNumber" /></p>
  <wx:Grid runat="server" ID="gLookupInsp">
    <wx:GridColumn runat="server" ID="InspectionNumber" Bind="InspectionNumber" HeaderText="Inspection" />
    <wx:GridColumn runat="server" Bind="Asset.ID" HeaderText="Asset" />
    <wx:GridColumn runat="server" Bind="ScheduledDateTime" HeaderText="Scheduled" />
  </wx:Grid>
</wx:SearchGridLayout>
