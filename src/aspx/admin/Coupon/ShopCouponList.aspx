<%@ Page Language="C#" MasterPageFile="~/admin/MasterPage.master" AutoEventWireup="true" CodeFile="ShopCouponList.aspx.cs" Inherits="admin_Coupon_ShopCouponList" %>
<%@ Register Src="../Controls/FenYe.ascx" TagName="FenYe" TagPrefix="uc1" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:HyperLink ID="hy_add" runat="server" Text="添加优惠券" /> | <asp:HyperLink ID="hy_list" runat="server" Text="优惠券列表" />
<div>类型：<asp:DropDownList ID="DropCouponType" runat="server">
<asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="0">达到多少减多少</asp:ListItem><asp:ListItem Value="1">现金抵用券</asp:ListItem><asp:ListItem Value="2">折扣</asp:ListItem>
</asp:DropDownList>
名称：<asp:TextBox ID="Seach_Name" runat="server" />
<asp:RadioButtonList ID="RadIsShow" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="-1" Selected="True">全部</asp:ListItem><asp:ListItem Value="1">在售</asp:ListItem><asp:ListItem Value="0">不在售</asp:ListItem>
</asp:RadioButtonList>
<asp:CheckBox ID="chkEndTime" runat="server" Text="已过期的" />
<asp:Button ID="seach" runat="server" Text="搜 索" OnClick="seach_Click" /></div>
<div><asp:Button ID="BtnInsert" runat="server" Text="添 加" OnClick="BtnInsert_Click" />
<asp:Button ID="BtnEdit" runat="server" Text="修 改" OnClick="BtnEdit_Click" />
<asp:Button ID="btnAll" runat="server" Text="全 选" OnClick="BtnAll_Click" />
<asp:Button ID="btnInverse" runat="server" Text="反 选" OnClick="btnInverse_Click" />
<asp:Button ID="BtnIsShow" runat="server" Text="在 售" OnClick="BtnIsShow_Click" />
<asp:Button ID="BtnNoShow" runat="server" Text="停 售" OnClick="BtnNoShow_Click" />
<asp:Button ID="BtnDelete" runat="server" Text="删 除" OnClick="BtnDelete_Click" /></div>
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanged="DataGrid1_SelectedIndexChanged">
<SelectedItemStyle BackColor="#FFEEBB" />
<Columns>
<asp:TemplateColumn HeaderText="编号"><ItemTemplate><asp:CheckBox ID="ChkSelect" runat="server" /><asp:Literal ID="Uid" runat="server" Text='<%# Eval("CId") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="CouponName" HeaderText="优惠券名称" />
<asp:BoundColumn DataField="CouponType2" HeaderText="类型" />
<asp:TemplateColumn HeaderText="面值"><ItemTemplate><asp:Literal ID="LitFaceValue" runat="server" />
<asp:Literal ID="FaceValue" runat="server" Visible="false" Text='<%# Eval("FaceValue") %>' /><asp:Literal ID="CouponType" runat="server" Visible="false" Text='<%# Eval("CouponType") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="CountInt" HeaderText="总张数" />
<asp:BoundColumn DataField="UsedInt" HeaderText="已使用" />
<asp:BoundColumn DataField="byNum" HeaderText="已兑换" />
<asp:BoundColumn DataField="buyInt" HeaderText="所需积分" />
<asp:TemplateColumn HeaderText="券号"><ItemTemplate><%# Eval("Noprefix") %><%# Eval("BeganNum") %> - <%# Eval("Noprefix") %><%# Eval("EndNum") %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="isShow" HeaderText="在售" />
<asp:BoundColumn DataField="EndTime" HeaderText="有效期至" DataFormatString="{0:yyyy-MM-dd}" />
<asp:ButtonColumn CommandName="Select" Text="选择" />
</Columns>
</asp:DataGrid>
<uc1:FenYe ID="FenYe1" runat="server" />
</asp:Content>
