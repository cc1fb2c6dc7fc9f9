/*
 * End-to-end checks of the coupon form AddShopCoupon.aspx, run through Site against the running
 * site and its database. They cover the new form, adding and removing reach/reduce rows, switching
 * coupon type, each validation message, what a successful save writes to shopCoupon, CouponType
 * and detailCoupon, editing an existing coupon, and the back button. Row counts taken before and
 * after show that rejected saves write nothing.
 */
using System.Text.RegularExpressions;
using Xunit;

public class AddShopCouponTests
{
    /// <summary>
    /// Each reach/reduce row renders exactly one input named reachInt, so counting those names
    /// counts rows.
    /// </summary>
    static int Rows(Site page) => Regex.Matches(page.Html, "name=\"reachInt\"").Count;

    [Fact]
    public void NewFormShowsAddingTitlesAndOneRow()
    {
        // Without an up parameter the form opens in adding mode.
        var page = new Site("AddShopCoupon.aspx");
        Assert.Contains("添加优惠券信息", page.Html);
        // The type list starts at value 0, the reach-and-reduce type that shows rows.
        Assert.Contains("<option selected=\"selected\" value=\"0\">达到多少减多少", page.Html);
        Assert.Equal(1, Rows(page));
    }

    [Fact]
    public void RowButtonsAddAndRemoveOneRow()
    {
        var page = new Site("AddShopCoupon.aspx");
        int rows = Rows(page);
        // Post updates this same Site, so page.Html now holds the reply; the posted 100 must
        // survive in the old row while one row is added.
        Assert.Equal(rows + 1, Rows(page.Post("reachInt", "100", "butMianZ", "多一行")));
        Assert.Contains("value=\"100\" name=\"reachInt\"", page.Html);
        // This post carries the ViewState from the previous reply, so removing a row returns the
        // count to where it started.
        Assert.Equal(rows, Rows(page.Post("butMianZ2", "少一行")));
    }

    [Fact]
    public void TypeSwitchShowsFaceValueInsteadOfRows()
    {
        // Setting __EVENTTARGET to the full control name imitates the dropdown's automatic
        // postback; type 1 swaps the rows for a face-value box.
        var page = new Site("AddShopCoupon.aspx").Post("__EVENTTARGET", Site.P + "DropCouponType", "DropCouponType", "1");
        Assert.Contains("txtFaceValue", page.Html);
        Assert.Equal(0, Rows(page));
        page.Post("__EVENTTARGET", Site.P + "DropCouponType", "DropCouponType", "0");
        Assert.DoesNotContain("txtFaceValue", page.Html);
        Assert.Equal(1, Rows(page));
    }

    [Fact]
    public void SaveRejectsEachMistakeAndWritesNothing()
    {
        string before = Site.Sql("SELECT COUNT(*) FROM shopCoupon");
        // A single empty save must show every required-field message at once. This works because
        // Show keys each script by its message.
        var page = new Site("AddShopCoupon.aspx").Post("reachInt", "", "reduceInt", "", "BtnArchive", "存 档");
        foreach (string msg in new[] { "优惠券名称不能为空！", "满多少输入框不能为空!", "送多少输入框不能为空!", "发行总张数不能为空！", "兑换所需要的积分数不能为空！", "有效时间不能为空！" })
        {
            Assert.Contains("alert('" + msg + "')", page.Html);
        }
        // 10001 is one more than the 10000 limit named in the message.
        page = new Site("AddShopCoupon.aspx").Post("txtCouponName", "x", "DropCouponType", "1", "txtCountInt", "10001", "txtbuyInt", "1", "txtEndTime", "1", "BtnArchive", "存 档");
        Assert.Contains("alert('优惠券面值不能为空！')", page.Html);
        Assert.Contains("alert('一次性发行的总张数不要超过1万')", page.Html);
        // Both text and -1 are rejected as an end time, while "1" is accepted in the edit test.
        foreach (string end in new[] { "明年", "-1" })
        {
            page = new Site("AddShopCoupon.aspx").Post("txtCouponName", "x", "reachInt", "1", "reduceInt", "1", "txtCountInt", "1", "txtbuyInt", "1", "txtEndTime", end, "BtnArchive", "存 档");
            Assert.Contains("alert('有效时间输入错误')", page.Html);
        }
        Assert.Equal(before, Site.Sql("SELECT COUNT(*) FROM shopCoupon"));
    }

    [Fact]
    public void SaveWritesCouponTypesAndCodes()
    {
        string name = Site.Name("新券");
        // Repeated reachInt/reduceInt names post two rows; Site.Post sends these names without the
        // control prefix.
        var page = new Site("AddShopCoupon.aspx").Post("txtCouponName", name, "DropCouponType", "0", "reachInt", "100", "reduceInt", "10",
            "reachInt", "200", "reduceInt", "30", "txtCountInt", "3", "txtbuyInt", "50", "txtEndTime", "2030-06-01", "chkIsShow", "on",
            "txtbeizhu", "<b>备注</b>", "BtnArchive", "存 档");
        Assert.Contains("alert('操作优惠券成功!');location.href='AddShopCoupon.aspx?up=0'", page.Html);
        string cid = Site.Sql($"SELECT Cid FROM shopCoupon WHERE CouponName='{name}'");
        // Type 0 stores FaceValue 0, the checked box stores isShow 1, and the remark is stored
        // with its tags stripped.
        Assert.Equal("0|0|3|50|1|备注|2030-06-01", Site.Sql("SELECT CONCAT_WS('|',CouponType,FaceValue,CountInt,buyInt,isShow,beizhu,DATE(EndTime)) FROM shopCoupon WHERE Cid=" + cid));
        Assert.Equal("100-10,200-30", Site.Sql($"SELECT GROUP_CONCAT(reachInt,'-',reduceInt) FROM CouponType WHERE CpId={cid}"));
        string[] code = Site.Sql("SELECT CONCAT_WS(',',Noprefix,BeganNum,EndNum) FROM shopCoupon WHERE Cid=" + cid).Split(',');
        // The prefix is the current four-digit year, six digits, then the current month and day:
        // fourteen characters in all.
        Assert.Matches("^" + DateTime.Now.ToString("yyyy") + "\\d{6}" + DateTime.Now.ToString("MMdd") + "$", code[0]);
        // CountInt 3 gives three consecutive six-digit serials from BeganNum, such as 000041 to
        // 000043, with EndNum equal to the last.
        var serials = Enumerable.Range(int.Parse(code[1]), 3).Select(i => i.ToString("000000")).ToArray();
        Assert.Equal(code[2], serials[2]);
        // Each stored code is the prefix followed by a serial, compared in sorted order.
        Assert.Equal(string.Join(",", serials.Select(s => code[0] + s)), Site.Sql($"SELECT GROUP_CONCAT(DCode ORDER BY DCode) FROM detailCoupon WHERE CpId={cid}"));
    }

    [Fact]
    public void EditShowsTheCouponAndSavesOverIt()
    {
        string name = Site.Name("改");
        string cid = Site.Coupon(name, 0, "0");
        // One rule and one code 'old'; after the save, detailCoupon holds exactly CountInt (2)
        // codes, so the old code no longer counts.
        Site.Sql($"INSERT INTO CouponType VALUES ({cid},100,10); INSERT INTO detailCoupon VALUES ({cid},'old')");
        var page = new Site("AddShopCoupon.aspx?up=" + cid);
        Assert.Contains("修改优惠券信息", page.Html);
        Assert.Contains($"value=\"{name}\"", page.Html);
        Assert.Contains("value=\"100\" name=\"reachInt\"", page.Html);
        // The edited values 300/40 are posted with the add button and must stay in the existing
        // row.
        Assert.Equal(2, Rows(page.Post("reachInt", "300", "reduceInt", "40", "butMianZ", "多一行")));
        Assert.Contains("value=\"300\" name=\"reachInt\"", page.Html);
        // The empty last row is the one removed, leaving the 300 row.
        Assert.Equal(1, Rows(page.Post("reachInt", "300", "reduceInt", "40", "reachInt", "", "reduceInt", "", "butMianZ2", "少一行")));
        page.Post("txtCouponName", name + "新", "DropCouponType", "0", "reachInt", "300", "reduceInt", "40", "txtCountInt", "2",
            "txtbuyInt", "5", "txtEndTime", "1", "BtnArchive", "存 档");
        Assert.Contains($"location.href='AddShopCoupon.aspx?up={cid}'", page.Html);
        // Only one Cid matches the name prefix, so editing updated the row instead of inserting a
        // new coupon.
        Assert.Equal(cid, Site.Sql($"SELECT GROUP_CONCAT(Cid) FROM shopCoupon WHERE CouponName LIKE '{name}%'"));
        Assert.Equal(name + "新|300-40|2", Site.Sql($"SELECT CONCAT_WS('|',CouponName,(SELECT GROUP_CONCAT(reachInt,'-',reduceInt) FROM CouponType WHERE CpId={cid}),"
            + $"(SELECT COUNT(*) FROM detailCoupon WHERE CpId={cid})) FROM shopCoupon WHERE Cid={cid}"));
        // Once byNum is 1, the save button is rendered disabled with the sold-out text.
        Site.Sql($"UPDATE shopCoupon SET byNum=1 WHERE Cid={cid}");
        Assert.Matches("value=\"此优惠券已卖出，不允许更改\"[^>]*disabled", new Site("AddShopCoupon.aspx?up=" + cid).Html);
    }

    [Fact]
    public void LeaveGoesToTheList()
    {
        // Site does not follow redirects, so the target is read from the Location header.
        Assert.EndsWith("/ShopCouponList.aspx", new Site("AddShopCoupon.aspx").Post("BtnLeave", "返 回").Location);
    }
}
