#!/bin/bash
# Installs what the site needs where it is missing, starts PostgreSQL (creating and loading the database
# when it is new; --fresh makes it anew), builds, and starts fastcgi-mono-server4 behind nginx on
# 127.0.0.1:8080. The servers write to logs/.
set -e
cd "$(dirname "$0")/.."
WEB=$PWD/src/ap-run/__/05_________11_16____Client_/________/UI.Authorized.Web
mkdir -p logs
[ -f logs/nginx.pid ] && kill "$(cat logs/nginx.pid)" 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe /applications=/:$WEB" && sleep 2 || true

missing=$(for p in mono-devel mono-fastcgi-server4 nginx-light postgresql; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >logs/apt.log
fi

service postgresql start >/dev/null
[ "$1" = --fresh ] && su postgres -c "dropdb --if-exists frmpayauth"
if ! su postgres -c "psql -tAc \"select 1 from pg_database where datname = 'frmpayauth'\"" | grep -q 1; then
  su postgres -c "psql -qc \"create role frmpayauth login password 'frmpayauth'\"" 2>/dev/null || true
  su postgres -c "createdb -O frmpayauth frmpayauth"
  PGPASSWORD=frmpayauth psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U frmpayauth frmpayauth -f db/schema.sql
fi

dotnet build "$WEB" -nologo -v q

setsid fastcgi-mono-server4 /applications=/:$WEB /socket=tcp:127.0.0.1:9000 >logs/fastcgi.log 2>&1 </dev/null &
cat >logs/nginx.conf <<CONF
pid $PWD/logs/nginx.pid;
error_log $PWD/logs/nginx-error.log;
events {}
http {
  access_log $PWD/logs/nginx-access.log;
  server {
    listen 127.0.0.1:8080;
    root $WEB;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nginx -c "$PWD/logs/nginx.conf"
URL=http://127.0.0.1:8080/01_FrmPayAuth/Default.aspx
for i in $(seq 120); do curl -sf -o /dev/null $URL && break; sleep 2; done
curl -sf -o /dev/null $URL
echo "FrmPayAuth is at $URL"
