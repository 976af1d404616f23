#!/bin/sh
# Rebuilds the committed content in xnb/ from the sources beside this script.
# Needs (x86-64 Debian): ffmpeg, libminizip1, fonts-dejavu-core, python3.
set -e
cd "$(dirname "$0")"
mkdir -p obj/libdl
ln -sf /usr/lib/x86_64-linux-gnu/libdl.so.2 obj/libdl/libdl.so
dotnet tool restore
DOTNET_ROLL_FORWARD=Major LD_LIBRARY_PATH="$PWD/obj/libdl" dotnet mgcb /@:Content.mgcb
python3 Audio/make_xact.py
