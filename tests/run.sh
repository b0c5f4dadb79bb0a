#!/usr/bin/env bash
# Builds the program and its tests, starts what the tests need (Xvfb, the CUPS-PDF printer,
# the update-server and licence-server stand-ins), runs the xunit tests under Mono and prints
# "N passed, N failed". Exits 1 when a test fails.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all DISPLAY="${DISPLAY:-:99}"

bash stubs/start.sh
dotnet build tests/ReceiptExpert.Tests/ReceiptExpert.Tests.csproj -c Release -v q -nologo | grep -E "error|Warn|Build succeeded" || true
dll=tests/ReceiptExpert.Tests/bin/Release/net48/ReceiptExpert.Tests.dll
[ -f "$dll" ] || { echo "0 passed, 1 failed"; exit 1; }
# The runner sits beside the tests, so that Application.StartupPath is the folder holding the
# program and its template 收据模板.xlsx.
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.* "$(dirname "$dll")/"
mono "$(dirname "$dll")/xunit.console.exe" "$dll" -xml /tmp/receipt-tests.xml -parallel none
rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("/tmp/receipt-tests.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $rc
