<%@ Page Language="C#" %>
<html>
<body>
<p>Product id: <%= Server.HtmlEncode(Request.QueryString["id"]) %></p>
<p>x: <%= Server.HtmlEncode(Request.QueryString["x"]) %></p>
</body>
</html>
