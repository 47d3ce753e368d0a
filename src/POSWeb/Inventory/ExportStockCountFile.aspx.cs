/*
 * Serves one shop's stock count as a downloadable text file. Page_Load reads shop, staff, role,
 * language and stock type from the request parameters, opens a MySQL connection, builds the
 * inventory module on it and then calls getStock. getStock picks the daily, weekly or monthly
 * query by stock type, using the shop's current operation date and the first and last days of the
 * current month, and names the file after the type and today's date. If rows come back,
 * createCsvFile builds one "code,amount" line per row and export sends it as an attachment.
 * Otherwise a client script shows an alert and closes the window, and Page_Unload closes the
 * connection opened on load.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

using POSInventoryPOROModule;
using POSInventoryStockCardModule;
using System.Text;

public class Inventory_ExportStockCountFile : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Values of the StockType request parameter, switched on in getStock; a missing parameter
    /// defaults to 1, which is daily.
    /// </summary>
    public const int DAILY_STOCK = 1;
    public const int WEEKLY_STOCK = 2;
    public const int MONTHLY_STOCK = 3;

    protected HtmlForm form1;
    private CDBUtil dbUtil;
    private MySqlConnection conn;
    private POSInventoryPOROModule.POSInventoryPOROModule posInv;
    private DataTable dtColumn, dtStock;
    private StringBuilder builder;
    private string fileName;
    private int stockType, shopId, staffId, staffRoleId, langId;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Missing parameters fall back to defaults (shop, staff and role 0, language 1); a value
        // that is not an integer makes int.Parse throw a FormatException.
        shopId = int.Parse(Request.Params.Get("ShopID") == null ? "0" : Request.Params.Get("ShopID"));
        staffId = int.Parse(Request.Params.Get("StaffID") == null ? "0" : Request.Params.Get("StaffID"));
        staffRoleId = int.Parse(Request.Params.Get("StaffRoleID") == null ? "0" : Request.Params.Get("StaffRoleID"));
        langId = int.Parse(Request.Params.Get("LangID") == null ? "1" : Request.Params.Get("LangID"));
        stockType = Convert.ToInt32(Request.Params.Get("StockType") == null ? "1" : Request.Params.Get("StockType"));

        dbUtil = new CDBUtil();
        conn = dbUtil.EstablishConnection();
        posInv = new POSInventoryPOROModule.POSInventoryPOROModule(dbUtil, conn, staffId, shopId, langId);

        getStock();
    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        // Closes the one connection opened in Page_Load, which every query on this page shares.
        conn.Close();
    }

    private void export()
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment;filename="+fileName);
        Response.Write(builder.ToString());
        // Ending the response stops further page output, so nothing after the built text is added
        // to the downloaded file.
        Response.End();
    }

    private void createCsvFile()
    {
        builder = new StringBuilder();

        for (int i = 0; i < dtStock.Rows.Count; i++)
        {
            DataRow row = dtStock.Rows[i];
            builder.Append(row["MaterialCode"] + ",");
            // The amount text comes from the module, which reads row i of the same table and uses
            // the "Summary" argument.
            builder.Append(StockCardModule.ConvertMaterialAmountInStockCountToStockCountUnit(dtStock, i, "Summary"));
            // A newline goes only between rows, so the file has no trailing newline; three rows
            // give two separators.
            if (i < dtStock.Rows.Count - 1)
            {
                builder.Append("\n");
            }
        }
    }

    private void getStock()
    {
        dtColumn = StockCardModule.StockCountColumn(dbUtil, conn);

        DateTime fromDate = getFromDate();
        DateTime toDate = getToDate();
        DateTime operationDate = getOperationDate();
        DateTime now = DateTime.Now;

        switch (stockType)
        {
            case DAILY_STOCK:
                // Daily uses only the operation date, weekly runs from the first of the month to
                // the operation date, and monthly covers the whole current month.
                dtStock = StockCardModule.DailyStockCountViewDetail(dbUtil, conn, dtColumn, shopId, operationDate, 1, 1, 1, 1, "1");
                // ToShortDateString follows the server's current culture, so the date format in
                // the file name depends on that setting.
                fileName = "daily_" + now.ToShortDateString()+".txt";
                break;
            case WEEKLY_STOCK:
                dtStock = StockCardModule.WeeklyStockCountViewDetail(dbUtil, conn, dtColumn, shopId, fromDate, operationDate, 1, 1, 1, 1, "1");
                fileName = "weekly_" + now.ToShortDateString() + ".txt";
                break;
            case MONTHLY_STOCK:
                dtStock = StockCardModule.MonthlyStockCountViewDetail(dbUtil, conn, dtColumn, shopId, fromDate, toDate, 1, 1, 1, 1, "1");
                fileName = "monthly_" + now.ToShortDateString() + ".txt";
                break;
        }

        if (dtStock.Rows.Count > 0)
        {
            createCsvFile();
            export();
        }
        else
        {
            regisClientScript("alertNotFound", "alert('ไม่พบข้อมูล กรุณาตรวจสอบการตั้งค่านับสต๊อก'); window.close();");
        }

       
    }

    private DateTime getToDate()
    {
        DateTime dateNow = DateTime.Now;
        // DaysInMonth gives the last day of the month, for example February 2024 yields the 29th.
        return new DateTime(dateNow.Year, dateNow.Month, DateTime.DaysInMonth(dateNow.Year, dateNow.Month));
    }

    private DateTime getFromDate()
    {
        DateTime dateNow = DateTime.Now;
        return new DateTime(dateNow.Year, dateNow.Month, 1);
    }

    private DateTime getOperationDate()
    {
        // The operation date comes from the inventory module for this shop, not from the server
        // clock.
        return posInv.Inventory_GetCurrentOperationDate(dbUtil, conn, shopId);
    }

    

    private void regisClientScript(string key, string script)
    {
        // The last argument true makes ScriptManager wrap the text in script tags, and the key
        // keeps the same block from being registered twice.
        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), key, script, true);
    }
    
}
