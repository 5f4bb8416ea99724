#!/usr/bin/env bash
# Starts the MariaDB server that stands in for the requisitions database of the workflow file
# (Data Source=db.example): bound to 127.0.0.1, port 3307, its data in db/data (git-ignored).
# Creates the database and login of WORKFLOW_CONNECTION_STRING and loads db/schema.sql.
# Can be run again and again: a running server is kept, and so are the tables' rows.
set -e
cd "$(dirname "$0")"
export PATH="$PATH:/usr/sbin"
if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
data="$PWD/data"
socket=/tmp/mibera-workflow-mariadb.sock
mkdir -p "$data"
user=$(id -un)
if [ "$user" = root ]; then
    chown mysql: "$data"
    # in a folder that mysql can't enter, the server runs as root
    if runuser -u mysql -- test -w "$data"; then user=mysql; fi
fi
if [ ! -d "$data/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$data" --user="$user" --auth-root-authentication-method=socket >"$data/install.log" 2>&1
fi
if ! mariadb-admin --no-defaults --socket="$socket" ping >/dev/null 2>&1; then
    # a socket left by a server that has gone, perhaps one run as another user, would stop this one
    rm -f "$socket"
    setsid mariadbd --no-defaults --datadir="$data" --socket="$socket" --port=3307 --bind-address=127.0.0.1 \
        --skip-name-resolve --pid-file="$data/mariadbd.pid" --user="$user" </dev/null >"$data/server.log" 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --no-defaults --socket="$socket" ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
mariadb --no-defaults --socket="$socket" -u "$(id -un)" <<'SQL'
CREATE DATABASE IF NOT EXISTS workflow;
CREATE USER IF NOT EXISTS 'workflow'@'127.0.0.1' IDENTIFIED BY 'workflow';
GRANT ALL ON workflow.* TO 'workflow'@'127.0.0.1';
SQL
mariadb --no-defaults --socket="$socket" -u "$(id -un)" workflow <schema.sql
echo "MariaDB answers on 127.0.0.1:3307 (database workflow, login workflow)"
