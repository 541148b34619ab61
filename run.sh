#!/bin/bash
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
dotnet build src
(cd src && npm install --no-audit --no-fund)
[ -f src/App_Data/Tickets.db ] || sqlite3 src/App_Data/Tickets.db < src/App_Data/Tickets.sql
tmp=$(mktemp -d)
cat > "$tmp/nginx.conf" <<CONF
daemon off;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$((PORT + 1));
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$((PORT + 1)) &
mono=$!
nginx -c "$tmp/nginx.conf" &
web=$!
trap 'kill $mono $web; rm -rf "$tmp"' EXIT
trap exit INT TERM
echo "Serving http://127.0.0.1:$PORT/"
wait
