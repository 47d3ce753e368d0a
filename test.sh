#!/bin/bash
# Starts POSWeb, puts its own rows into pos and checks the page's four jobs.
cd "$(dirname "$0")"
./run.sh || exit 1
# Shop 901 counts on the first of this month; 902 is another shop, 903 has no material set.
mariadb pos -e "SET @m = DATE_FORMAT(CURDATE(), '%Y-%m-01');
  DELETE FROM docdetail WHERE ShopID IN (901, 902); DELETE FROM stockcountsetting WHERE ShopID IN (901, 902);
  REPLACE INTO shop_data VALUES (901, @m), (903, @m);
  REPLACE INTO materials VALUES (901, 'T02', 'Milk', 1), (902, 'T01', 'Cups', 12), (903, 'T03', 'Lids', 1);
  INSERT INTO stockcountsetting VALUES (901, 902, 1), (901, 902, 3), (901, 901, 1), (901, 901, 2), (902, 903, 1);
  INSERT INTO docdetail VALUES (901, 1, @m - INTERVAL 1 DAY, 902, 36), (901, 2, @m, 902, 6),
    (901, 1, @m + INTERVAL 1 DAY, 902, 12), (901, 1, @m + INTERVAL 1 MONTH, 902, 1200), (902, 1, @m, 902, 100),
    (901, 1, @m - INTERVAL 1 MONTH, 901, 10), (901, 3, @m, 901, 2)" || exit 1
pass=0; fail=0
check() {
    got=$(curl -s "http://127.0.0.1:8080/Inventory/ExportStockCountFile.aspx?$2")
    if [ "$got" = "$3" ] || [[ "$3" = alert* && "$got" = *"$3"* ]]; then pass=$((pass + 1))
    else fail=$((fail + 1)); echo "FAIL $1: got '$got'"; fi
}
check daily 'ShopID=901&StockType=1' $'T01,2.5\nT02,8'
check weekly 'ShopID=901&StockType=2' 'T02,8'
check monthly 'ShopID=901&StockType=3' 'T01,3.5'
check not-found 'ShopID=903&StockType=1' "alert('ไม่พบข้อมูล"
echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
