#!/bin/sh
# Builds the stand-in XML gauge cabinet install/Gauges/Cessna.cab (MSZIP) from the gauges in
# Cessna/ and small 24-bit bitmaps drawn here. Needs gcab and ImageMagick's convert.
# Not part of the program.
#
# Cabinet entries (gcab stores the folder as "640\"):
#   Airspeed.xml  FS9 schema   <Gauge Name="Airspeed">
#   Clock.xml     FSX schema   <SimBase.Document> / <SimGauge.Gauge id="Clock">
#   asi_background.bmp asi_tape.bmp window_mask.bmp clock_face.bmp clock_digits.bmp
#   640\asi_needle.bmp 640\clock_hand.bmp   only in 640\ (GaugeHeader falls back to it)
#   640\clock_face.bmp                      shadowed by the root clock_face.bmp (red, unused)
# window_mask.bmp is a MaskImage: its rgb(1,1,1) pixels are the window the image shows through.
# Black is the transparent colour of every layer.
set -eu
cd "$(dirname "$0")"
out=../install/Gauges/Cessna.cab
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
mkdir "$tmp/640"

bmp() { f=$1; shift; convert "$@" -type TrueColor "BMP3:$tmp/$f"; }
ticks='line 32,3 32,9 line 61,32 55,32 line 32,61 32,55 line 3,32 9,32'
arc='line 7.6,23.1 12.1,15.3 line 12.1,15.3 19,9.5 line 19,9.5 27.5,6.4 line 27.5,6.4 36.5,6.4 line 36.5,6.4 45,9.5'

bmp asi_background.bmp -size 64x64 xc:black -fill 'rgb(40,40,40)' -stroke 'rgb(200,200,200)' \
    -draw 'circle 32,32 32,1' -fill none -stroke white -draw "$ticks" \
    -stroke 'rgb(0,160,0)' -strokewidth 3 -draw "$arc"
bmp 640/asi_needle.bmp -size 6x28 xc:black -fill white -draw 'rectangle 2,0 3,26'
bmp asi_tape.bmp -size 16x64 xc:'rgb(20,20,20)' -fill white \
    -draw 'rectangle 0,4 15,5 rectangle 0,20 15,21 rectangle 0,36 15,37 rectangle 0,52 15,53'
bmp window_mask.bmp -size 24x12 xc:'rgb(90,90,90)' -fill 'rgb(1,1,1)' -draw 'rectangle 3,2 20,9'
bmp clock_face.bmp -size 64x64 xc:black -fill 'rgb(30,30,60)' -stroke 'rgb(200,200,200)' \
    -draw 'circle 32,32 32,1' -fill none -stroke white -draw "$ticks"
bmp 640/clock_face.bmp -size 64x64 xc:black -fill 'rgb(160,0,0)' -draw 'circle 32,32 32,1'
bmp 640/clock_hand.bmp -size 4x22 xc:black -fill 'rgb(255,220,0)' -draw 'rectangle 1,0 2,21'
bmp clock_digits.bmp -size 16x40 xc:'rgb(20,20,20)' -fill 'rgb(255,220,0)' \
    -draw 'rectangle 4,4 11,5 rectangle 4,14 11,15 rectangle 4,24 11,25 rectangle 4,34 11,35'
cp Cessna/Airspeed.xml Cessna/Clock.xml "$tmp/"

# Fixed dates, so the cabinet only changes when its contents do.
export TZ=UTC
find "$tmp" -exec touch -d '2006-10-17 12:00:00' {} +
(cd "$tmp" && gcab -c -z Cessna.cab Airspeed.xml Clock.xml asi_background.bmp asi_tape.bmp \
    window_mask.bmp clock_face.bmp clock_digits.bmp 640/asi_needle.bmp 640/clock_hand.bmp \
    640/clock_face.bmp)
mkdir -p "$(dirname "$out")"
cp "$tmp/Cessna.cab" "$out"
gcab -l "$out"
