#!/usr/bin/env bash
# Stand-in for the ads and cross-promotion host: serves this folder on 127.0.0.1:8765 in the background
# unless something already answers there; waits until it answers and prints the server's pid.
dir="$(cd "$(dirname "$0")" && pwd)"
up() { (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; }
up && exit 0
setsid python3 -m http.server 8765 --bind 127.0.0.1 --directory "$dir" </dev/null >/dev/null 2>&1 &
pid=$!
for _ in $(seq 100); do
    if up; then echo "$pid"; exit 0; fi
    kill -0 "$pid" 2>/dev/null || break
    sleep 0.1
done
echo "stub server did not start on 127.0.0.1:8765" >&2
exit 1
