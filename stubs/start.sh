#!/bin/sh
# Starts FSXcontrols with its stand-ins: builds it when needed, makes the stand-in HOME (FSX_HOME,
# default /tmp/fsxcontrols-home) from stubs/fsx when it does not exist yet, and runs the program
# under Mono, under Xvfb when there is no display. Delete FSX_HOME to start again from stubs/fsx.
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/../src/FSXcontrols/bin/Debug/net48/FSXcontrols.exe"
[ -f "$exe" ] || dotnet build "$here/../src/FSXcontrols/FSXcontrols.csproj"
home=${FSX_HOME:-/tmp/fsxcontrols-home}
[ -d "$home" ] || "$here/mkhome.sh" "$home"
if [ -n "$DISPLAY" ]; then
    HOME="$home" exec mono "$exe" "$@"
else
    HOME="$home" exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe" "$@"
fi
