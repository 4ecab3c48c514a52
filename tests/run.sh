#!/bin/bash
# Builds every project, then runs the tests under Mono and Xvfb, with a throw-away HOME so that the
# signed-in user's file and Mono's HKCU registry of the tests stay apart from the real ones; its Mono
# trust store holds the cloud-drive stand-in's certificate, for the sign-in over TLS.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build OfficeAddins.slnx -nologo -v q
runner=$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
export MONO_IOMAP=all
export HOME=$(mktemp -d)
export XDG_DATA_HOME=$HOME
cert-sync --quiet --user stubs/CloudDrive/bin/Debug/net48/CloudDrive.crt
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Debug/net48/Tests.dll "$@"
