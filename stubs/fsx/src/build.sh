#!/bin/sh
# Builds the stand-in simulator binaries into ../install with mingw-w64 (apt package mingw-w64):
#   Gauges/StandIn.gau  32-bit DLL, Linkage starts with 0, EQIMC/Events resource (standin.rc)
#   Gauges/Bell206.gau  32-bit DLL, Linkage starts with 19
#   Gauges/Broken.gau   not a PE file
#   language.dll        32-bit resource-only DLL with a STRINGTABLE (language.rc)
#   Modules/EQmodule.dll  32-bit resource-only DLL, no Linkage, EQIMC/Events resource (eqmodule.rc)
# Not part of the program. No timestamps are written, so rebuilding gives the same bytes.
set -e
cd "$(dirname "$0")"
out=../install
tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
cc="i686-w64-mingw32-gcc -Os -s -shared -nostdlib -Wl,--no-insert-timestamp"
i686-w64-mingw32-windres -O coff standin.rc -o "$tmp/standin.res"
i686-w64-mingw32-windres -O coff language.rc -o "$tmp/language.res"
i686-w64-mingw32-windres -O coff eqmodule.rc -o "$tmp/eqmodule.res"
mkdir -p "$out/Gauges" "$out/Modules"
$cc -DFIRST=0 -Wl,-e,_DllMainCRTStartup@12 -o "$out/Gauges/StandIn.gau" gauge.c gauge.def "$tmp/standin.res"
$cc -DFIRST=19 -Wl,-e,_DllMainCRTStartup@12 -o "$out/Gauges/Bell206.gau" gauge.c gauge.def
$cc -Wl,-e,0 -o "$out/language.dll" "$tmp/language.res"
$cc -Wl,-e,0 -o "$out/Modules/EQmodule.dll" "$tmp/eqmodule.res"
printf 'not a gauge\r\n' > "$out/Gauges/Broken.gau"
