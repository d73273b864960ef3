#!/usr/bin/env bash
# Starts the example site on loopback: the stand-in sign-in server (stubs/SignInServer), the main
# application (at /) and the sub-application (at /sub/) under fastcgi-mono-server4, and nginx in
# front of them. Prints "site URL" once both applications answer. Stop it with stop.sh.
# Builds the web library and the stand-in first (SITE_BUILD=0 skips that; SITE_CONFIGURATION
# names the build configuration, Debug by default).
set -euo pipefail
export PATH=$PATH:/usr/sbin:/sbin

# Settings
HOST=${SITE_HOST:-127.0.0.1}
PORT=${SITE_PORT:-18741}
FCGI_PORT=${SITE_FCGI_PORT:-18742}
START_TIMEOUT=${SITE_START_TIMEOUT:-120}

here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
run=$here/run
"$here/stop.sh" >/dev/null 2>&1 || true
mkdir -p "$run/tmp"

configuration=${SITE_CONFIGURATION:-Debug}
if [ "${SITE_BUILD:-1}" != 0 ]; then
    dotnet build "$root/stubs/SignInServer/SignInServer.csproj" -c "$configuration" -nologo -v q >"$run/build.log" 2>&1 || { cat "$run/build.log"; exit 1; }
fi
for app in Main Sub; do
    mkdir -p "$here/$app/bin"
    cp "$root/003_RENLAVIKWeb/bin/$configuration/net48/"*.dll "$here/$app/bin/"
done

# The stand-in runs until its input ends: a pipe held open by a sleeping writer (stop.sh ends it).
rm -f "$run/signin.in"
mkfifo "$run/signin.in"
mono "$root/stubs/SignInServer/bin/$configuration/net48/SignInServer.exe" <"$run/signin.in" >"$run/signin.log" 2>&1 &
echo $! >"$run/signin.pid"
sleep infinity >"$run/signin.in" 2>/dev/null </dev/null &
echo $! >"$run/signin-in.pid"

fastcgi-mono-server4 /applications=/:"$here/Main",/sub:"$here/Sub" /socket=tcp:$HOST:$FCGI_PORT </dev/null >"$run/fcgi.log" 2>&1 &
echo $! >"$run/fcgi.pid"

cat >"$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/tmp; fastcgi_temp_path $run/tmp; proxy_temp_path $run/tmp; uwsgi_temp_path $run/tmp; scgi_temp_path $run/tmp;
  server {
    listen $HOST:$PORT;
    root $here/Main;
    location / {
      fastcgi_pass $HOST:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_index default.aspx;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -e "$run/nginx-error.log" -c "$run/nginx.conf" </dev/null >/dev/null 2>&1 || { cat "$run/nginx-error.log" >&2; "$here/stop.sh"; exit 1; }

# Waits until the stand-in listens and both applications answer a request (the first request
# starts an application).
answers() { # path
    local status
    exec 3<>"/dev/tcp/$HOST/$PORT" || return 1
    printf 'GET %s HTTP/1.0\r\nHost: %s:%s\r\n\r\n' "$1" "$HOST" "$PORT" >&3
    read -r -t 60 status <&3 || status=
    exec 3<&-
    [[ $status == "HTTP/1."?" 200"* ]]
}
deadline=$((SECONDS + START_TIMEOUT))
until grep -q "SignInServer listening" "$run/signin.log" 2>/dev/null && answers /default.aspx 2>/dev/null && answers /sub/sso/logout.aspx 2>/dev/null; do
    if [ $SECONDS -ge $deadline ]; then
        echo "the site did not start within $START_TIMEOUT s; logs in $run" >&2
        "$here/stop.sh"
        exit 1
    fi
    sleep 1
done
echo "site http://$HOST:$PORT/"
