#!/usr/bin/env bash
# Builds if needed and starts the site on 127.0.0.1:$PORT (default 8080):
# fastcgi-mono-server4 behind nginx. Ctrl-C stops what it started.
# PORT and RUN_DIR may be set to start a second copy (the tests do); SQL_PORT and DATA_DIR
# for the SQL Server stand-in (stubs/SqlServer) that it starts first.
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
RUN_DIR=${RUN_DIR:-$HERE/.run}
WEB=$HERE/src/Pay.Web
SQL_PORT=${SQL_PORT:-14330}
DATA_DIR=${DATA_DIR:-$RUN_DIR/data}
SQL_DLL=$HERE/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll
# Scripts the SQL Server stand-in runs when it creates a database (one that has no file in
# DATA_DIR yet): add one NAME=/path/a.sql[,/path/b.sql...] item per database, e.g. "PAY=$HERE/...sql".
DB_SCRIPTS=()
DB_SCRIPTS+=("PAY=$HERE/src/PAY.DataAccess/sql/1_tables.sql,$HERE/src/PAY.DataAccess/sql/2_procedures.sql,$HERE/src/PAY.DataAccess/sql/3_reference_rows.sql,$HERE/stubs/SqlServer/sample/PAY_sample.sql")
DB_SCRIPTS+=("tsbPay=$HERE/src/Pay.DAT/sql/tsbPay_tables.sql,$HERE/src/Pay.DAT/sql/tsbPay_codes.sql,$HERE/stubs/SqlServer/sample/tsbPay_sample.sql")
export MONO_IOMAP=all

if [ ! -f "$WEB/bin/Pay.Web.dll" ] || [ ! -d "$WEB/Scripts" ] || [ -n "$(find "$HERE" -name '*.cs' -newer "$WEB/bin/Pay.Web.dll" -not -path '*/obj/*' -not -path '*/tests/*' -not -path '*/stubs/*' | head -1)" ]; then
  dotnet build "$HERE/Pay.sln" -nologo -v q
fi

if [ ! -f "$SQL_DLL" ] || [ -n "$(find "$HERE/stubs/SqlServer" -newer "$SQL_DLL" \( -name '*.cs' -o -name '*.csproj' \) -not -path '*/obj/*' | head -1)" ]; then
  dotnet build "$HERE/stubs/SqlServer" -c Release -nologo -v q
fi

mkdir -p "$RUN_DIR"
ROOT=$WEB
if [ "$PORT" != 8080 ] || [ "$SQL_PORT" != 14330 ]; then
  # A copy of the web root whose Web.config points at this copy's own ports.
  ROOT=$RUN_DIR/site
  rm -rf "$ROOT"; mkdir -p "$ROOT"
  (cd "$WEB" && tar --exclude=./obj --exclude=./node_modules -cf - .) | (cd "$ROOT" && tar -xf -)
  sed -i -e "s|http://127.0.0.1:8080/|http://127.0.0.1:$PORT/|" -e "s|127.0.0.1,14330;|127.0.0.1,$SQL_PORT;|g" "$ROOT/Web.config"
fi

pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done; wait 2>/dev/null || true; }
trap stop EXIT INT TERM

mkdir -p "$DATA_DIR"
dotnet "$SQL_DLL" "$SQL_PORT" "$DATA_DIR" ${DB_SCRIPTS[@]+"${DB_SCRIPTS[@]}"} >"$RUN_DIR/sql.out" 2>"$RUN_DIR/sql.log" &
pids+=($!)
until grep -qx ready "$RUN_DIR/sql.out" 2>/dev/null; do
  kill -0 "${pids[-1]}" 2>/dev/null || { echo "SQL Server stand-in failed:" >&2; cat "$RUN_DIR/sql.log" >&2; exit 1; }
  sleep 0.2
done

rm -f "$RUN_DIR/mono.sock"
fastcgi-mono-server4 /applications=/:"$ROOT" /filename="$RUN_DIR/mono.sock" /socket=unix /printlog=false >"$RUN_DIR/mono.log" 2>&1 &
pids+=($!)
sed -e "s|@RUN@|$RUN_DIR|g" -e "s|@ROOT@|$ROOT|g" -e "s|@PORT@|$PORT|g" "$HERE/conf/nginx.conf.in" >"$RUN_DIR/nginx.conf"
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" &
pids+=($!)
echo "PAY is on http://127.0.0.1:$PORT/"
wait -n
