#!/usr/bin/env bash
# Builds the chip card stand-in (cardsim.c) into stubs/chipcard/build/libcardsim.so.
# LorraZo.ChipCard copies that file beside its assembly when it exists at build time, and its
# LorraZo.ChipCard.dll.config maps WINSCARD.DLL, mcscm.dll and kernel32 LoadLibrary to it, so run
# this before `dotnet build`. Needs gcc (Linux only; Windows uses the real drivers).
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p build
gcc -shared -fPIC -O2 -Wall -Wextra -fvisibility=hidden -o build/libcardsim.so cardsim.c -lpthread
echo "built $(pwd)/build/libcardsim.so"
