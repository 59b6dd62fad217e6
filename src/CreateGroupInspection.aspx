<%@ Page Language="C#" Inherits="Welririx.AssetManagement.CreateGroupInspection" %>
<html>
<head><title>Create group inspection</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBar" />
  <wx:GroupBox runat="server" ID="gbInspType" Text="Group inspection">
    <p><label>Description</label> <wx:EditBox runat="server" ID="ebDescription" Bind="GroupInspection.Description" /></p>
    <p><label>Asset type</label> <wx:DropDownBox runat="server" ID="ddbAssetType" Bind="GroupInspection.AssetType.AssetType" ChangeRule="OnAssetTypeSelect"><asp:ListItem Value="" Text="" /></wx:DropDownBox></p>
    <p><label>Inspection type</label> <wx:EditBox runat="server" ID="ebInspType" Popup="OnInspectionTypePopup" /></p>
    <p><label>Source</label> <wx:DropDownBox runat="server" ID="ddbInspSource" Bind="GroupInspection.InspectionSource"><asp:ListItem Value="GroupInspection" Text="Group inspection" /><asp:ListItem Value="Service" Text="Service" /></wx:DropDownBox></p>
  </wx:GroupBox>
  <wx:GroupBox runat="server" ID="gbComments" Text="Comments">
    <wx:HTMLComments runat="server" ID="HTMLComments1" Bind="GroupInspection.Comments" />
  </wx:GroupBox>
  <p>
    <wx:Button runat="server" ID="button1" Text="Next" Rule="OnGroupInspNext" />
    <wx:Button runat="server" ID="button2" Visible="false" />
    <wx:Button runat="server" ID="button3" Visible="false" />
    <wx:Button runat="server" ID="button4" Visible="false" />
  </p>
</form>
</body>
</html>
