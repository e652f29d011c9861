#!/usr/bin/env bash
# Builds if needed and starts the site on 127.0.0.1:$PORT (default 8080):
# fastcgi-mono-server4 behind nginx. Ctrl-C stops what it started.
# PORT and RUN_DIR may be set to start a second copy (the tests do).
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
RUN_DIR=${RUN_DIR:-$HERE/.run}
WEB=$HERE/001_Pay/src/Pay/Web
export MONO_IOMAP=all

if [ ! -f "$WEB/bin/Pay.Web.dll" ] || [ -n "$(find "$HERE" -name '*.cs' -newer "$WEB/bin/Pay.Web.dll" -not -path '*/obj/*' -not -path '*/tests/*' -not -path '*/stubs/*' | head -1)" ]; then
  dotnet build "$HERE/Pay.sln" -nologo -v q
fi

mkdir -p "$RUN_DIR"
ROOT=$WEB
if [ "$PORT" != 8080 ]; then
  # A copy of the web root whose Web.config points at this copy's own port.
  ROOT=$RUN_DIR/site
  rm -rf "$ROOT"; mkdir -p "$ROOT"
  (cd "$WEB" && tar --exclude=./obj --exclude=./node_modules -cf - .) | (cd "$ROOT" && tar -xf -)
  sed -i "s|http://127.0.0.1:8080/|http://127.0.0.1:$PORT/|" "$ROOT/Web.config"
fi

pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done; wait 2>/dev/null || true; }
trap stop EXIT INT TERM

rm -f "$RUN_DIR/mono.sock"
fastcgi-mono-server4 /applications=/:"$ROOT" /filename="$RUN_DIR/mono.sock" /socket=unix /printlog=false >"$RUN_DIR/mono.log" 2>&1 &
pids+=($!)
sed -e "s|@RUN@|$RUN_DIR|g" -e "s|@ROOT@|$ROOT|g" -e "s|@PORT@|$PORT|g" "$HERE/conf/nginx.conf.in" >"$RUN_DIR/nginx.conf"
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" &
pids+=($!)
echo "PAY is on http://127.0.0.1:$PORT/"
wait -n
