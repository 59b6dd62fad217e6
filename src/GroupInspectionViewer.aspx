<%@ Page Language="C#" Inherits="Welririx.AssetManagement.GroupInspectionViewer" %>
<html>
<head><title>Group inspection</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="NavigationBar1" />
  <p><label>Description</label> <wx:EditBox runat="server" ID="ebDescription" Bind="GroupInspection.Description" /></p>
  <p><label>Group key</label> <wx:EditBox runat="server" ID="ebGroupKey" Bind="GroupInspection.GroupInspectionKey" Enabled="false" /></p>
  <p><label>Asset type</label> <wx:EditBox runat="server" ID="ebAssetType" Bind="GroupInspection.AssetType.FullDisplayName" Enabled="false" /></p>
  <p><label>Source</label> <wx:EditBox runat="server" ID="ebInspSource" Bind="GroupInspection.InspectionSource" Enabled="false" /></p>
  <p><label>Inspection type</label> <wx:EditBox runat="server" ID="ebInspType" Enabled="false" /></p>
  <p>
    <wx:Button runat="server" ID="button1" Text="Save" Rule="UpdateRule" />
    <wx:Button runat="server" ID="button2" Text="Close" Rule="CloseRule" />
  </p>
  <wx:GroupBox runat="server" ID="btnAction" Text="Actions">
    <wx:MenuCommand runat="server" ID="mcBulkUpdate" Text="Bulk update" Rule="OnUpdateInspections" />
    <wx:MenuCommand runat="server" ID="mcDistCostByCount" Text="Distribute costs by count" Rule="OnDistributeCostByCount" />
    <wx:MenuCommand runat="server" ID="mcDistCostByLength" Text="Distribute costs by length" Rule="OnDistributeCostByLength" />
    <wx:MenuCommand runat="server" ID="mcDistCostByArea" Text="Distribute costs by area" Rule="OnDistributeCostByArea" />
    <wx:MenuCommand runat="server" ID="mcAddNewItem" Text="Add resource usage" Rule="AddResourceUsage" />
  </wx:GroupBox>
  <wx:TabPane runat="server" ID="tpGroupInspection">
    <wx:TabPage runat="server" ID="tpgInsp" Text="Inspections" Rule="Swap_Inspections" />
    <wx:TabPage runat="server" ID="tpgComments" Text="Comments" Rule="Swap_Comments" />
    <wx:TabPage runat="server" ID="tpgUsage" Text="Usage" Rule="SwapRule_Usage" />
  </wx:TabPane>
</form>
</body>
</html>
