#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono and Xvfb, with the local IMAP server and the licence
# server stand-in started first. The README's test command.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tests/imap-server.sh start
dotnet build MailBackup.slnx
python3 stubs/LicenseServer/license_server.py &
LD_PRELOAD="$PWD/bin/Debug/libiomap.so" xvfb-run -a dotnet test tests/Tests.csproj --no-build
