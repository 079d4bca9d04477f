#!/usr/bin/env bash
# Starts the CS cut/fill cross-section program (part 005), building it first when needed:
#   ./cs.sh [project.pcs]   (without a project file it opens the new-project wizard)
# It needs a display: run it on a desktop or under xvfb-run.
root="$(cd "$(dirname "$0")" && pwd)"
export MONO_IOMAP=all
exe="$root/005_CS/bin/Debug/CS.exe"
if [ ! -f "$exe" ] || [ -n "$(find "$root/005_CS" "$root/004_ColorIndex" "$root/006_DXFLibrary" "$root/007_TerrainLib" "$root/003_GARDENIA/src/TerrainLib" \( -name '*.cs' -o -name '*.resx' -o -name '*.csproj' -o -name 'CSData.xml' \) -newer "$exe" -not -path '*/obj/*' | head -1)" ]; then
    dotnet build "$root/005_CS/CS.csproj" -nologo -v q -clp:ErrorsOnly >&2 || exit 1
fi
exec mono "$exe" "$@"
