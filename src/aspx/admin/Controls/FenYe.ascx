<%@ Control Language="C#" AutoEventWireup="true" CodeFile="FenYe.ascx.cs" Inherits="admin_Controls_FenYe" %>
<div>共 <%= Count %> 条，第 <%= PageIndex + 1 %> 页：<asp:Repeater ID="RepPage" runat="server" OnItemCommand="RepPage_ItemCommand"><ItemTemplate>
<asp:LinkButton runat="server" Text='<%# (int)Container.DataItem + 1 %>' CommandArgument='<%# Container.DataItem %>' /></ItemTemplate></asp:Repeater></div>
