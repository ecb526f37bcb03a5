#!/usr/bin/env bash
# Builds IxleVik's tests and runs them under Mono with xunit's console runner, then prints
# "IxleVik: N passed, N failed, N skipped". Exits non-zero when the build or a test fails.
# Needs Debian's mono-runtime and mono-devel; MONO_IOMAP=all keeps IxleVik's backslash paths working.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build -c Release -nologo -v q IxleVik.Tests.csproj || exit 1
out=bin/Release/net48
log=$(mktemp)
MONO_IOMAP=all mono "$out/xunit-runner/xunit.console.exe" "$out/IxleVik.Tests.dll" -noshadow -parallel none | tee "$log"
rc=${PIPESTATUS[0]}
summary=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | tail -1)
rm -f "$log"
if [ -z "$summary" ]; then
    echo "IxleVik: the test runner gave no summary"
    exit 1
fi
read -r total errors failed skipped <<<"$(sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/' <<<"$summary")"
echo "IxleVik: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
[ "$rc" -eq 0 ] && [ $((errors + failed)) -eq 0 ] && [ "$total" -gt 0 ]
