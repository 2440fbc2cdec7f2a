#!/usr/bin/env bash
# Builds the Windows Installer stand-in (msi.c) into $1/libmsi.so, and $1/msi.dll: a file that
# carries only a Windows Installer 5.0 version resource, for ApplicationUtils.IsMSI31orLaterInstalled;
# $1/msiexec, the removal that stubs/bin/msiexec.exe hands /x to (msiexec.c).
set -euo pipefail
out="$1"
gcc -shared -fPIC -O2 -Wall -o "$out/libmsi.so" msi.c
gcc -O2 -Wall -o "$out/msiexec" msiexec.c -L"$out" -lmsi -Wl,-rpath,'$ORIGIN'
echo '[assembly: System.Reflection.AssemblyFileVersion("5.0.0.0")]' > "$out/msi_version.cs"
mcs -nologo -target:library -out:"$out/msi.dll" "$out/msi_version.cs"
