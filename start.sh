#!/usr/bin/env bash
# Builds the page and serves it at http://127.0.0.1:8090/WebForm1.aspx until stopped.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9090 &
fastcgi=$!
nginx -p "$PWD" -c nginx.conf &
server=$!
trap 'kill $fastcgi $server' EXIT
wait
