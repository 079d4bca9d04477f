#!/usr/bin/env bash
# Starts the CAD host stand-in with every plug-in part that is in the build:
#   ./cad.sh [drawing.dxf]   (commands and prompt answers are read from standard input)
root="$(cd "$(dirname "$0")" && pwd)"
export MONO_IOMAP=all
host="$root/stubs/CadHost/bin/Debug/CadHost.exe"
if [ ! -f "$host" ] || [ -n "$(find "$root" -name '*.cs' -newer "$host" -not -path '*/obj/*' -not -path '*/tests/*' | head -1)" ]; then
    dotnet build "$root/Scientific.sln" -nologo -v q -clp:ErrorsOnly >&2 || exit 1
fi
plugins=()
# The plug-in parts, each loaded once it is built.
for dll in ${PLUGINS:-001_AutodeskAutoCADMacroRecorder/bin/Debug/MacroRecorder.dll 003_GARDENIA/bin/Debug/GARDENIA.dll}; do
    [ -f "$root/$dll" ] && plugins+=("$root/$dll")
done
# Dialogs are real WinForms windows: without a display, run in Xvfb.
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a mono "$host" "$@" "${plugins[@]}"
fi
exec mono "$host" "$@" "${plugins[@]}"
