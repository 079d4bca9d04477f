#!/usr/bin/env bash
# Builds and runs the TerrainLib example on the CAD host stand-in (under Xvfb, for the library's
# message boxes):  examples/TerrainLib/run.sh [points.csv [polylines.txt]] [job ...]
# With no files given it uses survey.csv and polylines.txt beside this script.
here="$(cd "$(dirname "$0")" && pwd)"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build "$here/TerrainLibExample.csproj" -nologo -v q -clp:ErrorsOnly >&2 || exit 1
if [ ! -f "${1:-}" ]; then
    set -- "$here/survey.csv" "$here/polylines.txt" "$@"
fi
exec xvfb-run -a mono "$here/bin/Debug/TerrainLibExample.exe" "$@"
