#!/usr/bin/env bash
# Builds the application and its tests, serves the site as start.sh does while the tests run under Mono, then stops it.
cd "$(dirname "$0")"
dotnet build tests -nologo -v q || exit 1
setsid ./start.sh > tests/bin/site.log 2>&1 &
trap "kill -- -$!" EXIT
for i in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/${PORT:-8080}) 2>/dev/null && break; sleep 1; done
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Tests.dll -noshadow
