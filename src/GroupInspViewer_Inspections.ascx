<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspViewer_Inspections" %>
<wx:Grid runat="server" ID="gInspection" Bind="Inspections">
  <wx:GridColumn runat="server" ID="gridInspKey" Bind="InspectionNumber" HeaderText="Inspection" />
  <wx:GridColumn runat="server" ID="gcAssetKey" Bind="Asset.AssetKey" Hidden="true" />
  <wx:GridColumn runat="server" ID="gcKey" Bind="Asset.ID" HeaderText="Asset" />
  <wx:GridColumn runat="server" ID="gridColumn1" Bind="ScheduledDateTime" HeaderText="Scheduled" />
  <wx:GridColumn runat="server" ID="gridColumn2" Bind="AssignedTo.EmployeeID" HeaderText="Assigned to" />
  <wx:GridColumn runat="server" ID="gridColumn3" Bind="Status" HeaderText="Status" />
</wx:Grid>
<p>
  <wx:Button runat="server" ID="btnAddExist" Text="Add existing" Rule="RuleAddExistInsp" />
  <wx:Button runat="server" ID="btnDetach" Text="Detach" Rule="RuleDetachInsp" />
  <wx:Button runat="server" ID="btnAddNew" Text="Add new" Rule="RuleAddNewInsp" />
  <wx:Button runat="server" ID="btnSelectAll" Text="Select all" Rule="SelectAllRows" />
</p>
