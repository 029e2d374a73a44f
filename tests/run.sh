#!/bin/bash
# Builds every part into install/ and runs all the tests under Mono, with an Xvfb
# screen of its own for the windows. Results: TestResults/results.xml.
set -e
cd "$(dirname "$0")/.."
dotnet build BackupClient.sln
mkdir -p TestResults
# Xvfb takes a free display itself and writes its number once it accepts clients; with
# -noreset it does not start over when the check below disconnects.
rm -f TestResults/xvfb.display
Xvfb -displayfd 3 -screen 0 1280x1024x24 -nolisten tcp -noreset 3>TestResults/xvfb.display 2>TestResults/xvfb.log &
xvfb=$!
trap 'kill $xvfb 2>/dev/null' EXIT
for i in $(seq 300); do grep -q '[0-9]' TestResults/xvfb.display && break; sleep 0.2; done
display=:$(tr -dc '0-9' < TestResults/xvfb.display)
if ! DISPLAY=$display xdotool getdisplaygeometry >/dev/null 2>&1; then
  echo "Xvfb did not start:" >&2
  cat TestResults/xvfb.log >&2
  exit 1
fi
status=0
DISPLAY=$display MONO_IOMAP=all timeout 3600 mono tests/Client.Tests/bin/Debug/xunit.console.exe \
  tests/Client.Tests/bin/Debug/Client.Tests.dll -noshadow -xml TestResults/results.xml "$@" || status=$?
if [ $status -ne 0 ] && [ -s TestResults/xvfb.log ]; then
  echo "Xvfb's log:" >&2
  cat TestResults/xvfb.log >&2
fi
exit $status
