/*
 * Reads a shop's operation date from shop_data and returns today's date when the shop has no row
 * or its date is null; the constructor stores nothing.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryPOROModule
{
    public class POSInventoryPOROModule
    {
        public POSInventoryPOROModule(CDBUtil dbUtil, MySqlConnection conn, int staffId, int shopId, int langId)
        {
        }

        public DateTime Inventory_GetCurrentOperationDate(CDBUtil dbUtil, MySqlConnection conn, int shopId)
        {
            DataTable dt = dbUtil.List("SELECT OperationDate FROM shop_data WHERE ShopID=" + shopId, conn);
            // Either fallback case yields DateTime.Today, so callers always get a date.
            if (dt.Rows.Count == 0 || dt.Rows[0]["OperationDate"] == DBNull.Value)
                return DateTime.Today;
            return (DateTime)dt.Rows[0]["OperationDate"];
        }
    }
}
