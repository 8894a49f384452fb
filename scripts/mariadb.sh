#!/usr/bin/env bash
# Installs Debian's mariadb-server when missing, starts a private server on loopback when none answers,
# then recreates the database and loads the schema. Safe to run again.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
data="$root/.mariadb"
port="${MARIADB_PORT:-3307}"
database="${MARIADB_DATABASE:-rating}"
socket="$data/mariadb.sock"

if ! command -v mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi

if ! mariadb-admin --socket="$socket" -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$data/db/mysql" ]; then
        mariadb-install-db --user="$(id -un)" --datadir="$data/db" >/dev/null
    fi
    mariadbd --user="$(id -un)" --datadir="$data/db" --socket="$socket" --bind-address=127.0.0.1 --port="$port" \
        --pid-file="$data/mariadb.pid" --log-error="$data/error.log" </dev/null >/dev/null 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --socket="$socket" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb --socket="$socket" -uroot <<SQL
DROP DATABASE IF EXISTS \`$database\`;
CREATE DATABASE \`$database\`;
CREATE USER IF NOT EXISTS 'rating'@'127.0.0.1' IDENTIFIED BY 'rating';
GRANT ALL ON \`$database\`.* TO 'rating'@'127.0.0.1';
SQL
mariadb --socket="$socket" -uroot "$database" < "$root/src/Communication/DB/Schema.sql"
echo "MariaDB ready on 127.0.0.1:$port, database $database"
