<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>Delete group inspections</title></head>
<body>
<form runat="server">
  <p>Delete <wx:Label runat="server" ID="lblCount" /> group inspection(s)?</p>
  <p><wx:Label runat="server" ID="lblUsage" Text="Some of them have resource usage recorded." /></p>
  <p>
    <wx:Button runat="server" ID="btnDetachAndClose" Text="Detach and close" Rule="DetachAndCloseRule" />
    <wx:Button runat="server" ID="btnDetachOnly" Text="Detach only" Rule="DetachOnlyRule" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Rule="OnDeleteConfirmCancel" />
  </p>
</form>
</body>
</html>
