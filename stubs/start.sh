#!/usr/bin/env bash
# Stand-in host start: builds the module and its stand-ins, serves src/ with fastcgi-mono-server4
# behind nginx on http://127.0.0.1:8080/ and stops both on Ctrl-C.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
dotnet build "$root/src/Welririx.AssetManagement.csproj" >/dev/null
run=$(mktemp -d)
sed -e "s|@SITE@|$root/src|g" -e "s|@RUN@|$run|g" "$here/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9100 >"$run/mono.log" 2>&1 &
mono_pid=$!
/usr/sbin/nginx -p "$run" -c "$run/nginx.conf" &
nginx_pid=$!
stop() {
  kill "$nginx_pid" "$mono_pid" 2>/dev/null || true
  wait "$nginx_pid" "$mono_pid" 2>/dev/null || true
  rm -rf "$run"
}
trap 'stop; exit 0' INT TERM
echo "Group inspections: http://127.0.0.1:8080/"
wait
