#!/usr/bin/env bash
# Installs MariaDB when it is missing and starts it. It serves otoreporter's MySQL database and, as the
# stand-in for SQL Server, the Otomax database. Creates the user and the databases of src/otoreporter.ini
# and of the tests, and loads their schemas (src/otoreporter.sql, stubs/otomax.sql).
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
  service mariadb start >/dev/null 2>&1 || { mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld && (mysqld_safe >/dev/null 2>&1 &); }
  for _ in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "CREATE USER IF NOT EXISTS 'otoreporter'@'localhost' IDENTIFIED BY 'otoreporter';
  CREATE USER IF NOT EXISTS 'otoreporter'@'127.0.0.1' IDENTIFIED BY 'otoreporter';
  GRANT ALL ON *.* TO 'otoreporter'@'localhost'; GRANT ALL ON *.* TO 'otoreporter'@'127.0.0.1';"
for suffix in "" _test; do
  mariadb -e "CREATE DATABASE IF NOT EXISTS otomax$suffix; CREATE DATABASE IF NOT EXISTS otoreporter$suffix;"
  mariadb "otomax$suffix" < stubs/otomax.sql
  mariadb "otoreporter$suffix" < src/otoreporter.sql
done
