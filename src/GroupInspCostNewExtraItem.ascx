<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspCostNewExtraItem" %>
<wx:GroupBox runat="server" ID="groupCostExtraItem1" Text="Extra item">
  <p><label>Extra item</label> <wx:EditBox runat="server" ID="editBoxExtraItem" Bind="ExtraItemInspectionCost.ExtraItem.Code" /></p>
  <p><label>Quantity</label> <wx:EditBox runat="server" ID="editBoxQuantityUsed" Bind="ExtraItemInspectionCost.QuantityUsed" /></p>
  <p><label>Comments</label> <wx:EditBox runat="server" ID="editBoxComments" Bind="ExtraItemInspectionCost.Comments" /></p>
</wx:GroupBox>
<wx:GroupBox runat="server" ID="groupCostExtraItem2" Text="Charge">
  <p><label>Rate</label> <wx:EditBox runat="server" ID="ebRate" Bind="persist.Rate" /></p>
  <p><label>Charge from</label> <wx:EditBox runat="server" ID="editboxChargeFrom" Bind="persist.ChargeDateTime" Required="true" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxChargeTo" Bind="persist.ChargeDateTimeEnd" /></p>
  <p><label>Work from</label> <wx:EditBox runat="server" ID="editboxWorkFrom" Bind="persist2.ChargeDateTime" Format="HH:mm" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxWorkTo" Bind="persist2.ChargeDateTimeEnd" Format="HH:mm" /></p>
  <p><wx:Label runat="server" ID="lblSourceBudgetNum" Text="Source budget" />
    <wx:UserControlContainer runat="server" ID="uccSourceBudgetNum" Applet="Welririx.Resources.BudgetNumberControlApplet" Bind="persist.SourceBudgetKey" /></p>
  <p><wx:Label runat="server" ID="lblDestBudgetNum" Text="Destination budget" />
    <wx:UserControlContainer runat="server" ID="uccDestBudgetNum" Applet="Welririx.Resources.BudgetNumberControlApplet" Bind="persist.DestinationBudgetKey" /></p>
</wx:GroupBox>
<wx:Grid runat="server" ID="gridExtraItemUsage" Bind="ExtraItemInspectionCostCollection">
  <wx:GridColumn runat="server" ID="gcExtraItem" Bind="ExtraItem.Code" HeaderText="Extra item" />
  <wx:GridColumn runat="server" ID="gcQuantityUsed" Bind="QuantityUsed" HeaderText="Quantity" />
  <wx:GridColumn runat="server" ID="gcRate" Bind="Rate" HeaderText="Rate" />
  <wx:GridColumn runat="server" ID="gcTotalCost" Bind="TotalCost" HeaderText="Total" />
  <wx:GridColumn runat="server" ID="gcChargeFrom" Bind="ChargeDateTime" HeaderText="From" />
  <wx:GridColumn runat="server" ID="gcChargeTo" Bind="ChargeDateTimeEnd" HeaderText="To" />
  <wx:GridColumn runat="server" ID="gcSourceBudgetNum" Bind="SourceBudgetKey.Code" HeaderText="Source budget" />
  <wx:GridColumn runat="server" ID="gcDestBudgetNum" Bind="DestinationBudgetKey.Code" HeaderText="Destination budget" />
  <wx:GridColumn runat="server" ID="gcComments" Bind="Comments" HeaderText="Comments" />
</wx:Grid>
