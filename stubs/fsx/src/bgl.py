#!/usr/bin/env python3
# Writes the stand-in scenery file install/Scenery/0301/Scenery/APX47100.bgl for BGLreader
# (src/FSXcontrols/BGLreader.cs). Not part of the program. The data are made up: one
# airport KSTB "Stand-in Field" with an ATIS and a tower frequency and runway 09/27 whose end 27
# has the ILS ISTB, the VOR-DME STB and the NDB TB. The layout is the reader's own, little-endian:
#   header      56 bytes; the reader takes only the section count at byte 20
#   sections    20 bytes each from byte 56: type, flags, subsection count, offset, size
#               (3 airports, 19 VOR and ILS, 23 NDB; the reader skips any other type)
#   subsection  16 bytes: id, record count, offset of the first record, size
#   record      uint16 type, uint32 size (with these 6 bytes), fixed part, child records
# Positions: longitude (lon + 180) * 2^30 / 480, latitude (90 - lat) * 2^30 / 360, altitude mm.
# Frequencies in Hz, ranges and lengths in metres. Idents are base 38 (" -0..9A..Z"), shifted left
# 5 bits in a record's own ident; a navaid's next word is its airport << 11 | its region. A runway
# end names its ILS by the unshifted code, and the reader pairs them by airport and that code.
# Magnetic variation is what the reader adds to a true heading: 345 for 15 degrees east.
#   python3 bgl.py [output]
#   python3 bgl.py odd [output]   writes tests/FSXcontrols.Tests/Odd.bgl instead (see odd())
import math, os, struct, sys

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, '..', 'install', 'Scenery', '0301', 'Scenery', 'APX47100.bgl')
MAGVAR = 345.0


def code(s):
    n = 0
    for c in s:
        n = n * 38 + ' -0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ'.index(c)
    return n


def pos(lat, lon, ft):
    return struct.pack('<iii', round((lon + 180) * 2 ** 30 / 480), round((90 - lat) * 2 ** 30 / 360),
                       math.ceil(ft * 304.8))


def rec(rtype, data):
    return struct.pack('<HI', rtype, 6 + len(data)) + data


def name(s):
    return rec(25, s.encode('ascii'))


AP, REGION = code('KSTB'), code('K1')
LAT, LON, ELEV = 47.5, -122.0, 433


def airport():
    com = lambda typ, hz, s: rec(18, struct.pack('<HI', typ, hz) + s.encode('ascii'))
    runway = rec(4, struct.pack('<HBBBBII', 0, 9, 0, 27, 0, 0, code('ISTB')) + pos(LAT, LON, ELEV)
                 + struct.pack('<ffffHBB', 1600.0, 30.0, 105.0, 0.0, 0, 0, 0))
    start = rec(17, struct.pack('<BB', 27, 0) + pos(LAT, LON + 0.0105, ELEV) + struct.pack('<f', 285.0))
    kids = name('Stand-in Field') + com(1, 127250000, 'STAND-IN ATIS') + com(6, 118300000, 'STAND-IN TOWER') \
        + runway + start
    fixed = struct.pack('<6B', 1, 2, 1, 0, 0, 0) + pos(LAT, LON, ELEV) + pos(LAT + 0.002, LON, ELEV) \
        + struct.pack('<fIIII', MAGVAR, AP << 5, REGION, 0, 0)
    return rec(60, fixed + kids)


def ils():
    at = pos(LAT, LON + 0.0105, ELEV)
    kids = rec(20, struct.pack('<BBff', 27, 0, 285.0, 5.0)) \
        + rec(21, struct.pack('<H', 0) + pos(LAT, LON + 0.0095, ELEV) + struct.pack('<ff', 18520.0, 3.0)) \
        + rec(22, struct.pack('<H', 0) + at + struct.pack('<f', 37040.0)) + name('STAND-IN ILS 27')
    return rec(19, struct.pack('<BB', 4, 4 | 8 | 16) + at + struct.pack('<IffII', 110300000, 33336.0, MAGVAR,
                                                                            code('ISTB') << 5, AP << 11 | REGION) + kids)


def vor():
    return rec(19, struct.pack('<BB', 2, 1 | 16) + pos(47.55, -122.1, 1200) + struct.pack(
        '<IffII', 113900000, 74080.0, MAGVAR, code('STB') << 5, REGION) + name('STAND-IN'))


def ndb():
    return rec(23, struct.pack('<H', 2) + struct.pack('<I', 350000) + pos(47.45, -121.9, 500) + struct.pack(
        '<ffII', 46300.0, MAGVAR, code('TB') << 5, REGION) + name('TESTBED'))


def odd():
    # Odd.bgl, for NavigationTests: KSTC "Plain Field" with a runway without ILS and nothing else,
    # KSTD "Lost Field" whose runway ends both name an ILS (IXXX) that no file holds, and the NDB
    # TC twice at one frequency a little apart, first named "TC", then "TEST CREEK".
    def field(ap, title, lon, ils):
        runway = rec(4, struct.pack('<HBBBBII', 0, 18, 0, 36, 0, ils, ils) + pos(47.3, lon, 100)
                     + struct.pack('<ffffHBB', 1200.0, 30.0, 180.0, 0.0, 0, 0, 0))
        return rec(60, struct.pack('<6B', 1, 1, 0, 0, 0, 0) + pos(47.3, lon, 100) + pos(47.3, lon, 100)
                   + struct.pack('<fIIII', MAGVAR, code(ap) << 5, REGION, 0, 0) + name(title) + runway)
    tc = lambda title, lon: rec(23, struct.pack('<HI', 2, 300000) + pos(47.4, lon, 500) + struct.pack(
        '<ffII', 46300.0, MAGVAR, code('TC') << 5, REGION) + name(title))
    return [(3, [field('KSTC', 'Plain Field', -121.5, 0), field('KSTD', 'Lost Field', -121.4, code('IXXX'))]),
            (23, [tc('TC', -121.6), tc('TEST CREEK', -121.61)])]


def main():
    sections = [(3, [airport()]), (19, [ils(), vor()]), (23, [ndb()])]
    if sys.argv[1:2] == ['odd']:
        sections = odd()
        sys.argv[1:] = sys.argv[2:] or [os.path.join(HERE, '..', '..', '..', 'tests', 'FSXcontrols.Tests', 'Odd.bgl')]
    tables = 56 + 20 * len(sections)
    data = tables + 16 * len(sections)
    head, subs, body = b'', b'', b''
    for i, (stype, recs) in enumerate(sections):
        blob = b''.join(recs)
        head += struct.pack('<IIIII', stype, 1, 1, tables + 16 * i, 16)
        subs += struct.pack('<IIII', 0, len(recs), data + len(body), len(blob))
        body += blob
    out = sys.argv[1] if len(sys.argv) > 1 else OUT
    os.makedirs(os.path.dirname(out), exist_ok=True)
    with open(out, 'wb') as f:
        f.write(struct.pack('<IIQII', 0x19920201, 56, 0, 0x08051803, len(sections)) + bytes(32) + head + subs + body)


main()
