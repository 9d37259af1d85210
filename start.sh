#!/usr/bin/env bash
# Starts MailBackup as the README says: the local IMAP server and the licence server stand-in first, then
# MailBackup.exe <email> <keycode> under Mono (under Xvfb where there is no display).
# Usage: ./start.sh [email] [keycode]
set -euo pipefail
cd "$(dirname "$0")"
bash tests/imap-server.sh start
pgrep -f stubs/LicenseServer/license_server.py >/dev/null || (python3 stubs/LicenseServer/license_server.py >/dev/null 2>&1 &)
dotnet build MailBackup.slnx >/dev/null
cd bin/Debug
# Mono names its other processes after the runtime's file: a copy of it named MailBackup lets Program find a second
# instance by its process name, as on Windows.
cp -u /usr/bin/mono-sgen MailBackup
run=(env LD_PRELOAD="$PWD/libiomap.so" ./MailBackup MailBackup.exe "${1:-testuser@aol.com}" "${2:-DEMO}")
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a "${run[@]}"; else exec "${run[@]}"; fi
