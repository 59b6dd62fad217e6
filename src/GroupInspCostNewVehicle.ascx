<%@ Control Language="C#" %>
<wx:GroupBox runat="server" ID="groupCostVehicle1" Text="Vehicle">
  <p><label>Vehicle</label> <wx:UserControlContainer runat="server" ID="AssetControl_VEH" Applet="Welririx.AssetManagement.AssetControlApplet" Bind="VehicleInspectionCost.Vehicle" Popup="EventAssetPopupVeh" ChangeRule="OnVEHChange" /></p>
  <p><label>Vehicle type</label> <wx:EditBox runat="server" ID="editBoxVehicleType" Bind="VehicleInspectionCost.VehicleType.Code" /></p>
  <p><label>Current usage</label> <wx:EditBox runat="server" ID="ebVEHCurrentUsage" />
    <label>Total usage</label> <wx:EditBox runat="server" ID="editBoxTotalUsage" Bind="persist.HoursWorked" /></p>
  <p><label>Operator</label> <wx:EditBox runat="server" ID="editBoxOperator" Bind="VehicleInspectionCost.Operator.EmployeeID" /></p>
  <p><label>Quantity</label> <wx:EditBox runat="server" ID="editBoxQuantityUsed" Bind="VehicleInspectionCost.QuantityUsed" /></p>
  <p><label>Comments</label> <wx:EditBox runat="server" ID="editBoxComments" Bind="VehicleInspectionCost.Comments" /></p>
</wx:GroupBox>
<wx:GroupBox runat="server" ID="groupCostVehicle2" Text="Charge">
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
<wx:Grid runat="server" ID="gridVehicleUsage" Bind="VehicleInspectionCostCollection" CanEdit="true">
  <wx:GridColumn runat="server" ID="gcCostVehicleKey" Bind="CostKey" Hidden="true" />
  <wx:GridColumn runat="server" ID="gcCompKey" Bind="Vehicle.AssetKey" Hidden="true" />
  <wx:GridColumn runat="server" ID="gcVehicle" Bind="Vehicle.ID" HeaderText="Vehicle" Editable="true" Popup="EventAssetInlinePopupVeh" />
  <wx:GridColumn runat="server" ID="gcVehicleType" Bind="VehicleType.Code" HeaderText="Type" Editable="true" />
  <wx:GridColumn runat="server" ID="gcQuantityUsed" Bind="QuantityUsed" HeaderText="Quantity" Editable="true" />
  <wx:GridColumn runat="server" ID="gcRate" Bind="Rate" HeaderText="Rate" Editable="true" />
  <wx:GridColumn runat="server" ID="gcTotalCost" Bind="TotalCost" HeaderText="Total" />
  <wx:GridColumn runat="server" ID="gcChargeFrom" Bind="ChargeDateTime" HeaderText="From" Editable="true" />
  <wx:GridColumn runat="server" ID="gcChargeTo" Bind="ChargeDateTimeEnd" HeaderText="To" Editable="true" />
  <wx:GridColumn runat="server" ID="gcSourceBudgetNum" Bind="SourceBudgetKey.Code" HeaderText="Source budget" Editable="true" Popup="BudgetPopup" />
  <wx:GridColumn runat="server" ID="gcDestBudgetNum" Bind="DestinationBudgetKey.Code" HeaderText="Destination budget" Editable="true" Popup="BudgetPopup" />
  <wx:GridColumn runat="server" ID="gcComments" Bind="Comments" HeaderText="Comments" Editable="true" />
</wx:Grid>
