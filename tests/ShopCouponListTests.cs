/*
 * Drives the coupon list page ShopCouponList.aspx. It checks how each coupon type is shown, the
 * search filters, select-all and inverse on the row checkboxes, opening a selected row for
 * editing, putting checked rows on and off sale, deleting coupons with their related rows, and
 * paging past ten results. Each test inserts coupons under a name unique to the run, so searches
 * and Names only see that test's rows.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ShopCouponListTests
{
    /// <summary>
    /// Returns the Site so later posts carry the search's ViewState, and tests re-post Seach_Name
    /// to keep the filter.
    /// </summary>
    static Site Search(string name) => new Site("ShopCouponList.aspx").Post("Seach_Name", name, "seach", "搜 索");

    [Fact]
    public void ListShowsCurrentCouponsNewestFirstWithFaceValues()
    {
        string n = Site.Name("列");
        // Type 1 shows as a cash voucher with its amount, type 2 value 0.85 shows as 8.5 off, and
        // type 0 lists its CouponType rows.
        Site.Coupon(n + "现", 1, "20");
        Site.Coupon(n + "折", 2, "0.85");
        string reach = Site.Coupon(n + "满", 0, "0");
        // A past end date hides the coupon from the default list.
        Site.Coupon(n + "旧", 1, "5", "2020-01-01");
        Site.Sql($"INSERT INTO CouponType VALUES ({reach},100,10),({reach},200,30)");
        string html = new Site("ShopCouponList.aspx").Html;
        // (?s) lets .* cross lines; the expected order reverses insertion, newest first.
        Assert.Matches($"(?s){n}满.*满100送10<br />满200送30.*{n}折.*8.5折.*{n}现</td><td>现金抵用券</td><td>20", html);
        Assert.DoesNotContain(n + "旧", html);
    }

    [Fact]
    public void SearchByTypeNameOnSaleAndExpired()
    {
        string n = Site.Name("搜");
        Site.Coupon(n + "甲", 1, "20", show: 1);
        Site.Coupon(n + "乙", 2, "0.9");
        Site.Coupon(n + "丙", 1, "5", "2020-01-01", 1);
        var page = Search(n);
        // The default search leaves out expired 丙 and shows newest first, so 乙 comes before 甲.
        Assert.Equal("乙甲", page.Names(n));
        Assert.Equal("甲", page.Post("Seach_Name", n, "DropCouponType", "1", "seach", "搜 索").Names(n));
        // -1 means any type; RadIsShow 0 keeps only coupons not on sale, which is 乙 because Coupon
        // defaults show to 0.
        Assert.Equal("乙", page.Post("Seach_Name", n, "DropCouponType", "-1", "RadIsShow", "0", "seach", "搜 索").Names(n));
        // chkEndTime switches to expired coupons, and RadIsShow 1 keeps only the one on sale.
        Assert.Equal("丙", page.Post("Seach_Name", n, "RadIsShow", "1", "chkEndTime", "on", "seach", "搜 索").Names(n));
    }

    [Fact]
    public void SelectAllAndInverse()
    {
        string n = Site.Name("选");
        Site.Coupon(n + "甲", 1, "1");
        Site.Coupon(n + "乙", 1, "1");
        var page = Search(n);
        // Boxes come in page order, newest first, so boxes[0] belongs to 乙.
        string[] boxes = page.Boxes();
        page.Post("Seach_Name", n, boxes[0], "on", "btnAll", "全 选");
        Assert.Equal(2, Regex.Matches(page.Html, "ChkSelect\" checked").Count);
        // Inverse flips the posted state, leaving only the unchecked second box checked.
        page.Post("Seach_Name", n, boxes[0], "on", "btnInverse", "反 选");
        Assert.Single(Regex.Matches(page.Html, "ChkSelect\" checked"));
        Assert.Contains(boxes[1] + "\" checked", page.Html);
    }

    [Fact]
    public void SelectedRowOpensInEditAndInsertOpensTheForm()
    {
        string n = Site.Name("编");
        string cid = Site.Coupon(n, 1, "1");
        var page = Search(n);
        Assert.Contains("alert('请选择需要操作的项！')", page.Post("BtnEdit", "修 改").Html);
        // The select link stores the row's index on the page (0) in the CouponListSelect cookie,
        // which the edit button later reads.
        page.Post("__EVENTTARGET", page.Link("选择"));
        Assert.Contains("CouponListSelect=0", string.Join(";", page.Response.Headers.GetValues("Set-Cookie")));
        Assert.EndsWith("/AddShopCoupon.aspx?up=" + cid, page.Post("BtnEdit", "修 改").Location);
        Assert.EndsWith("/AddShopCoupon.aspx", new Site("ShopCouponList.aspx").Post("BtnInsert", "添 加").Location);
    }

    [Fact]
    public void PutCheckedOnAndOffSale()
    {
        string n = Site.Name("售");
        string cid = Site.Coupon(n, 1, "1");
        var page = Search(n);
        string box = page.Boxes()[0];
        // With no box checked, the warning appears and isShow stays False.
        Assert.Contains("alert('请选择需要操作的项！')", page.Post("Seach_Name", n, "BtnIsShow", "在 售").Html);
        Assert.Equal("False", Site.Sql("SELECT isShow FROM shopCoupon WHERE Cid=" + cid));
        page.Post("Seach_Name", n, box, "on", "BtnIsShow", "在 售");
        Assert.Equal("True", Site.Sql("SELECT isShow FROM shopCoupon WHERE Cid=" + cid));
        page.Post("Seach_Name", n, box, "on", "BtnNoShow", "停 售");
        Assert.Equal("False", Site.Sql("SELECT isShow FROM shopCoupon WHERE Cid=" + cid));
    }

    [Fact]
    public void DeleteRemovesCheckedCouponsWithTypesAndCodes()
    {
        string n = Site.Name("删");
        string gone = Site.Coupon(n + "甲", 0, "0");
        Site.Coupon(n + "乙", 1, "1");
        Site.Sql($"INSERT INTO CouponType VALUES ({gone},1,1); INSERT INTO detailCoupon VALUES ({gone},'x')");
        var page = Search(n);
        // The delete button carries a confirm script; the quote is HTML-encoded as &#39; in the
        // markup.
        Assert.Contains("return confirm(&#39;确认删除！", page.Html);
        // boxes[1] is the older coupon 甲, the one whose rules and code were added.
        page.Post("Seach_Name", n, page.Boxes()[1], "on", "BtnDelete", "删 除");
        Assert.Equal("乙", page.Names(n));
        // The three counts add to 0 only if the coupon, its rules and its codes are all gone.
        Assert.Equal("0", Site.Sql($"SELECT (SELECT COUNT(*) FROM shopCoupon WHERE Cid={gone}) + (SELECT COUNT(*) FROM CouponType WHERE CpId={gone})"
            + $" + (SELECT COUNT(*) FROM detailCoupon WHERE CpId={gone})"));
    }

    [Fact]
    public void PagesThroughASearchLongerThanOnePage()
    {
        string n = Site.Name("页");
        // 'a' to 'k' makes 11 coupons, one more than a page.
        for (char c = 'a'; c <= 'k'; c++)
        {
            Site.Coupon(n + c, 1, "1");
        }
        var page = Search(n);
        Assert.Contains("共 11 条", page.Html);
        // Page 1 holds the ten newest, k down to b; the link labelled 2 shows only a.
        Assert.Equal("kjihgfedcb", page.Names(n));
        Assert.Equal("a", page.Post("__EVENTTARGET", page.Link("2")).Names(n));
    }
}
