#!/bin/bash
# Builds every part and the stand-ins, then runs the xunit tests under Mono.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled LANG=C.UTF-8
dotnet build TELTELIN.slnx -nologo -v q
RUNNER=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
set +e -m
# The run gets its own temporary folder and process group (Xvfb, Mono, the stand-ins), both
# removed at the end.
export TMPDIR=$(mktemp -d)
xvfb-run -a mono "$RUNNER/xunit.console.exe" tests/TELTELIN.Tests/bin/Debug/net48/TELTELIN.Tests.dll -xml tests/results.xml -noshadow &
pid=$!
trap 'kill -- -$pid 2>/dev/null; rm -rf "$TMPDIR"' EXIT
wait $pid
rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse('tests/results.xml').getroot().find('assembly')
t, f, e = int(a.get('total')), int(a.get('failed')), int(a.get('errors'))
print(f"{t - f} passed, {f + e} failed")
PY
exit $rc
