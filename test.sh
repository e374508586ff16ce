#!/usr/bin/env bash
# Installs and starts what the tests need (MariaDB, unixODBC with its SQLite driver), then runs them.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null || ! ls /usr/lib/*/odbc/libsqlite3odbc.so >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server unixodbc libsqliteodbc >/dev/null
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS dae_test;
CREATE USER IF NOT EXISTS 'dae'@'localhost' IDENTIFIED BY 'dae_pw';
GRANT ALL PRIVILEGES ON *.* TO 'dae'@'localhost' WITH GRANT OPTION;
SQL
log=$(mktemp)
dotnet test tests 2>&1 | tee "$log"
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+), Skipped: +([0-9]+).*/\2 passed, \1 failed, \3 skipped/p' "$log"
