#!/usr/bin/env bash
# Starts ValvoVo: MariaDB with the schema of 001_ValvoVo/db, the SQL Server stand-in (stubs/SqlServer),
# fastcgi-mono-server4 and nginx; waits until the site answers. "start.sh stop" stops them.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=${VALVOVO_RUN:-/tmp/valvovo}
SITE_PORT=${SITE_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
TDS_PORT=${TDS_PORT:-1433}
DB_PORT=${DB_PORT:-3306}
SITE=$ROOT/001_ValvoVo/src/ValvoVo
EXAMPLE=$ROOT/003_OpenSourceControls/example
MARIADB="Server=127.0.0.1;Port=$DB_PORT;User ID=valvovo;Password=valvovo;Database=valvovo"

stop() {
    for name in nginx fastcgi tds mariadb; do
        if [ -f "$RUN/$name.pid" ]; then
            kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
            rm -f "$RUN/$name.pid"
        fi
    done
    sleep 2
}

wait_for() { # command, what
    for _ in $(seq 1 120); do
        if eval "$1" >/dev/null 2>&1; then return 0; fi
        sleep 1
    done
    echo "start.sh: $2 did not come up; see $RUN" >&2
    exit 1
}

if [ "${1:-}" = "stop" ]; then stop; exit 0; fi
stop
mkdir -p "$RUN" "$SITE/App_Data/Mail"

dotnet build "$ROOT/ValvoVo.sln" -v q -nologo

if [ ! -d "$RUN/db/mysql" ]; then
    mariadb-install-db --no-defaults --user=root --datadir="$RUN/db" >"$RUN/mariadb-install.log"
fi
mariadbd --no-defaults --user=root --datadir="$RUN/db" --socket="$RUN/mysqld.sock" --port="$DB_PORT" \
    --bind-address=127.0.0.1 --pid-file="$RUN/mariadb.pid" >"$RUN/mariadb.log" 2>&1 &
wait_for "mariadb-admin --socket='$RUN/mysqld.sock' -uroot ping" MariaDB
{
    echo "DROP DATABASE IF EXISTS valvovo; CREATE DATABASE valvovo;"
    echo "CREATE USER IF NOT EXISTS 'valvovo'@'127.0.0.1' IDENTIFIED BY 'valvovo';"
    echo "GRANT ALL ON valvovo.* TO 'valvovo'@'127.0.0.1'; USE valvovo;"
    cat "$ROOT"/001_ValvoVo/db/*.sql
} | mariadb --socket="$RUN/mysqld.sock" -uroot

dotnet "$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" "$TDS_PORT" "$MARIADB" >"$RUN/tds.log" 2>&1 &
echo $! >"$RUN/tds.pid"

fastcgi-mono-server4 "/applications=/:$SITE,/example/:$EXAMPLE" "/socket=tcp:127.0.0.1:$FASTCGI_PORT" \
    >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"

cat >"$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/nginx-body;
    fastcgi_temp_path $RUN/nginx-fastcgi;
    server {
        listen 127.0.0.1:$SITE_PORT;
        root $SITE;
        location /example/ {
            root $EXAMPLE/..;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf"
wait_for "curl -sf -o /dev/null http://127.0.0.1:$SITE_PORT/loginpage.aspx" "the site"
echo "ValvoVo is at http://127.0.0.1:$SITE_PORT/ (example: /example/)"
