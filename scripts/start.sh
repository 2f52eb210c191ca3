#!/bin/bash
# Starts MyDeveloper: installs what is missing, starts the private MariaDB with the sample database,
# builds, and runs the program (under Xvfb when there is no $DISPLAY). Usage: scripts/start.sh [file]
cd "$(dirname "$0")/.."
bash scripts/install.sh || exit 1
source scripts/mariadb.sh
mariadb --no-defaults -h"$MYDEV_DB_HOST" -P"$MYDEV_DB_PORT" -uroot -e "USE sample" 2>/dev/null ||
  mariadb --no-defaults -h"$MYDEV_DB_HOST" -P"$MYDEV_DB_PORT" -uroot < scripts/sample.sql
echo "MariaDB: host $MYDEV_DB_HOST, port $MYDEV_DB_PORT, user root, no password, database 'sample'"
dotnet build MyDeveloper.csproj -nologo -v:q -clp:ErrorsOnly || exit 1
export MONO_IOMAP=all
file=${1:+$(readlink -f "$1")}
if [ -n "$DISPLAY" ]; then
  exec mono bin/MyDeveloper.exe ${file:+"$file"}
else
  exec xvfb-run -a -s "-screen 0 1280x1024x24" mono bin/MyDeveloper.exe ${file:+"$file"}
fi
