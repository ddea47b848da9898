<%@ Page Language="C#" AutoEventWireup="false" Inherits="Cam.WebForm1" %>
<html>
<body>
    <asp:Image id="Image1" runat="server" />
</body>
</html>
