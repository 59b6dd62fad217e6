<%@ Control Language="C#" Inherits="Welririx.AssetManagement.GroupInspViewer_Comments" %>
<p><label>Comments</label></p>
<wx:HTMLComments runat="server" ID="HTMLComments1" Bind="GroupInspection.Comments" />
