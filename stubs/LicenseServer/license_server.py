#!/usr/bin/env python3
# Stands in for the licence server (https://licensing.example/cgi-bin/...) that LicenseModule's Activate.cs calls: it refuses
# every request (HTTP 403), so no code activates and the program stays a demo. Listens on 127.0.0.1:8787 (the
# LicenseServer setting of MailBackup.exe.config). Start: python3 stubs/LicenseServer/license_server.py &
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def refuse(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        body = b"The licence server stand-in refuses activation."
        self.send_response(403)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST = refuse


HTTPServer(("127.0.0.1", 8787), Refuse).serve_forever()
