#!/usr/bin/env bash
# Builds the whole solution and runs every tests/*.Tests assembly under Mono inside Xvfb.
# Ends with the plain line "N passed, N failed"; exits non-zero when the build or a test fails.
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build Scientific.sln -c Debug -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | head -1)
passed=0; failed=0
for dll in tests/*.Tests/bin/Debug/*.Tests.dll; do
    xml=$(mktemp)
    xvfb-run -a mono "$runner" "$dll" -noshadow -xml "$xml" -parallel none
    p=$(grep -o 'passed="[0-9]*"' "$xml" | head -1 | tr -dc 0-9)
    f=$(grep -o 'failed="[0-9]*"' "$xml" | head -1 | tr -dc 0-9)
    [ -z "$p" ] && { p=0; f=1; }
    passed=$((passed + p)); failed=$((failed + ${f:-0}))
    rm -f "$xml"
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
