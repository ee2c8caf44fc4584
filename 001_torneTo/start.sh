#!/usr/bin/env bash
# Serves the site (001_torneTo/src, built by `dotnet build`) at http://127.0.0.1:PORT/ (8080 when
# no port is given) through fastcgi-mono-server4 on PORT+1 behind nginx, in the foreground.
# Stopping it (Ctrl+C or a TERM signal) ends both servers.
set -u
port=${1:-8080}
fcgiport=$((port + 1))
site=$(cd "$(dirname "$0")/src" && pwd)
run=$(mktemp -d)
trap 'kill ${fcgi:-} ${web:-} 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgiport &
fcgi=$!
cat > "$run/nginx.conf" <<EOF
daemon off; pid $run/nginx.pid; error_log $run/error.log;
events {}
http { access_log off; server { listen 127.0.0.1:$port; root $site; index WebForm1.aspx;
  location / { include /etc/nginx/fastcgi_params; fastcgi_index WebForm1.aspx;
    fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO "";
    fastcgi_pass 127.0.0.1:$fcgiport; } } }
EOF
nginx -p "$run" -c "$run/nginx.conf" &
web=$!
wait -n
