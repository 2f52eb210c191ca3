#!/bin/bash
# Starts a private MariaDB on 127.0.0.1 with its own data folder and a free port (no system service).
# Source it: it exports MYDEV_DB_HOST, MYDEV_DB_PORT and MYDEV_DB_USER. "stop" as argument stops it.
dir=${MYDEV_DB_DIR:-/tmp/mydeveloper-db}
export MYDEV_DB_HOST=127.0.0.1 MYDEV_DB_USER=root
if [ "$1" = stop ]; then
  [ -f "$dir/mysqld.pid" ] && kill "$(cat "$dir/mysqld.pid")" 2>/dev/null
  return 0 2>/dev/null || exit 0
fi
if [ -f "$dir/port" ] && mariadb-admin --no-defaults --protocol=tcp -h127.0.0.1 -P"$(cat "$dir/port")" -uroot ping >/dev/null 2>&1; then
  export MYDEV_DB_PORT=$(cat "$dir/port") MYDEV_DB_STARTED=0
else
  rm -rf "$dir" && mkdir -p "$dir"
  mariadb-install-db --no-defaults --user=root --datadir="$dir/data" --auth-root-authentication-method=normal >"$dir/install.log" 2>&1
  port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
  echo "$port" > "$dir/port"
  (mariadbd --no-defaults --user=root --datadir="$dir/data" --port="$port" --bind-address=127.0.0.1 \
    --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" --event-scheduler=ON 2>>"$dir/error.log" &)
  for i in $(seq 1 60); do
    mariadb-admin --no-defaults --protocol=tcp -h127.0.0.1 -P"$port" -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
  done
  export MYDEV_DB_PORT=$port MYDEV_DB_STARTED=1
fi
