#!/usr/bin/env bash
# Builds every part of LorraZo, prepares what the tests need (MariaDB started in the old mode that
# MySql.Data 6.9.5 needs, the installer stand-in), and runs the tests under Mono (dotnet test).
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/chipcard/build.sh
dotnet build LorraZo.sln -nologo -v q
if ! mysqladmin -uroot status >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --old-mode=NO_NULL_COLLATION_IDS >/dev/null 2>&1 &)
  for i in $(seq 1 60); do mysqladmin -uroot status >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot -e "SET GLOBAL old_mode='NO_NULL_COLLATION_IDS'"
bash stubs/installer/setup.sh
MONO_IOMAP=all dotnet test tests/LorraZo.Tests/LorraZo.Tests.csproj --no-build -nologo -v q
