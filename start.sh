#!/usr/bin/env bash
# Builds src/ and serves the site on http://127.0.0.1:8080 until stopped.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
if ! redis-cli -h 127.0.0.1 -p 6379 ping >/dev/null 2>&1; then
    redis-server --bind 127.0.0.1 --port 6379 --save '' >/dev/null & pids+=($!)
fi
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 & pids+=($!)
nginx -p "$PWD/" -c nginx.conf -e stderr & pids+=($!)
wait
