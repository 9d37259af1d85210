#!/usr/bin/env bash
# The README's test command: starts the local IMAP server and the licence server stand-in, builds the whole solution
# and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tests/imap-server.sh start
pgrep -f stubs/LicenseServer/license_server.py >/dev/null || (python3 stubs/LicenseServer/license_server.py >/dev/null 2>&1 &)
dotnet build MailBackup.slnx
LD_PRELOAD="$PWD/bin/Debug/libiomap.so" xvfb-run -a dotnet test tests/Tests.csproj --no-build
