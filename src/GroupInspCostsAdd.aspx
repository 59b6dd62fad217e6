<%@ Page Language="C#" Inherits="Welririx.AssetManagement.GroupInspCostsAdd" %>
<html>
<head><title>Add resource costs</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="NavigationBar1" />
  <wx:GroupBox runat="server" ID="gbSelection" Text="New cost">
    <p><label>Cost type</label> <wx:DropDownBox runat="server" ID="DropDownBoxCostType" ChangeRule="RuleDropdownSelect" /></p>
    <wx:UserControlContainer runat="server" ID="UserControlContainer1" />
    <p>
      <wx:Button runat="server" ID="AddButton" Text="Add" Rule="RuleAddResource" Enabled="false" />
      <wx:Button runat="server" ID="AddAllButton" Text="Add all" Rule="RuleAddAll" Visible="false" />
      <wx:Button runat="server" ID="btnClear" Text="Clear" Rule="OnClear" />
    </p>
  </wx:GroupBox>
  <h2>Current usage</h2>
  <wx:Grid runat="server" ID="gridResourceUsage" Key="gcSummaryOrdinal" CanDelete="true" DeleteRule="EventDeleteCost">
    <wx:GridColumn runat="server" ID="gcSummaryUsageType" HeaderText="Type" />
    <wx:GridColumn runat="server" ID="gcSummaryItemType" HeaderText="Class" />
    <wx:GridColumn runat="server" ID="gcSummaryItem" HeaderText="Resource" />
    <wx:GridColumn runat="server" ID="gcSummaryDescription" HeaderText="Description" />
    <wx:GridColumn runat="server" ID="gcSummaryUsage" HeaderText="Usage" />
    <wx:GridColumn runat="server" ID="gcSummaryUnits" HeaderText="Units" />
    <wx:GridColumn runat="server" ID="gcSummaryChargeFrom" HeaderText="From" />
    <wx:GridColumn runat="server" ID="gcSummaryChargeEnd" HeaderText="To" />
    <wx:GridColumn runat="server" ID="gcSummaryComments" HeaderText="Comments" />
  </wx:Grid>
</form>
</body>
</html>
