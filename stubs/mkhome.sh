#!/bin/sh
# Stand-in set-up, not part of the program: makes a fresh HOME holding the stand-in simulator of
# stubs/fsx: the install folder in DIR/FSX (with a stand-in fsx.exe that only carries the version),
# the user folder in DIR/.config/Microsoft/FSX (Mono's ApplicationData; @HOME@ in fsx.cfg and EQmodule.cfg becomes DIR),
# SimConnect.ini in DIR/Flight Simulator X Files (Mono's Personal folder is HOME), the stand-in
# joysticks in DIR/dinput8.cfg (read by stubs/native/dinput8.c), the SimConnect client setting in
# DIR/SimConnect.cfg (the client looks in My Documents, HOME under Mono), and the registry value
# (Mono keeps the registry under HOME) that points the program at the install folder.
set -e
here=$(cd "$(dirname "$0")" && pwd)
home=$(realpath -m "${1:?usage: mkhome.sh DIR}")
reg="$home/.mono/registry/CurrentUser/software/microsoft/microsoft games/flight simulator/10.0"
rm -rf "$home"
mkdir -p "$home/.config/Microsoft" "$reg"
cp -a "$here/fsx/install" "$home/FSX"
cp -a "$here/fsx/profile" "$home/.config/Microsoft/FSX"
cp -a "$here/fsx/documents" "$home/Flight Simulator X Files"
cp "$here/fsx/dinput8.cfg" "$here/fsx/SimConnect.cfg" "$home/"
sed -i "s|@HOME@|$home|g" "$home/.config/Microsoft/FSX/fsx.cfg" "$home/.config/Microsoft/FSX/EQmodule.cfg"
# Scenery.cfg lives in CommonApplicationData\Microsoft\FSX, which Mono fixes at /usr/share; its
# paths are relative to the install folder, so one copy serves every HOME.
if mkdir -p /usr/share/Microsoft/FSX 2>/dev/null && [ -w /usr/share/Microsoft/FSX ]; then
    cp "$here/fsx/global/Scenery.cfg" /usr/share/Microsoft/FSX/
else
    echo "mkhome.sh: /usr/share/Microsoft/FSX is not writable, Scenery.cfg not installed" >&2
fi
mcs -nologo -out:"$home/FSX/fsx.exe" "$here/fsx/install/fsx.cs"
printf '<values>\n<value name="AppPath" type="string">%s/FSX/</value>\n</values>\n' "$home" > "$reg/values.xml"
