#!/bin/bash
# Builds both parts and serves the demo site on http://127.0.0.1:$PORT/ (default 8080) until stopped.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=$((PORT + 1))
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-fastcgi-server4 nginx-light
fi
dotnet build -c Release 002_DemoWebSite/DemoWebSite.csproj
RUN=$(mktemp -d)
SITE="$PWD/002_DemoWebSite/src"
sed -e "s|@PORT@|$PORT|; s|@FASTCGI_PORT@|$FASTCGI_PORT|; s|@RUN@|$RUN|g; s|@SITE@|$SITE|" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
FASTCGI=$!
nginx -c "$RUN/nginx.conf" -p "$RUN" &
NGINX=$!
trap 'kill $FASTCGI $NGINX 2>/dev/null; rm -rf "$RUN"' EXIT
trap 'exit 143' INT TERM
echo "Serving http://127.0.0.1:$PORT/demo/TextEditList/TextEditList.aspx and http://127.0.0.1:$PORT/DemoWebSite/Validator/Default.aspx"
wait
