#!/usr/bin/env bash
# Builds every project of the solution and runs the xUnit tests under Mono.
# Mono's Windows Forms needs an X display: the runner runs under xvfb-run.
# It runs under a French system language (fr_FR), which the start's automatic language detection is tested against.
# Prints a closing line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
dotnet build CallIt.sln -c Debug -nologo -v q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
export MONO_IOMAP=all
log=$(mktemp)
set +e
LC_ALL=fr_FR.UTF-8 xvfb-run -a mono "$runner" tests/CallIt.Tests/bin/Debug/net48/CallIt.Tests.dll -noshadow -parallel none | tee "$log"
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$log" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
