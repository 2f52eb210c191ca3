#!/bin/bash
# Installs what is missing, starts a private MariaDB, builds, runs the tests under Xvfb and Mono.
cd "$(dirname "$0")/.."
bash scripts/install.sh || exit 1
source scripts/mariadb.sh
dotnet build MyDeveloper.sln -nologo -v:q -clp:ErrorsOnly || { source scripts/mariadb.sh stop; echo "0 passed, 1 failed"; exit 1; }
export MONO_IOMAP=all
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# The program keeps its registry and settings under $HOME: the tests get a fresh one.
home=$(mktemp -d)
HOME=$home XDG_CONFIG_HOME=$home/.config timeout 1800 xvfb-run -a -s "-screen 0 1280x1024x24" \
  mono "$runner" tests/bin/Tests.dll -noshadow -xml tests/bin/results.xml
rc=$?
rm -rf "$home"
[ "$MYDEV_DB_STARTED" = 1 ] && source scripts/mariadb.sh stop
python3 - <<'PY'
import xml.etree.ElementTree as ET
try:
    a = ET.parse('tests/bin/results.xml').getroot().find('assembly')
    print('%s passed, %s failed' % (a.get('passed'), int(a.get('failed')) + int(a.get('errors', 0))))
except Exception:
    print('0 passed, 1 failed')
PY
exit $rc
