#!/usr/bin/env bash
# Builds the program and runs its tests under Mono against a MariaDB on 127.0.0.1.
# Starts MariaDB when it is not running, creates the database and user, loads the schema.
set -u
cd "$(dirname "$0")/.."
export HOME=${HOME:-/root}
DB=${OBLAVIK_DB:-oblavik}; DBUSER=${OBLAVIK_DB_USER:-oblavik}; DBPASS=${OBLAVIK_DB_PASS:-oblavik}
SOCK=/run/mysqld/mysqld.sock
ping_db() { mariadb-admin --protocol=socket --socket=$SOCK -uroot ping >/dev/null 2>&1; }
if ! ping_db; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql >/dev/null
  setsid nohup mariadbd --user=mysql --socket=$SOCK --port=3306 --bind-address=127.0.0.1 \
    --log-error=/run/mysqld/mariadb.log </dev/null >/dev/null 2>&1 &
  for i in $(seq 1 60); do ping_db && break; sleep 0.5; done
fi
mariadb --protocol=socket --socket=$SOCK -uroot <<SQL
DROP DATABASE IF EXISTS \`$DB\`;
CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$DBUSER'@'localhost'; ALTER USER '$DBUSER'@'localhost' IDENTIFIED BY '$DBPASS';
CREATE USER IF NOT EXISTS '$DBUSER'@'127.0.0.1'; ALTER USER '$DBUSER'@'127.0.0.1' IDENTIFIED BY '$DBPASS';
GRANT ALL ON \`$DB\`.* TO '$DBUSER'@'localhost'; GRANT ALL ON \`$DB\`.* TO '$DBUSER'@'127.0.0.1';
SQL
mariadb --protocol=socket --socket=$SOCK -uroot "$DB" < src/Database/Schema.sql || exit 1
export OBLAVIK_CONNECTION="Server=127.0.0.1;Port=3306;Database=$DB;Uid=$DBUSER;Pwd=$DBPASS;"
out=$(mktemp)
dotnet test tests/OblaVik.Tests.csproj --logger "console;verbosity=normal" 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
awk '/^ +Passed: +[0-9]+$/{p+=$2} /^ +Failed: +[0-9]+$/{f+=$2} END{printf "tests: %d passed, %d failed\n", p, f}' "$out"
rm -f "$out"
exit "$rc"
