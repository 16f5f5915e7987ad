#!/bin/bash
# Installs, builds and starts the site on 127.0.0.1:8080 (--fresh: a new database).
set -e
cd "$(dirname "$0")/.."
WEB=$PWD/src/UI.Authorized.Web
mkdir -p logs
pkill -f logs/nginx.conf || true
pkill -f fastcgi-mono-server4.exe && sleep 2 || true
PACKAGES="mono-devel mono-fastcgi-server4 nginx-light postgresql"
if ! dpkg -s $PACKAGES >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $PACKAGES >logs/apt.log
fi
service postgresql start >/dev/null
su postgres -c "psql -qc \"create role frmpayauth login password 'frmpayauth'\"" 2>/dev/null || true
[ "$1" = --fresh ] && su postgres -c "dropdb --if-exists frmpayauth"
su postgres -c "createdb -O frmpayauth frmpayauth" 2>/dev/null &&
  PGPASSWORD=frmpayauth psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U frmpayauth frmpayauth -f db/schema.sql
dotnet build "$WEB" -nologo -v q
setsid fastcgi-mono-server4 /applications=/:$WEB /socket=tcp:127.0.0.1:9000 >logs/fastcgi.log 2>&1 </dev/null &
cat >logs/nginx.conf <<CONF
pid logs/nginx.pid; error_log logs/nginx.log; events {}
http { access_log off; server { listen 127.0.0.1:8080; root $WEB; location / { include /etc/nginx/fastcgi_params;
  fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_pass 127.0.0.1:9000; } } }
CONF
nginx -p "$PWD" -c logs/nginx.conf
URL=http://127.0.0.1:8080/01_FrmPayAuth/Default.aspx
for i in $(seq 90); do curl -sfo /dev/null $URL && break; sleep 2; done
curl -sfo /dev/null $URL
echo "FrmPayAuth: $URL"
