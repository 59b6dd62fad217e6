<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gResourceUsage" Key="gcSummaryOrdinal" AddRule="AddResourceUsage">
  <wx:GridColumn runat="server" Bind="gcSummaryUsageType" HeaderText="Type" />
  <wx:GridColumn runat="server" Bind="gcSummaryItem" HeaderText="Item" />
  <wx:GridColumn runat="server" Bind="gcSummaryUsage" HeaderText="Usage" />
  <wx:GridColumn runat="server" Bind="gcSummaryCost" HeaderText="Cost" />
  <wx:GridColumn runat="server" Bind="gcSummaryOrdinal" Hidden="true" />
</wx:Grid>
<p><wx:Button runat="server" ID="btnDeleteUsage" Text="Delete selected" Rule="OnDeleteSelectedUsage" /></p>
