#!/usr/bin/env bash
# The README test command: installs what a clean Debian machine lacks, builds the solution and
# the logon stand-in (stubs/), and runs every test under Mono inside Xvfb, unshadowed so that Mono
# finds the stand-in beside the assemblies. The results are also written to tests/bin/TestResults.xml.
set -u
cd "$(dirname "$0")/.."
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v cc >/dev/null; then
    $SUDO apt-get update && DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y mono-complete xvfb xauth gcc || exit 1
fi
rm -f tests/bin/TestResults.xml
dotnet build Solution.sln || exit 1
cc -shared -fPIC -o tests/bin/Debug/net48/libadvapi32.so stubs/advapi32.c || exit 1
# MONO_IOMAP=all lets the Windows paths that the code builds with a backslash (RenbeDor) stand under Mono.
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
MONO_IOMAP=all xvfb-run -a mono "${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Tests.dll -noshadow -xml tests/bin/TestResults.xml "$@"
status=$?
# Stand-ins that a failed run left behind would keep its output open.
pkill -f "$PWD/tests/bin/Debug/net48/.*StandIn.exe" || true
exit $status
