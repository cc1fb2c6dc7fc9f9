<%@ Control Language="C#" ClassName="CurrImage" %>
<script runat="server">public string Title { get; set; }</script>
<h3><%= Title %></h3>
