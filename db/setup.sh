#!/bin/sh
# Installs and starts MariaDB where needed, then (re)creates the database (default mellelix),
# the users mellelix@localhost and mellelix@127.0.0.1 (password mellelix) and loads schema.sql.
# Runs as root; safe to run again. Usage: sh db/setup.sh [database]
set -e
DB=${1:-mellelix}
DIR=$(cd "$(dirname "$0")" && pwd)

if ! command -v mariadbd >/dev/null 2>&1 && ! command -v mysqld >/dev/null 2>&1 \
   && [ ! -x /usr/sbin/mariadbd ] && [ ! -x /usr/sbin/mysqld ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq mariadb-server mariadb-client >/dev/null
fi

if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  SAFE=$(command -v mariadbd-safe || command -v mysqld_safe)
  "$SAFE" >/dev/null 2>&1 &
  i=0
  until mysqladmin ping >/dev/null 2>&1; do
    i=$((i + 1)); [ "$i" -le 60 ] || { echo "MariaDB did not start" >&2; exit 1; }
    sleep 1
  done
fi

mysql <<SQL
DROP DATABASE IF EXISTS \`$DB\`;
CREATE DATABASE \`$DB\`;
CREATE USER IF NOT EXISTS 'mellelix'@'localhost' IDENTIFIED BY 'mellelix';
CREATE USER IF NOT EXISTS 'mellelix'@'127.0.0.1' IDENTIFIED BY 'mellelix';
GRANT ALL ON \`$DB\`.* TO 'mellelix'@'localhost', 'mellelix'@'127.0.0.1';
GRANT ALL ON \`mellelix\_%\`.* TO 'mellelix'@'localhost', 'mellelix'@'127.0.0.1';
SQL
mysql "$DB" < "$DIR/schema.sql"
echo "Database $DB ready."
