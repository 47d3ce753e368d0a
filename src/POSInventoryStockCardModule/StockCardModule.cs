/*
 * Builds stock count reports as DataTables, one row per material set up for a shop under a given
 * count type. The document type list supplies one report column per type, and the daily, weekly
 * and monthly views all pass it to a single query builder with count type 1, 2 or 3. Cells hold
 * raw amounts, which a helper then divides by each material's unit ratio for display.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryStockCardModule
{
    public static class StockCardModule
    {
        public static DataTable StockCountColumn(CDBUtil dbUtil, MySqlConnection conn)
        {
            return dbUtil.List("SELECT DocumentTypeID, DocumentTypeName, MovementInStock FROM documenttype ORDER BY DocumentTypeID", conn);
        }

        public static DataTable DailyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable dtColumn, int shopId,
            DateTime date, int option1, int option2, int option3, int option4, string option5)
        {
            // One date is both bounds, so the type columns count that day only, while Summary
            // still covers everything up to it.
            return stockCountView(dbUtil, conn, dtColumn, shopId, 1, date, date);
        }

        public static DataTable WeeklyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable dtColumn, int shopId,
            DateTime fromDate, DateTime toDate, int option1, int option2, int option3, int option4, string option5)
        {
            return stockCountView(dbUtil, conn, dtColumn, shopId, 2, fromDate, toDate);
        }

        public static DataTable MonthlyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable dtColumn, int shopId,
            DateTime fromDate, DateTime toDate, int option1, int option2, int option3, int option4, string option5)
        {
            return stockCountView(dbUtil, conn, dtColumn, shopId, 3, fromDate, toDate);
        }

        // Materials set for that count type: amount moved per document type, Summary the balance at toDate's end.
        private static DataTable stockCountView(CDBUtil dbUtil, MySqlConnection conn, DataTable dtColumn, int shopId,
            int stockCountType, DateTime fromDate, DateTime toDate)
        {
            string from = fromDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string to = toDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            StringBuilder sql = new StringBuilder("SELECT m.MaterialCode, m.MaterialName, m.StockCountUnitRatio");
            foreach (DataRow col in dtColumn.Rows)
            {
                // The date join already caps details at toDate, so each type column sums that
                // type's amounts from fromDate through toDate inclusive; the type name becomes the
                // column alias.
                sql.Append(", SUM(IF(d.DocumentTypeID=" + col["DocumentTypeID"] + " AND d.DocumentDate>='" + from +
                    "', d.Amount, 0)) AS `" + col["DocumentTypeName"] + "`");
            }
            // Summary ignores fromDate: an amount of 10 with MovementInStock 1 and 3 with -1 gives
            // a balance of 7, and IFNULL turns a material with no details into 0.
            sql.Append(", IFNULL(SUM(d.Amount*t.MovementInStock), 0) AS Summary FROM materials m" +
                " JOIN stockcountsetting s ON s.MaterialID=m.MaterialID" +
                " LEFT JOIN docdetail d ON d.MaterialID=m.MaterialID AND d.ShopID=s.ShopID AND d.DocumentDate<='" + to + "'" +
                " LEFT JOIN documenttype t ON t.DocumentTypeID=d.DocumentTypeID" +
                " WHERE s.ShopID=" + shopId + " AND s.StockCountType=" + stockCountType +
                " GROUP BY m.MaterialID ORDER BY m.MaterialCode");
            return dbUtil.List(sql.ToString(), conn);
        }

        public static string ConvertMaterialAmountInStockCountToStockCountUnit(DataTable dt, int row, string column)
        {
            // An amount of 25 with ratio 10 gives 2.5; a zero ratio throws DivideByZeroException.
            decimal amount = Convert.ToDecimal(dt.Rows[row][column]) / Convert.ToDecimal(dt.Rows[row]["StockCountUnitRatio"]);
            // Prints up to ten decimals with a period and no trailing zeros, so 3 shows as 3.
            return amount.ToString("0.##########", CultureInfo.InvariantCulture);
        }
    }
}
