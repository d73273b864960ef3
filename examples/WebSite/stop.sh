#!/usr/bin/env bash
# Stops what start.sh started: nginx, fastcgi-mono-server4 and the stand-in sign-in
# server, by the process ids start.sh wrote to run/.
export PATH=$PATH:/usr/sbin:/sbin
here=$(cd "$(dirname "$0")" && pwd)
run=$here/run

stop() { # pid file: TERM, then KILL after 10 s
    local pid
    [ -f "$1" ] || return 0
    pid=$(cat "$1")
    if kill "$pid" 2>/dev/null; then
        for _ in $(seq 100); do
            kill -0 "$pid" 2>/dev/null || break
            sleep 0.1
        done
        kill -9 "$pid" 2>/dev/null
    fi
    rm -f "$1"
}

if [ -f "$run/nginx.pid" ]; then
    nginx -e "$run/nginx-error.log" -c "$run/nginx.conf" -s stop 2>/dev/null
    for _ in $(seq 50); do
        [ -f "$run/nginx.pid" ] || break
        sleep 0.1
    done
    stop "$run/nginx.pid"
fi
stop "$run/fcgi.pid"
# the stand-in ends when its input does
stop "$run/signin-in.pid"
if [ -f "$run/signin.pid" ]; then
    for _ in $(seq 50); do
        kill -0 "$(cat "$run/signin.pid")" 2>/dev/null || break
        sleep 0.1
    done
fi
stop "$run/signin.pid"
rm -f "$run/signin.in"
exit 0
