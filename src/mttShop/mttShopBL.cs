/*
 * Maps the coupon models to MySQL tables through reflection. BLTable<T> takes the table name from
 * the model's type name and builds INSERT and UPDATE statements from only those public fields that
 * are not null, so an unset nullable field stays out of the SQL and keeps its column default or
 * old value. The three BL classes bind the generic to the shopCoupon, CouponType and detailCoupon
 * models. Reads go through clsSqlConn.getDtb and writes through SQLNotReturn.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SengGuipin;

namespace mttShopBL
{
    /// <summary>优惠券；只写入设置过的字段</summary>
    public class Md_shopCoupon
    {
        /// <summary>
        /// Every field is nullable because null means "leave out".
        /// </summary>
        public string CouponName, Noprefix, BeganNum, EndNum, beizhu;
        public int? CouponType, CountInt;
        public double? FaceValue, buyInt;
        public bool? isShow;
        public DateTime? EndTime, upTime;
    }

    /// <summary>满多少送多少</summary>
    public class Md_CouponType
    {
        public int? CpId;
        public double? reachInt, reduceInt;
    }

    /// <summary>优惠券编号</summary>
    public class Md_detailCoupon
    {
        public int? CpId;
        public string DCode;
    }

    /// <summary>表名为模型名去掉 Md_；SQL 只写模型中设置过的字段</summary>
    public class BLTable<T>
    {
        /// <summary>
        /// Drops the first three characters, so Md_shopCoupon maps to shopCoupon; this is worked
        /// out once per model type.
        /// </summary>
        static string table = typeof(T).Name.Substring(3);

        static FieldInfo[] SetFields(T m)
        {
            // One array feeds both the column names and the values in Insert, so they stay paired.
            return typeof(T).GetFields().Where(f => f.GetValue(m) != null).ToArray();
        }

        static string SqlValue(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is DateTime)
            {
                // A quoted MySQL datetime literal, to the second.
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (value is string)
            {
                // Doubles backslashes, then single quotes, so a'b\ becomes 'a''b\\'.
                return "'" + ((string)value).Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            // Invariant culture keeps "." as the decimal point, so 0.85 stays 0.85 under any
            // server culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static DataTable getDtb(string name, string where, string fields)
        {
            return clsSqlConn.getDtb(name, "SELECT " + fields + " FROM " + table + " " + where);
        }

        /// <summary>sqlOnly 为 true 时只返回 INSERT 语句，不执行</summary>
        public static string Insert(T m, bool sqlOnly = false)
        {
            FieldInfo[] fields = SetFields(m);
            // With no field set, this produces "INSERT INTO t () VALUES ();".
            string sql = "INSERT INTO " + table + " (" + string.Join(",", fields.Select(f => f.Name))
                + ") VALUES (" + string.Join(",", fields.Select(f => SqlValue(f.GetValue(m)))) + ");";
            // With sqlOnly, callers can gather several statements and run them in one SQLNotReturn
            // call.
            if (!sqlOnly)
            {
                clsSqlConn.SQLNotReturn(sql);
            }
            return sql;
        }

        public static void Update(T m, string where)
        {
            // where is appended as given; an empty where updates every row.
            clsSqlConn.SQLNotReturn("UPDATE " + table + " SET "
                + string.Join(",", SetFields(m).Select(f => f.Name + "=" + SqlValue(f.GetValue(m)))) + " " + where);
        }

        public static void Delete(string where)
        {
            // An empty where deletes every row of the table.
            clsSqlConn.SQLNotReturn("DELETE FROM " + table + " " + where);
        }
    }

    public class BLshopCoupon : BLTable<Md_shopCoupon> { }

    public class BLCouponType : BLTable<Md_CouponType> { }

    public class BLdetailCoupon : BLTable<Md_detailCoupon> { }
}
