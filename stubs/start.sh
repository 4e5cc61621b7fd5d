#!/bin/sh
# Starts FSXcontrols with its stand-ins: builds it when needed, makes the stand-in HOME (FSX_HOME,
# default /tmp/fsxcontrols-home) from stubs/fsx when it does not exist yet, starts the stand-in
# simulator (not with FSX_NOSIM=1), and runs the program under Mono, under Xvfb when there is no
# display. Delete FSX_HOME to start again from stubs/fsx.
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/../src/FSXcontrols/bin/Debug/net48/FSXcontrols.exe"
[ -f "$exe" ] || dotnet build "$here/../src/FSXcontrols/FSXcontrols.csproj"
home=${FSX_HOME:-/tmp/fsxcontrols-home}
[ -d "$home" ] || "$here/mkhome.sh" "$home"
if [ -z "$FSX_NOSIM" ]; then
    HOME="$home" python3 "$here/simulator/fsxsim.py" < /dev/null &
    sim=$!
    trap 'kill $sim 2>/dev/null' EXIT
fi
if [ -z "$DISPLAY" ]; then
    # Xvfb prints its display number on -displayfd once it takes connections.
    display=$(mktemp)
    Xvfb -displayfd 3 -screen 0 1600x1200x24 -nolisten tcp 3>"$display" 2>/dev/null &
    xvfb=$!
    trap 'kill $xvfb ${sim:-} 2>/dev/null' EXIT
    for i in $(seq 300); do grep -q . "$display" && break; sleep 0.1; done
    DISPLAY=:$(cat "$display")
    export DISPLAY
fi
HOME="$home" mono "$exe" "$@"
