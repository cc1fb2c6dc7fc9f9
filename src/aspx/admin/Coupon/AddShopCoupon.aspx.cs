/*
 * Runs an admin form that creates a shop coupon, or edits one when the "Up" query value parses to
 * a non-zero id. On first load it fills the form from the stored record, shows either the
 * threshold rows or the face-value row for the chosen type, and renders the threshold input rows.
 * Saving validates the form and turns the end-time text into a date. It then picks a six-digit
 * number block and a unique date-based prefix, and inserts or updates the coupon. Last, it
 * replaces the coupon's threshold rows and its batch of detail codes. The static Num holds how
 * many threshold rows are drawn, and the add and remove buttons change it.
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
public partial class admin_Coupon_AddShopCoupon : conn
{
    clsCookie cookie = new clsCookie();
    /// <summary>
    /// Number of threshold rows MianZlist renders. Being static, it keeps its value across
    /// postbacks and is shared by every request in the process; it starts at 1, and butMianZ2_Click
    /// never lowers it below 1.
    /// </summary>
    public static int Num = 1;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(url) ends the response by default, so users without the right never
        // reach the form code.
        if (!UserRight("Coupon/AddShopCoupon.aspx"))
        {
            Response.Redirect("../FrameMain.aspx?Err=2");
        }
        if (!IsPostBack)
        {
            // A non-zero id means edit mode, so the stored coupon is loaded and the titles are
            // changed.
            if (strUid != "0")
            {
                showList();
                CurrTool1.Title = "修改优惠券";
                CurrImage1.Title = "修改优惠券信息";
            }
            showMianZ();
            MianZlist();
            hy_add.NavigateUrl = "AddShopCoupon.aspx";
            hy_list.NavigateUrl = "ShopCouponList.aspx";
        }
    }
    /// <summary>
    /// Missing or non-numeric input gives "0", which means a new coupon; Convert.ToInt32(null)
    /// returns 0. Example: "Up=007" gives "7", and "Up=12abc" throws and gives "0".
    /// </summary>
    public string strUid
    {
        get
        {
            string id = Request.QueryString["Up"];
            try
            {
                id = Convert.ToInt32(id).ToString();
            }
            catch
            {
                id = "0";
            }
            return id;
        }
    }
    /// <summary>
    /// Every check runs even after one fails, so several messages can be queued; the result is
    /// false if any check failed.
    /// </summary>
    protected bool blYanz()
    {
        bool blPass = true;
        if (txtCouponName.Text.Trim() == "")
        {
            clsJavaScript.Show("优惠券名称不能为空！");
            blPass = false;
        }

        // Type "0" is the threshold type. All threshold inputs share one name, so the posted value
        // is comma-joined, and "100,,300" fails on its empty middle entry.
        if (DropCouponType.SelectedValue == "0")
        {
            foreach (string strvalue in strreachInt.Split(','))
            {
                if (strvalue == "")
                {
                    clsJavaScript.Show("满多少输入框不能为空!");
                    blPass = false;
                }
            }
            foreach (string strvalue in strreduceInt.Split(','))
            {
                if (strvalue == "")
                {
                    clsJavaScript.Show("送多少输入框不能为空!");
                    blPass = false;
                }
            }
        }
        else if (txtFaceValue.Text == "")
        {
            clsJavaScript.Show("优惠券面值不能为空！");
            blPass = false;
        }

        if (txtCountInt.Text == "")
        {
            clsJavaScript.Show("发行总张数不能为空！");
            blPass = false;
        }
        else if (Convert.ToInt32(txtCountInt.Text) > 10000)
        {
            clsJavaScript.Show("一次性发行的总张数不要超过1万");
            blPass = false;
        }
        if (txtbuyInt.Text == "")
        {
            clsJavaScript.Show("兑换所需要的积分数不能为空！");
            blPass = false;
        }
        if (txtEndTime.Text.Trim() == "")
        {
            clsJavaScript.Show("有效时间不能为空！");
            blPass = false;
        }

        return blPass;
    }
    /// <summary>
    /// Comma-joined values of every posted input named reachInt, one per row MianZlist drew.
    /// </summary>
    protected string strreachInt
    {
        get
        {
            return Request.Form["reachInt"];
        }
    }
    protected string strreduceInt
    {
        get
        {
            return Request.Form["reduceInt"];
        }
    }
    /// <summary>
    /// Loads the coupon by Cid and URL-decodes each text field. It selects the type item whose
    /// value equals the stored CouponType and formats the end date.
    /// </summary>
    protected void showList()
    {
        string strwhere = " WHERE Cid=" + strUid;
        DataTable dtb = BLshopCoupon.getDtb("UpdateTn", strwhere, "*");
        if (dtb == null)
        {
            return;
        }
        if (dtb.Rows.Count > 0)
        {
            txtCouponName.Text = Server.UrlDecode(dtb.Rows[0]["CouponName"].ToString());
            txtFaceValue.Text = Server.UrlDecode(dtb.Rows[0]["FaceValue"].ToString());
            txtCountInt.Text = Server.UrlDecode(dtb.Rows[0]["CountInt"].ToString());
            txtbuyInt.Text = Server.UrlDecode(dtb.Rows[0]["buyInt"].ToString());
            txtbeizhu.Text = Server.UrlDecode(dtb.Rows[0]["beizhu"].ToString());
            for (int i = 0; i < DropCouponType.Items.Count; i++)
            {
                if (DropCouponType.Items[i].Value == dtb.Rows[0]["CouponType"].ToString())
                {
                    DropCouponType.Items[i].Selected = true;
                }
                else
                {
                    DropCouponType.Items[i].Selected = false;
                }
            }
            // The bool column is compared through its ToString form, "True".
            if (dtb.Rows[0]["IsShow"].ToString() == "True")
            {
                chkIsShow.Checked = true;
            }
            else
            {
                chkIsShow.Checked = false;
            }
            txtEndTime.Text = clsCommon.strDate(Convert.ToDateTime(dtb.Rows[0]["EndTime"].ToString()));
            // A positive byNum means copies were sold, so saving is switched off for this coupon.
            int byNum = Convert.ToInt32(dtb.Rows[0]["byNum"].ToString());
            if (byNum > 0)
            {
                BtnArchive.Enabled = false;
                BtnArchive.Text = "此优惠券已卖出，不允许更改";
            }
        }
    }
    protected void BtnArchive_Click(object sender, EventArgs e)
    {
        BtnArchive.Enabled = false;
        BtnArchive.Text = "请稍等..";
        if (!blYanz())
        {
            BtnArchive.Enabled = true;
            BtnArchive.Text = "存 档";
            return;
        }
        Md_shopCoupon entlev = new Md_shopCoupon();

        // DateTime.MinValue acts as the "not set" marker; it stays so when parsing fails or the
        // year count is not positive.
        DateTime time = new DateTime();
        // "0" means no expiry and maps to 3000-01-01. A positive integer n means n years from now,
        // e.g. "2" gives now plus two years; "-1" parses but leaves the marker, so the check below
        // rejects it.
        if (txtEndTime.Text.Trim() == "0")
        {
            time = Convert.ToDateTime("3000-01-01");
        }
        else
        {
            try
            {
                int years = Convert.ToInt32(txtEndTime.Text);
                if (years > 0)
                {
                    time = DateTime.Now.AddYears(years);
                }
            }
            catch
            {
                try
                {
                    time = Convert.ToDateTime(txtEndTime.Text);
                }
                catch
                {
                    clsJavaScript.Show("有效时间输入错误");
                }
            }
        }
        if (time == new DateTime())
        {
            clsJavaScript.Show("有效时间输入错误");
            BtnArchive.Enabled = true;
            BtnArchive.Text = "存 档";
            return;
        }
        entlev.EndTime = time;
        entlev.isShow = chkIsShow.Checked;
        entlev.beizhu = clsCommon.FilterHTML(txtbeizhu.Text);
        entlev.buyInt = Convert.ToDouble(txtbuyInt.Text);
        entlev.CountInt = Convert.ToInt32(txtCountInt.Text);
        entlev.CouponName = txtCouponName.Text;
        string chars = "";
        string noprefix = "";


        // Random six-digit start of the code block. If the block would pass 999999, it is moved
        // down by the count: Beg 999500 with 1000 codes gives 1000500, so Beg becomes 998500 and
        // End 999499.
        chars = conn.strRand(6);//开头
        int Beg = Convert.ToInt32(chars);
        if (Beg + Convert.ToInt32(txtCountInt.Text) > 999999)
        {
            Beg = Beg - Convert.ToInt32(txtCountInt.Text);
        }
        int End = Beg + Convert.ToInt32(txtCountInt.Text) - 1;
        string strBeg = "";
        string strEnd = "";
        // Left-pads to six digits, e.g. 42 becomes "000042".
        if (Beg.ToString().Length < 6)
        {
            for (int i = 6; i > Beg.ToString().Length; i--)
            {
                strBeg += "0";
            }
        }
        strBeg += Beg.ToString();
        if (End.ToString().Length < 6)
        {
            for (int i = 6; i > End.ToString().Length; i--)
            {
                strEnd += "0";
            }
        }
        strEnd += End.ToString();

        entlev.BeganNum = strBeg;
        entlev.EndNum = strEnd;

        string[] today = clsCommon.strDate().Split('-');

        // Redraws the random middle part until no stored coupon has the same Noprefix; a null
        // lookup aborts the save with the button restored.
        bool blfor = true;//如果出现重复的优惠券，重新生成
        while (blfor)
        {
            chars = conn.strRand(6);
            // Prefix is the first date part, six random characters, then the second and third
            // parts of clsCommon.strDate().
            noprefix = today[0] + chars + today[1] + today[2];
            string strwhere = " WHERE Noprefix='" + noprefix + "'";
            DataTable dtb = BLshopCoupon.getDtb("tiejt", strwhere, "Cid");
            if (dtb == null)
            {
                BtnArchive.Enabled = true;
                BtnArchive.Text = "存 档";
                return;
            }
            if (dtb.Rows.Count == 0)
            {
                blfor = false;
            }
        }

        entlev.Noprefix = noprefix;
        entlev.upTime = DateTime.Now;
        entlev.CouponType = Convert.ToInt32(DropCouponType.SelectedValue);
        // Face value is only taken for non-threshold types, since threshold coupons hide that row.
        if (DropCouponType.SelectedValue != "0")
        {
            entlev.FaceValue = Convert.ToDouble(txtFaceValue.Text);
        }
        if (strUid == "0")
        {
            BLshopCoupon.Insert(entlev);
        }
        else
        {
            BLshopCoupon.Update(entlev, " WHERE Cid=" + strUid);
        }

        // Cid of the saved coupon; for an insert it is read as the highest Cid. It stays "0" if
        // nothing is found, which skips the child-row steps below.
        string str = "0";
        if (strUid == "0")
        {
            DataTable dtbnow = BLshopCoupon.getDtb("GetOrderIdTn", "order by Cid desc limit 1", "Cid");
            if (dtbnow != null && dtbnow.Rows.Count > 0)
            {
                str = dtbnow.Rows[0][0].ToString();
            }
        }
        else
        {
            str = strUid;
        }

        if (str != "0")//删除优惠券类型
        {
            // Old threshold rows are removed first so an edit replaces the list instead of
            // appending to it.
            BLCouponType.Delete("WHERE CpId=" + str);
        }

        if (str != "0" && DropCouponType.SelectedValue == "0")
        {
            // Reach and reduce values are paired by position, and the loop runs once per reduce
            // value.
            string[] strr = strreachInt.Split(',');
            string[] strred = strreduceInt.Split(',');
            for (int i = 0; i < strred.Length; i++)
            {
                Md_CouponType en = new Md_CouponType();
                en.CpId = Convert.ToInt32(str);
                en.reachInt = Convert.ToDouble(strr[i]);
                en.reduceInt = Convert.ToDouble(strred[i]);
                BLCouponType.Insert(en);
            }
        }

        //批量添加
        //例如要添加4个优惠券。编号为100000-100003；那么循环要从100000到100003。

        string strInsert = "";
        // Each code is the prefix plus the six-digit padded number, e.g. prefix P, Beg 42, 3 codes
        // gives P000042, P000043, P000044.
        if (str != "0")
        {
            for (int i = Beg; i <= End; i++)
            {
                Md_detailCoupon m = new Md_detailCoupon();
                string strVal = "";
                if (i.ToString().Length < 6)
                {
                    for (int j = 6; j > i.ToString().Length; j--)
                    {
                        strVal += "0";
                    }
                }
                strVal += i.ToString();
                strVal = noprefix + strVal;
                m.CpId = Convert.ToInt32(str);
                m.DCode = strVal;
                // The text returned by each Insert call is collected into one newline-joined batch
                // for clsSqlConn.SQLNotReturn below.
                strInsert += BLdetailCoupon.Insert(m, true) + "\n";
            }
        }
        if (strInsert != "")
        {
            // The coupon's previous codes are deleted just before the new batch runs, so every
            // save regenerates the whole set.
            BLdetailCoupon.Delete("WHERE CpId=" + str);
            clsSqlConn.SQLNotReturn(strInsert);
        }

        BtnArchive.Enabled = true;
        BtnArchive.Text = "存 档";
        // After a new insert strUid is "0", so the redirect opens a blank form; ASP.NET query keys
        // are case-insensitive, so "up" matches "Up".
        clsJavaScript.ShowAndRedirect("操作优惠券成功!", "AddShopCoupon.aspx?up=" + strUid);

    }
    protected void BtnLeave_Click(object sender, EventArgs e)
    {
        Response.Redirect("ShopCouponList.aspx");
    }
    protected void butMianZ_Click(object sender, EventArgs e)
    {
        Num += 1;
        MianZlist();
    }
    protected void butMianZ2_Click(object sender, EventArgs e)
    {
        if (Num > 1)
        {
            Num -= 1;
            MianZlist();
        }
    }
    protected void DropCouponType_SelectedIndexChanged(object sender, EventArgs e)
    {
        showMianZ();
    }
    /// <summary>
    /// New coupons and postbacks rebuild Num rows from the posted values through strForm, so typed
    /// numbers survive the add and remove buttons. On the first load of a stored threshold coupon,
    /// the rows and Num come from its stored reach and reduce pairs.
    /// </summary>
    protected void MianZlist()
    {
        LitCouponType.Text = "";
        if (strUid == "0")
        {
            for (int i = 1; i <= Num; i++)
            {
                LitCouponType.Text += "<div>&nbsp;满<input type=\"text\" value=\"" + strForm(strreachInt, i) + "\" name=\"reachInt\" id=\"reachInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" />送<input type=\"text\" value=\"" + strForm(strreduceInt, i) + "\" name=\"reduceInt\" id=\"reduceInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" /></div>";
            }
        }
        else
        {
            if (DropCouponType.SelectedValue == "0" && !IsPostBack)
            {

                DataTable dtbnow = BLCouponType.getDtb("upTn", " WHERE Cpid=" + strUid, "reachInt,reduceInt");
                if (dtbnow == null)
                {
                    // A null lookup leaves the literal empty.
                    return;
                }
                if (dtbnow.Rows.Count > 0)
                {
                    Num = dtbnow.Rows.Count;
                    for (int i = 1; i <= Num; i++)
                    {
                        LitCouponType.Text += "<div>&nbsp;满<input type=\"text\" value=\"" + dtbnow.Rows[i - 1][0] + "\" name=\"reachInt\" id=\"reachInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" />送<input type=\"text\" value=\"" + dtbnow.Rows[i - 1][1] + "\" name=\"reduceInt\" id=\"reduceInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" /></div>";
                    }
                }
            }
            else
            {
                for (int i = 1; i <= Num; i++)
                {
                    LitCouponType.Text += "<div>&nbsp;满<input type=\"text\" value=\"" + strForm(strreachInt, i) + "\" name=\"reachInt\" id=\"reachInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" />送<input type=\"text\" value=\"" + strForm(strreduceInt, i) + "\" name=\"reduceInt\" id=\"reduceInt_" + i + "\" style=\"width:60px;\" onkeyup=\"onlyNumAndD(this)\" /></div>";
                }
            }

        }
    }
    /// <summary>
    /// Returns the i-th (1-based) comma-separated value, HTML-encoded, or "" past the end. A null
    /// input becomes "" by appending "", and "100,200" with i=3 gives "".
    /// </summary>
    protected string strForm(string str, int i)
    {//第 i 行已输入的值
        string[] arr = (str + "").Split(',');
        return i <= arr.Length ? Server.HtmlEncode(arr[i - 1]) : "";
    }
    /// <summary>
    /// The first type item shows the threshold rows and hides the face value; any other item does
    /// the reverse.
    /// </summary>
    protected void showMianZ()
    {
        if (DropCouponType.SelectedIndex == 0)
        {
            trCouponType.Visible = true;
            trFaceValue.Visible = false;
        }
        else
        {
            trCouponType.Visible = false;
            trFaceValue.Visible = true;
        }
    }
}
