#!/usr/bin/env bash
# Builds, creates the database from the schema when it is missing, and serves src/ with fastcgi-mono-server4
# behind nginx on 127.0.0.1, port $PORT (8080 unless set). Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
[ -f src/App_Data/school.db ] || sqlite3 src/App_Data/school.db < src/App_Data/schema.sql
run=$(mktemp -d) && chmod 755 "$run"
cat > "$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log stderr;
events {}
http {
    access_log off; client_body_temp_path $run;
    server {
        listen 127.0.0.1:${PORT:-8080};
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME $PWD/src\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$run/fastcgi.sock;
        }
    }
}
CONF
trap 'kill 0' EXIT
(umask 0 && exec fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=unix:"$run/fastcgi.sock") &
nginx -c "$run/nginx.conf"
