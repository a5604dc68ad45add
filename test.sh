#!/bin/bash
# Builds both parts, serves the demo site, runs the browser tests against it, then stops the site.
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8080}
if [ ! -x /usr/bin/chromium ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y chromium
fi
npm ci
./start.sh &
SITE=$!
trap 'kill $SITE 2>/dev/null; wait $SITE || true' EXIT
# The first request of each page compiles it.
for page in demo/TextEditList/TextEditList.aspx DemoWebSite/Validator/Default.aspx; do
    until curl -sf -o /dev/null "http://127.0.0.1:$PORT/$page"; do
        kill -0 $SITE 2>/dev/null || { echo "The site did not start"; exit 1; }
        sleep 2
    done
done
node --test tests/
