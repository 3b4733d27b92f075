#!/bin/bash
# Starts the web front end (stand-in for SharePoint's web server) at http://127.0.0.1:8080/ on the store
# that SHAREPOINT_STORE names: nginx in front of fastcgi-mono-server4 serving stubs/web/site.
# Its log (the developer dashboard's trace among it) is /tmp/sharepoint-web/web.log.
set -e
here=$(cd "$(dirname "$0")" && pwd)
export SHAREPOINT_STORE=$(realpath "${SHAREPOINT_STORE:?set SHAREPOINT_STORE to the store file}")
mkdir -p /tmp/sharepoint-web
fastcgi-mono-server4 /applications=/:"$here/site" /socket=tcp:127.0.0.1:9000 >> /tmp/sharepoint-web/web.log 2>&1 &
trap 'kill $! 2>/dev/null' EXIT
nginx -p /tmp/sharepoint-web -c "$here/nginx.conf" -g "daemon off; pid /tmp/sharepoint-web/nginx.pid;"
