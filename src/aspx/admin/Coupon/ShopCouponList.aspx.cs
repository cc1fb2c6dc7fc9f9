/*
 * Lists shop coupons in a grid paged by FenYe1 and filters them by expired or current status plus
 * optional search fields. Before rendering, each row's face-value cell is filled according to its
 * type. Checkbox actions hide, show or delete the ticked coupons and then rerun the search so the
 * grid is rebuilt with the same filters. Edit opens AddShopCoupon.aspx with the id of the grid's
 * selected row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SengGuipin;
using mttShopBL;

public partial class admin_Coupon_ShopCouponList : conn
{
    clsCookie cookie = new clsCookie();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!UserRight("Coupon/ShopCouponList.aspx"))
        {
            Response.Redirect("../FrameMain.aspx?Err=2");
        }
        if (!IsPostBack)
        {
            hy_add.NavigateUrl = "AddShopCoupon.aspx";
            hy_list.NavigateUrl = "ShopCouponList.aspx";
            ShowList("");

            // Attaches a confirm prompt to the delete button once, on first load.
            clsJavaScript.ShowConfirm(BtnDelete, "确认删除！\\n删除后数据将不可恢复");
        }
    }
    /// <summary>
    /// Runs after the event handlers, so grids rebuilt by searches or actions are formatted too.
    /// Type 1 shows the value as is, and type 2 shows it times ten with one decimal plus the
    /// discount suffix: 0.85 gives "8.5折".
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        for (int i = 0; i < DataGrid1.Items.Count;i++ )
        {
            Literal LitFaceValue = (Literal)DataGrid1.Items[i].FindControl("LitFaceValue");
            Literal FaceValue = (Literal)DataGrid1.Items[i].FindControl("FaceValue");
            Literal CouponType = (Literal)DataGrid1.Items[i].FindControl("CouponType");
            Literal Uid = (Literal)DataGrid1.Items[i].FindControl("Uid");

            LitFaceValue.Text = "";
            if (CouponType.Text == "1")
            {
                LitFaceValue.Text = FaceValue.Text;
            }
            else if (CouponType.Text == "2")
            {
                LitFaceValue.Text = (Convert.ToDouble(FaceValue.Text) * 10).ToString("0.0") + "折";
            }
            else
            {
                // Other types list every stored reach and reduce pair, one per line, e.g.
                // "满100送20".
                DataTable dtb = BLCouponType.getDtb("GetTypeTn", "WHERE Cpid=" + Uid.Text, "reachInt,reduceInt");

                if (dtb == null)
                {
                    return;
                }
                if (dtb.Rows.Count > 0)
                {
                    for (int j = 0; j < dtb.Rows.Count; j++)
                    {
                        LitFaceValue.Text += "满" + dtb.Rows[j]["reachInt"].ToString() + "送" + dtb.Rows[j]["reduceInt"].ToString();
                        if (j < dtb.Rows.Count - 1)
                        {
                            LitFaceValue.Text += "<br />";
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets up the pager for table shopCoupon. The ticked chkEndTime box shows coupons whose
    /// EndTime is before now, and otherwise those ending after now. Extra filters from seach_Click
    /// are appended before the order clause.
    /// </summary>
    private void ShowList(string strWhere)
    {
        FenYe1.CkeFrist = "ShopCouponList";
        FenYe1.GridName = "DataGrid1";
        FenYe1.MasterName = "contentplaceholder1";

        FenYe1.IsMaster = 1;
        string strWhe = " WHERE 1 = 1 ";

        if (chkEndTime.Checked)
        {
            strWhe += " AND EndTime<'" + DateTime.Now + "' ";
        }
        else
        {
            strWhe += " AND EndTime>'" + DateTime.Now + "' ";
        }

        strWhe += strWhere;
        FenYe1.Where = strWhe + " ORDER BY Cid DESC";
        FenYe1.TableName = "shopCoupon";

        // Adds text labels for the type codes 0, 1 and any other, and for isShow 1.
        string ShowFile = "CId,CouponName,FaceValue,CountInt,UsedInt,byNum,buyInt,Noprefix,BeganNum,case CouponType when 0 then '达到多少减多少' when 1 then '现金抵用券' else '折扣' end as CouponType2,CouponType,EndNum,beizhu,case isShow when 1 then '在售' else '' end as isShow,EndTime,upTime,ShopTime";
        FenYe1.ArrFile = ShowFile;
        // Total rows come from the same filter so the pager count matches the grid.
        FenYe1.Count = Convert.ToInt32(clsCommon.CountTable("UserInfoCountTn", FenYe1.TableName, strWhe, "Cid"));
        FenYe1.Type = 5;
        FenYe1.dataBind();
        // Action buttons are enabled only when the page has rows.
        if (DataGrid1.Items.Count > 0)
        {
            BtnEdit.Enabled = true;
            btnAll.Enabled = true;
            BtnDelete.Enabled = true;
            btnInverse.Enabled = true;
        }
        else
        {
            BtnEdit.Enabled = false;
            btnAll.Enabled = false;
            BtnDelete.Enabled = false;
            btnInverse.Enabled = false;
        }
    }
    /// <summary>
    /// "-1" type means any type, and a selected first radio item means any visibility. Name text
    /// has single quotes doubled before it goes into the LIKE pattern.
    /// </summary>
    protected void seach_Click(object sender, EventArgs e)
    {
        string strWhere = " ";
        if (DropCouponType.SelectedValue != "-1")
        {
            strWhere += " AND CouponType=" + DropCouponType.SelectedValue;
        }

        if (Seach_Name.Text != "")
        {
            strWhere += " AND CouponName LIKE '%" + Seach_Name.Text.Replace("'", "''") + "%'";
        }
        if (!(RadIsShow.Items[0].Selected))
        {
            strWhere += " AND IsShow=" + RadIsShow.SelectedValue;
        }
        ShowList(strWhere);
    }

    protected void BtnAll_Click(object sender, EventArgs e)//全选
    {
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            idDel.Checked = true;

        }
    }
    protected void btnInverse_Click(object sender, EventArgs e) //反选

    {
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            if (idDel.Checked)
            {
                idDel.Checked = false;
            }

            else
            {
                idDel.Checked = true;
            }

        }
    }
    protected void BtnInsert_Click(object sender, EventArgs e)
    {
        Response.Redirect("AddShopCoupon.aspx");
    }
    /// <summary>
    /// Edit uses the grid's selected row, not the checkboxes.
    /// </summary>
    protected void BtnEdit_Click(object sender, EventArgs e)
    {
        if (DataGrid1.SelectedItem == null)
        {
            clsJavaScript.Show("请选择需要操作的项！");
            return;
        }
        Response.Redirect("AddShopCoupon.aspx?up=" + UId);
    }
    protected void BtnNoShow_Click(object sender, EventArgs e)
    {
        if (!blChoose())
        {
            return;
        }
        // Ticked ids are joined with trailing commas and the last comma is cut: ids 5 and 9 give "
        // WHERE Cid in (5,9)". blChoose has already ensured at least one id.
        string strWhere = " WHERE Cid in (";
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            if (idDel.Checked)
            {
                Literal Uid = (Literal)DataGrid1.Items[i].FindControl("Uid");
                strWhere += Uid.Text + ",";
            }
        }
        strWhere = strWhere.Substring(0, strWhere.Length - 1);
        strWhere += ")";

        Md_shopCoupon entlev = new Md_shopCoupon();
        // The entity carries isShow false and is passed with the id list to BLshopCoupon.Update.
        entlev.isShow = false;
        BLshopCoupon.Update(entlev, strWhere);
        seach_Click(sender, e);
    }
    protected void BtnIsShow_Click(object sender, EventArgs e)
    {
        if (!blChoose())
        {
            return;
        }
        string strWhere = " WHERE Cid in (";
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            if (idDel.Checked)
            {
                Literal Uid = (Literal)DataGrid1.Items[i].FindControl("Uid");
                strWhere += Uid.Text + ",";
            }
        }
        strWhere = strWhere.Substring(0, strWhere.Length - 1);
        strWhere += ")";

        Md_shopCoupon entlev = new Md_shopCoupon();
        entlev.isShow = true;
        BLshopCoupon.Update(entlev, strWhere);
        seach_Click(sender, e);
    }
    /// <summary>
    /// Removes the detail codes and threshold rows of the ticked coupons before the coupon rows
    /// themselves.
    /// </summary>
    protected void BtnDelete_Click(object sender, EventArgs e)
    {
        if (!blChoose())
        {
            return;
        }
        string strIn = "";
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            if (idDel.Checked)
            {
                Literal Uid = (Literal)DataGrid1.Items[i].FindControl("Uid");
                strIn += Uid.Text + ",";
            }
        }
        strIn = " in (" + strIn.Substring(0, strIn.Length - 1) + ")";

        BLdetailCoupon.Delete(" WHERE CpId" + strIn);
        BLCouponType.Delete(" WHERE CpId" + strIn);
        BLshopCoupon.Delete(" WHERE Cid" + strIn);
        seach_Click(sender, e);
    }
    /// <summary>
    /// Reads the hidden id of the selected row; BtnEdit_Click checks SelectedItem for null before
    /// using it.
    /// </summary>
    protected string UId
    {//选中某个
        get
        {
            Literal Uid = (Literal)DataGrid1.SelectedItem.FindControl("Uid");
            return Uid.Text;
        }
    }
    protected void DataGrid1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Passes the selected index to clsCookie.AddCkeSession under the key "CouponListSelect".
        cookie.AddCkeSession("CouponListSelect", DataGrid1.SelectedIndex.ToString());
    }
    /// <summary>
    /// Returns true when any row is ticked, and shows a prompt otherwise.
    /// </summary>
    protected bool blChoose()//判断是否有选中
    {
        bool blChecked = false;
        for (int i = 0; i < DataGrid1.Items.Count; i++)
        {
            CheckBox idDel = (CheckBox)DataGrid1.Items[i].FindControl("ChkSelect");
            if (idDel.Checked)
            {
                blChecked = true;
            }

        }
        if (!blChecked)
        {
            clsJavaScript.Show("请选择需要操作的项！");
        }
        return blChecked;
    }
}
