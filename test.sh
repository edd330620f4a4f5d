#!/usr/bin/env bash
# Builds the application and its tests, then runs the tests under Mono.
cd "$(dirname "$0")"
dotnet build tests -nologo -v q || exit 1
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Tests.dll -noshadow
