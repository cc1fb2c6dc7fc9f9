<%@ Control Language="C#" ClassName="CurrTool" %>
<script runat="server">public string Title { get; set; }</script>
<div>当前位置：优惠券管理 &gt; <%= Title %></div>
