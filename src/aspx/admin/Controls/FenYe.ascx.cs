/*
 * Shows one page of a table's rows in an admin DataGrid. dataBind builds a SELECT from ArrFile,
 * TableName and Where with a MySQL LIMIT for the current page, binds the rows to the grid named
 * GridName, and fills RepPage with one item per page. These settings live in ViewState, so a
 * page-number postback reaches RepPage_ItemCommand, which stores the new index and rebinds with
 * the same query. GridName, TableName, ArrFile, Where and Count must be set before the first
 * dataBind.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using SengGuipin;

/// <summary>分页：取 TableName 中 Where 条件的当前页，绑定到 GridName；换页时沿用上次的条件</summary>
public partial class admin_Controls_FenYe : UserControl
{
    /// <summary>
    /// Ten rows per page, so 11 matching rows give two pages.
    /// </summary>
    const int PageSize = 10;
    public string CkeFrist { get; set; }
    public int Type { get; set; }
    /// <summary>
    /// These ViewState-backed properties keep their values across postbacks; CkeFrist and Type are
    /// plain properties and are reset on each request.
    /// </summary>
    public string GridName { get { return (string)ViewState["GridName"]; } set { ViewState["GridName"] = value; } }
    public string MasterName { get { return (string)ViewState["MasterName"]; } set { ViewState["MasterName"] = value; } }
    public int IsMaster { get { return (int)(ViewState["IsMaster"] ?? 0); } set { ViewState["IsMaster"] = value; } }
    public string Where { get { return (string)ViewState["Where"]; } set { ViewState["Where"] = value; } }
    public string TableName { get { return (string)ViewState["TableName"]; } set { ViewState["TableName"] = value; } }
    public string ArrFile { get { return (string)ViewState["ArrFile"]; } set { ViewState["ArrFile"] = value; } }
    /// <summary>
    /// Only sets the number of pages; dataBind never recounts it, so the caller must keep it in
    /// step with Where.
    /// </summary>
    public int Count { get { return (int)(ViewState["Count"] ?? 0); } set { ViewState["Count"] = value; } }
    public int PageIndex { get { return (int)(ViewState["PageIndex"] ?? 0); } set { ViewState["PageIndex"] = value; } }

    public void dataBind()
    {
        // Rounds up and keeps at least one page: Count 11 gives (11+9)/10 = 2, and Count 0 gives
        // 0, raised to 1.
        int pages = Math.Max((Count + PageSize - 1) / PageSize, 1);
        // Pulls the index back after Count shrinks; for example, index 3 with 2 pages becomes 1.
        PageIndex = Math.Min(PageIndex, pages - 1);
        // With IsMaster 1 the grid is searched inside the master page control named MasterName,
        // otherwise on the page itself.
        Control holder = IsMaster == 1 ? Page.Master.FindControl(MasterName) : Page;
        DataGrid grid = (DataGrid)holder.FindControl(GridName);
        // Where follows the table name directly, so it must start with a space, as in " WHERE
        // ...". Page 1 gives "LIMIT 10,10". getDtb yields null on a database error.
        grid.DataSource = clsSqlConn.getDtb(TableName, "SELECT " + ArrFile + " FROM " + TableName + Where
            + " LIMIT " + PageIndex * PageSize + "," + PageSize);
        grid.DataBind();
        // Items carry indexes 0 to pages-1, which come back as the command argument.
        RepPage.DataSource = Enumerable.Range(0, pages);
        RepPage.DataBind();
    }

    protected void RepPage_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        PageIndex = Convert.ToInt32(e.CommandArgument);
        dataBind();
    }
}
