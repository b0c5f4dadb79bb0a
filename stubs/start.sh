#!/usr/bin/env bash
# Starts the stand-ins that the program and its tests need, each only if it is not running yet:
#   Xvfb on $DISPLAY (default :99)            - the screen
#   cupsd with a CUPS-PDF queue "PDF"         - the printer (printed receipts land in $HOME/PDF/)
#   stubs/update_server.py on port 8063       - the update server (127.0.0.1 and 127.0.0.2)
#   stubs/license_server.py on port 8062      - the licence server, which always refuses
cd "$(dirname "$0")/.."
export DISPLAY="${DISPLAY:-:99}"
pgrep -f "Xvfb $DISPLAY " >/dev/null || { Xvfb "$DISPLAY" -screen 0 1280x800x24 >/dev/null 2>&1 & sleep 2; }
pgrep -x cupsd >/dev/null || { cupsd -f >/dev/null 2>&1 & sleep 2; }
lpstat -p PDF >/dev/null 2>&1 || { lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E && lpadmin -d PDF; }
pgrep -f stubs/update_server.py >/dev/null || { python3 stubs/update_server.py --port 8063 >/tmp/update_server.log 2>&1 & }
pgrep -f stubs/license_server.py >/dev/null || { python3 stubs/license_server.py --port 8062 >/tmp/license_server.log 2>&1 & }
sleep 1
