<%@ Page Language="C#" Inherits="Welririx.AssetManagement.CreateGroupInspectionSaved" %>
<html>
<head><title>Group inspection saved</title></head>
<body>
<form runat="server">
  <wx:NavigationBar runat="server" ID="navBar" />
  <wx:GroupBox runat="server" ID="gbInspType" Text="Group inspection saved">
    <p><wx:TextTemplate runat="server" ID="TextTemplate1" Text="The group inspection was saved with number" />
      <wx:Label runat="server" ID="label1" Bind="GroupInspection.GroupInspectionKey" />.</p>
  </wx:GroupBox>
  <p>
    <wx:Button runat="server" ID="button1" Text="Open in viewer" Rule="OpenInfoviewer" />
    <wx:Button runat="server" ID="button2" Visible="false" />
    <wx:Button runat="server" ID="button3" Visible="false" />
    <wx:Button runat="server" ID="button4" Visible="false" />
  </p>
</form>
</body>
</html>
