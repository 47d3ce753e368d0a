#!/bin/bash
# Starts POSWeb: MariaDB and the schema, the build, fastcgi-mono-server4 and nginx.
set -e
cd "$(dirname "$0")"
mkdir -p log
if ! mariadb -e 'SELECT 1' >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql /run/mysqld
    mariadbd --user=mysql >log/mariadb.log 2>&1 &
    for i in $(seq 30); do mariadb -e 'SELECT 1' >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS pos;
  CREATE USER IF NOT EXISTS pos@'127.0.0.1' IDENTIFIED BY 'pos'; GRANT ALL ON pos.* TO pos@'127.0.0.1'"
mariadb pos <src/POSWeb/App_Data/pos.sql
dotnet build src/POSWeb/POSWeb.csproj >log/build.log || { cat log/build.log; exit 1; }
pkill -f 'fastcgi-mono-server4|nginx -p' || true
fastcgi-mono-server4 /applications=/:"$PWD/src/POSWeb" /socket=tcp:127.0.0.1:9000 >log/fastcgi.log 2>&1 &
nginx -p "$PWD" -c nginx.conf >log/nginx.log 2>&1
url=http://127.0.0.1:8080/Inventory/ExportStockCountFile.aspx
for i in $(seq 60); do curl -sf -o /dev/null "$url?ShopID=0" && break; sleep 1; done
echo "POSWeb is up: $url?ShopID=1&StockType=1"
