<%@ Control Language="C#" %>
<wx:GroupBox runat="server" ID="groupCostJobClass1" Text="Labor by job class">
  <wx:EditBox runat="server" ID="editboxEmployee" Visible="false" />
  <p><label>Job class</label> <wx:EditBox runat="server" ID="editboxJobClassification" Bind="LaborInspectionCost.JobClassification.Code" Moniker="Welririx.Resources.JobClassification" Popup="OpenJobClassPopup" /></p>
  <p><label>Pay type</label> <wx:EditBox runat="server" ID="editboxPayType" Bind="persist.PayType.Code" /></p>
  <p><label>Hours worked</label> <wx:EditBox runat="server" ID="editboxHoursWorked" Bind="LaborInspectionCost.HoursWorked" /></p>
  <p><label>Rate</label> <wx:EditBox runat="server" ID="ebRate" Bind="persist.Rate" /></p>
  <p><label>Charge from</label> <wx:EditBox runat="server" ID="editboxChargeFrom" Bind="persist.ChargeDateTime" Required="true" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxChargeTo" Bind="persist.ChargeDateTimeEnd" /></p>
  <p><label>Work from</label> <wx:EditBox runat="server" ID="editboxWorkFrom" Bind="persist2.ChargeDateTime" Format="HH:mm" />
    <label>to</label> <wx:EditBox runat="server" ID="editboxWorkTo" Bind="persist2.ChargeDateTimeEnd" Format="HH:mm" /></p>
  <p><label>Comments</label> <wx:EditBox runat="server" ID="editboxComments" Bind="LaborInspectionCost.Comments" /></p>
  <p><wx:Label runat="server" ID="lblSourceBudgetNum" Text="Source budget" />
    <wx:UserControlContainer runat="server" ID="uccSourceBudgetNum" Applet="Welririx.Resources.BudgetNumberControlApplet" Bind="persist.SourceBudgetKey" /></p>
  <p><wx:Label runat="server" ID="lblDestBudgetNum" Text="Destination budget" />
    <wx:UserControlContainer runat="server" ID="uccDestBudgetNum" Applet="Welririx.Resources.BudgetNumberControlApplet" Bind="persist.DestinationBudgetKey" /></p>
</wx:GroupBox>
<wx:Grid runat="server" ID="gridJobClassUsage" Bind="LaborInspectionCostCollection" CanEdit="true">
  <wx:GridColumn runat="server" ID="gcEmployee" Bind="Employee.EmployeeID" HeaderText="Employee" Editable="true" />
  <wx:GridColumn runat="server" ID="gcJobClass" Bind="JobClassification.Code" HeaderText="Job class" Editable="true" />
  <wx:GridColumn runat="server" ID="gcPayType" Bind="PayType.Code" HeaderText="Pay type" Editable="true" />
  <wx:GridColumn runat="server" ID="gcHoursWorked" Bind="HoursWorked" HeaderText="Hours" Editable="true" />
  <wx:GridColumn runat="server" ID="gcRate" Bind="Rate" HeaderText="Rate" />
  <wx:GridColumn runat="server" ID="gcChargeFrom" Bind="ChargeDateTime" HeaderText="From" Editable="true" />
  <wx:GridColumn runat="server" ID="gcChargeTo" Bind="ChargeDateTimeEnd" HeaderText="To" Editable="true" />
  <wx:GridColumn runat="server" ID="gcSourceBudgetNum" Bind="SourceBudgetKey.Code" HeaderText="Source budget" />
  <wx:GridColumn runat="server" ID="gcDestBudgetNum" Bind="DestinationBudgetKey.Code" HeaderText="Destination budget" />
  <wx:GridColumn runat="server" ID="gcComments" Bind="Comments" HeaderText="Comments" />
</wx:Grid>
