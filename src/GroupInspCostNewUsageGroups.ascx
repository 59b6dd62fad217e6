<%@ Control Language="C#" %>
<wx:GroupBox runat="server" ID="groupCostUsageGroup1" Text="Usage group">
  <p><label>Usage group</label> <wx:DropDownBox runat="server" ID="ddbUsageGroup" Source="UsageGroups" DataTextField="Description" DataValueField="UsageGroupKey" ChangeRule="RuleSelectUsageGroup" /></p>
  <p><label>Usage</label> <wx:EditBox runat="server" ID="ebUsage" /></p>
  <p><label>Charge from</label> <wx:EditBox runat="server" ID="editboxChargeFrom" Bind="persist.ChargeDateTime" Required="true" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxChargeTo" Bind="persist.ChargeDateTimeEnd" /></p>
  <p><label>Work from</label> <wx:EditBox runat="server" ID="editboxWorkFrom" Bind="persist2.ChargeDateTime" Format="HH:mm" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxWorkTo" Bind="persist2.ChargeDateTimeEnd" Format="HH:mm" /></p>
</wx:GroupBox>
<wx:Grid runat="server" ID="gridUsageGroups" Key="gcOrdinal" CanEdit="true" UpdateRule="RuleChangeUsage">
  <wx:GridColumn runat="server" ID="gcOrdinal" Hidden="true" />
  <wx:GridColumn runat="server" ID="gcID" HeaderText="Resource" />
  <wx:GridColumn runat="server" ID="gcUnitType" HeaderText="Unit type" />
  <wx:GridColumn runat="server" ID="gcJobClass" HeaderText="Job class" Editable="true" Popup="PopupJobClassFromUsg" />
  <wx:GridColumn runat="server" ID="gcTotalUsage" HeaderText="Total usage" Editable="true" />
</wx:Grid>
