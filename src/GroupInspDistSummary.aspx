<%@ Page Language="C#" Inherits="Welririx.AssetManagement.GroupInspDistSummary" %>
<html>
<head><title>Cost distribution</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBarBill" />
  <p><wx:Label runat="server" ID="lblDescription" /></p>
  <wx:GroupArea runat="server" ID="gaDistGrid">
    <wx:Grid runat="server" ID="grdDistSummary" Key="gcInspKey">
      <wx:GridColumn runat="server" ID="gcUID" Bind="gcAsset" HeaderText="Asset" />
      <wx:GridColumn runat="server" ID="gcMeasure" Bind="gcMeasure" HeaderText="Measure" />
      <wx:GridColumn runat="server" ID="gcUOM" Bind="gcUOM" HeaderText="Unit" />
      <wx:GridColumn runat="server" ID="gcSummaryCost" Bind="gcSummaryCost" HeaderText="Cost share" />
      <wx:GridColumn runat="server" Bind="gcCalcProbFlag" HeaderText="Area not computable" />
    </wx:Grid>
  </wx:GroupArea>
  <p>
    <wx:Button runat="server" ID="btnSave" Text="Save" Rule="OnClickSaveRule" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Rule="OnClickCancelRule" />
  </p>
</form>
</body>
</html>
