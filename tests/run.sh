#!/bin/bash
# Builds every part into install/ and runs all the tests under Mono, with an Xvfb
# screen of its own for the windows. Results: TestResults/results.xml.
set -e
cd "$(dirname "$0")/.."
dotnet build BackupClient.sln
mkdir -p TestResults
display=:$((90 + RANDOM % 100))
Xvfb "$display" -screen 0 1280x1024x24 -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null' EXIT
for i in $(seq 50); do DISPLAY=$display xdotool getdisplaygeometry >/dev/null 2>&1 && break; sleep 0.2; done
DISPLAY=$display MONO_IOMAP=all mono tests/Client.Tests/bin/Debug/xunit.console.exe \
  tests/Client.Tests/bin/Debug/Client.Tests.dll -noshadow -xml TestResults/results.xml "$@"
