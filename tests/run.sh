#!/usr/bin/env bash
# Builds everything and runs the xunit tests under Mono (Windows Forms tests need a display: Xvfb).
set -e
cd "$(dirname "$0")/.."
dotnet build navGuide.slnx -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/navGuide.Tests.dll -noshadow "$@"
