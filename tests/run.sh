#!/usr/bin/env bash
# Builds everything and runs the xunit tests under Mono (Windows Forms tests need a display: Xvfb).
set -e
cd "$(dirname "$0")/.."
dotnet build navGuide.slnx -nologo -v q
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# The runner gets a new home, so that nothing the machine's user left there (Mono's file dialog keeps
# its last folder in ~/.mono) changes a test; removed afterwards.
home=$(mktemp -d)
trap 'rm -rf "$home"' EXIT
mkdir -p "$home/.config"   # ApplicationData under Mono: ShapefileWriter keeps its buffer there
HOME="$home" xvfb-run -a mono "$runner" tests/bin/navGuide.Tests.dll -noshadow "$@"
