#!/usr/bin/env bash
# Builds everything and runs all tests under a virtual display; ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
dotnet build JTXUI.slnx -v q -nologo
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results="$(mktemp -d)/results.xml"
status=0
MONO_IOMAP=all timeout 1800 xvfb-run -a mono "$runner" tests/JTXUI.Tests/bin/Debug/net48/JTXUI.Tests.dll -noshadow -xml "$results" || status=$?
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
total = failed = skipped = 0
for a in ET.parse(sys.argv[1]).getroot().iter("assembly"):
    total += int(a.get("total", 0)); failed += int(a.get("failed", 0)) + int(a.get("errors", 0)); skipped += int(a.get("skipped", 0))
print(f"{total - failed - skipped} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
PY
exit $status
