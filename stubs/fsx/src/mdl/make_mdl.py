#!/usr/bin/env python3
# Writes the stand-in interior model of the C172 for ModelReader (src/FSXcontrols/ModelReader.cs). Not part
# of the program. The real layout of mouse areas in an FSX model is not known here: this is the reader's own
# layout, chunks of a 4-character id, a uint32 little-endian size and the data padded to an even length:
#   RIFF <size> MDLX
#     MDLH <8>            header, skipped by the reader
#     LIST <size> MOUS    the mouse areas
#       MREC <size>       one mouse area, made of chunks:
#         SCRP <n>        the script (RPN code), NUL-terminated
#         TTIP <n>        the tooltip, NUL-terminated (left out when the area has none)
#         MFLG <4>        the MouseFlags (src/FSXcontrols/FSXcontrols.cs), uint32
#   python3 make_mdl.py [output]
import os, struct, sys

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, '..', '..', 'install', 'SimObjects', 'Airplanes', 'C172', 'model', 'Cessna172SP_interior.mdl')
Rclk, Lclk, Lrel, Wup, Wdn = 0x80000000, 0x20000000, 0x00020000, 0x00004000, 0x00002000

AREAS = [   # script, tooltip or None, mouse flags
    ('(L:BatteryMaster, bool) ! (>L:BatteryMaster, bool)', 'Master battery', Lclk),
    ('(A:GENERAL ENG RPM:1, rpm) 100 + (>L:RpmBug, number)', 'RPM bug', Wup | Wdn),
    ('(L:CabinLight, bool) ! (>L:CabinLight, bool)', None, Lclk | Lrel),
    ('(>K:GEAR_TOGGLE)', 'Landing gear lever', Lclk | Rclk),
]


def chunk(cid, data):
    return cid.encode('ascii') + struct.pack('<I', len(data)) + data + (b'\0' if len(data) % 2 else b'')


def text(s):
    return s.encode('ascii') + b'\0'


def area(script, hint, flags):
    return chunk('MREC', chunk('SCRP', text(script)) + (chunk('TTIP', text(hint)) if hint else b'')
                 + chunk('MFLG', struct.pack('<I', flags)))


def main():
    out = sys.argv[1] if len(sys.argv) > 1 else OUT
    body = chunk('MDLH', struct.pack('<II', 1, len(AREAS))) + chunk('LIST', b'MOUS' + b''.join(area(*a) for a in AREAS))
    with open(out, 'wb') as f:
        f.write(b'RIFF' + struct.pack('<I', 4 + len(body)) + b'MDLX' + body)


if __name__ == '__main__':
    main()
