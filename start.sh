#!/usr/bin/env bash
# Builds the library, starts MariaDB (database, user and tables when missing),
# fastcgi-mono-server4 and nginx on 127.0.0.1:8080. Running it again restarts the site.
set -e
cd "$(dirname "$0")"
root="$PWD/src/aspx"
mkdir -p run
dotnet build src/mttShop -o src/aspx/Bin -nologo -v q

service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS mttShop CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS 'mttshop'@'%' IDENTIFIED BY 'mttshop'; GRANT ALL ON mttShop.* TO 'mttshop'@'%';"
mysql mttShop < src/db/mttShop.sql

pkill -f fastcgi-mono-server4 || true
pkill -f "nginx -c .*/run/nginx.conf" || true
sleep 1
nohup fastcgi-mono-server4 "/applications=/:$root" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
cat > run/nginx.conf <<CONF
pid $PWD/run/nginx.pid;
error_log $PWD/run/nginx.log;
events {}
http {
  server {
    listen 127.0.0.1:8080;
    root $root;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nginx -c "$PWD/run/nginx.conf"

site=http://127.0.0.1:8080/admin/Coupon
for i in $(seq 120); do
  curl -sf -o /dev/null "$site/ShopCouponList.aspx" && curl -sf -o /dev/null "$site/AddShopCoupon.aspx" && break
  sleep 1
done
echo "Add a coupon:    $site/AddShopCoupon.aspx"
echo "List of coupons: $site/ShopCouponList.aspx"
