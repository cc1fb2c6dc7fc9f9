/*
 * Shared helpers for the admin pages. conn is a page base class with a configuration-driven page
 * check and random digits. clsJavaScript writes alert, redirect and confirm scripts. clsCommon
 * formats dates, strips tags and counts rows. clsSqlConn runs SQL on the "conn" connection string,
 * and clsCookie writes cookies. Reads elsewhere go through clsSqlConn.getDtb, which returns null
 * instead of throwing on MySQL errors.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MySqlConnector;

namespace SengGuipin
{
    /// <summary>后台页面的基类</summary>
    public class conn : Page
    {
        /// <summary>
        /// One Random shared by every call, so quick successive calls do not restart from the same
        /// seed.
        /// </summary>
        static Random rand = new Random();

        /// <summary>管理员权限：替代后台登录，页面在 appSettings 的 UserRight 列表中即可进入</summary>
        public bool UserRight(string page)
        {
            // Entries are compared whole and case-sensitively, so a space after a comma stops that
            // entry from matching.
            return Array.IndexOf(ConfigurationManager.AppSettings["UserRight"].Split(','), page) >= 0;
        }

        /// <summary>n 位随机数字</summary>
        public static string strRand(int n)
        {
            // Appends one digit 0 to 9 per loop, so leading zeros stay (n=3 can give "047"), and n
            // of 0 or less gives an empty string.
            string str = "";
            for (int i = 0; i < n; i++)
            {
                str += rand.Next(10);
            }
            return str;
        }
    }

    public class clsJavaScript
    {
        /// <summary>
        /// RegisterStartupScript keeps only the first script per type and key, so each distinct key
        /// runs once per response.
        /// </summary>
        static void Script(string key, string script)
        {
            ((Page)HttpContext.Current.Handler).ClientScript.RegisterStartupScript(typeof(clsJavaScript), key, script, true);
        }

        public static void Show(string msg)
        {
            // The message is the key, so several different messages all appear on one response,
            // but a repeated one appears once. The message goes between single quotes as is, so it
            // must not hold a quote or line break.
            Script(msg, "alert('" + msg + "');");
        }

        public static void ShowAndRedirect(string msg, string url)
        {
            // alert blocks, so the redirect runs only after the message is closed.
            Script(msg, "alert('" + msg + "');location.href='" + url + "';");
        }

        public static void ShowConfirm(Button button, string msg)
        {
            // When confirm returns false, the client click handler returns false and the button
            // does not post back.
            button.OnClientClick = "return confirm('" + msg + "');";
        }
    }

    public class clsCommon
    {
        public static string strDate()
        {
            return strDate(DateTime.Now);
        }

        public static string strDate(DateTime time)
        {
            return time.ToString("yyyy-MM-dd");
        }

        public static string FilterHTML(string html)
        {
            // Removes each run from "<" to the next ">", so "<b>x</b>" becomes "x"; a "<" with no
            // closing ">" is kept.
            return Regex.Replace(html, "<[^>]*>", "");
        }

        public static object CountTable(string name, string table, string where, string field)
        {
            // where follows a space and must carry its own WHERE or be empty. Returns the single
            // count cell; if getDtb returns null, reading Rows throws.
            return clsSqlConn.getDtb(name, "SELECT COUNT(" + field + ") FROM " + table + " " + where).Rows[0][0];
        }
    }

    public class clsSqlConn
    {
        /// <summary>
        /// Read once, when the class is first used.
        /// </summary>
        static string strConn = ConfigurationManager.ConnectionStrings["conn"].ConnectionString;

        /// <summary>执行 SQL（可以是多条语句）</summary>
        public static void SQLNotReturn(string sql)
        {
            using (MySqlConnection cn = new MySqlConnection(strConn))
            {
                cn.Open();
                new MySqlCommand(sql, cn).ExecuteNonQuery();
            }
        }

        /// <summary>查询结果，数据库出错时为 null</summary>
        public static DataTable getDtb(string name, string sql)
        {
            DataTable dtb = new DataTable(name);
            try
            {
                // The adapter opens and closes the connection itself; only MySqlException is
                // caught, so other errors still propagate.
                new MySqlDataAdapter(sql, strConn).Fill(dtb);
            }
            catch (MySqlException)
            {
                return null;
            }
            return dtb;
        }
    }

    public class clsCookie
    {
        public void AddCkeSession(string key, string value)
        {
            // A cookie with no expiry, so it lasts until the browser session ends.
            HttpContext.Current.Response.Cookies.Add(new HttpCookie(key, value));
        }
    }
}
