<%@ Control Language="C#" %>
<wx:GroupBox runat="server" ID="GroupBoxProfessional1" Text="Professional">
  <p><label>Contractor</label> <wx:EditBox runat="server" ID="editboxContractor" Bind="ContractorInspectionCost.ContractorContact.ContractorId" Popup="OnContractorPopup" /></p>
  <p><label>Usage</label> <wx:EditBox runat="server" ID="ebUsage" Bind="ContractorInspectionCost.Usage" /></p>
  <p><label>Comments</label> <wx:EditBox runat="server" ID="editboxComments" Bind="ContractorInspectionCost.Comments" /></p>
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
<wx:Grid runat="server" ID="gridProfessionalUsage" Bind="ContractorInspectionCostCollection" CanEdit="true" EditRule="OnSelectUpdateContractor">
  <wx:GridColumn runat="server" ID="gcCostKey" Bind="CostKey" Hidden="true" />
  <wx:GridColumn runat="server" ID="gcContractor" Bind="ContractorContact.ContractorId" HeaderText="Contractor" Editable="true" Popup="OnGridColumnContractorPopup" />
  <wx:GridColumn runat="server" ID="gcContract" Bind="Contract.ContractID" HeaderText="Contract" />
  <wx:GridColumn runat="server" ID="gcUsage" Bind="Usage" HeaderText="Usage" Editable="true" />
  <wx:GridColumn runat="server" ID="gcRate" Bind="Rate" HeaderText="Rate" Editable="true" />
  <wx:GridColumn runat="server" ID="gcTotalCost" Bind="TotalCost" HeaderText="Total" />
  <wx:GridColumn runat="server" ID="gcChargeFrom" Bind="ChargeDateTime" HeaderText="From" Editable="true" />
  <wx:GridColumn runat="server" ID="gcChargeTo" Bind="ChargeDateTimeEnd" HeaderText="To" Editable="true" />
  <wx:GridColumn runat="server" ID="gcSourceBudgetNum" Bind="SourceBudgetKey.Code" HeaderText="Source budget" />
  <wx:GridColumn runat="server" ID="gcDestBudgetNum" Bind="DestinationBudgetKey.Code" HeaderText="Destination budget" />
  <wx:GridColumn runat="server" ID="gcComments" Bind="Comments" HeaderText="Comments" Editable="true" />
</wx:Grid>
