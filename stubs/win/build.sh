#!/usr/bin/env bash
# Builds the Windows API stand-ins (user32.c, kernel32.c) into the folder given as $1.
# Mono looks a DllImport("user32.dll") up as libuser32.so on LD_LIBRARY_PATH, keeping the case
# of the name, so "User32.dll" needs libUser32.so too: a link to the same library.
# kernel32.dll is mapped by Mono's own config, so src/App.config maps it to libkernel32.so.
set -euo pipefail
out="$1"
cd "$(dirname "$0")"
for lib in user32 kernel32; do
  gcc -shared -fPIC -O2 -Wall -o "$out/lib$lib.so" "$lib.c"
done
ln -sf libuser32.so "$out/libUser32.so"
