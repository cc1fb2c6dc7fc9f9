<%@ Page Language="C#" MasterPageFile="~/admin/MasterPage.master" AutoEventWireup="true" ValidateRequest="false" CodeFile="AddShopCoupon.aspx.cs" Inherits="admin_Coupon_AddShopCoupon" %>
<%@ Register Src="../Controls/CurrTool.ascx" TagName="CurrTool" TagPrefix="uc1" %>
<%@ Register Src="../Controls/CurrImage.ascx" TagName="CurrImage" TagPrefix="uc1" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<script type="text/javascript">
function onlyNumAndD(o) { o.value = o.value.replace(/[^\d.]/g, ""); }
</script>
<uc1:CurrTool ID="CurrTool1" runat="server" Title="添加优惠券" />
<asp:HyperLink ID="hy_add" runat="server" Text="添加优惠券" /> | <asp:HyperLink ID="hy_list" runat="server" Text="优惠券列表" />
<uc1:CurrImage ID="CurrImage1" runat="server" Title="添加优惠券信息" />
<table>
<tr><td>优惠券名称：</td><td><asp:TextBox ID="txtCouponName" runat="server" /></td></tr>
<tr><td>优惠券类型：</td><td><asp:DropDownList ID="DropCouponType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropCouponType_SelectedIndexChanged">
<asp:ListItem Value="0">达到多少减多少</asp:ListItem><asp:ListItem Value="1">现金抵用券</asp:ListItem><asp:ListItem Value="2">折扣</asp:ListItem>
</asp:DropDownList></td></tr>
<tr id="trCouponType" runat="server"><td>满/送：</td><td><asp:Literal ID="LitCouponType" runat="server" />
<asp:Button ID="butMianZ" runat="server" Text="多一行" OnClick="butMianZ_Click" /> <asp:Button ID="butMianZ2" runat="server" Text="少一行" OnClick="butMianZ2_Click" /></td></tr>
<tr id="trFaceValue" runat="server"><td>优惠券面值：</td><td><asp:TextBox ID="txtFaceValue" runat="server" onkeyup="onlyNumAndD(this)" />（折扣：0.85 为 8.5 折）</td></tr>
<tr><td>发行总张数：</td><td><asp:TextBox ID="txtCountInt" runat="server" /></td></tr>
<tr><td>兑换所需积分：</td><td><asp:TextBox ID="txtbuyInt" runat="server" /></td></tr>
<tr><td>有效时间：</td><td><asp:TextBox ID="txtEndTime" runat="server" />（年数，0 为永久，或日期如 2027-12-31）</td></tr>
<tr><td>在售：</td><td><asp:CheckBox ID="chkIsShow" runat="server" /></td></tr>
<tr><td>备注：</td><td><asp:TextBox ID="txtbeizhu" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td></td><td><asp:Button ID="BtnArchive" runat="server" Text="存 档" OnClick="BtnArchive_Click" /> <asp:Button ID="BtnLeave" runat="server" Text="返 回" OnClick="BtnLeave_Click" /></td></tr>
</table>
</asp:Content>
