#!/usr/bin/env python3
"""Licence-server stand-in (the real licence server is not available).

Answers every request (GET or POST, any path) with {"Result": false, "Message": "<--message>"},
so registration always fails with that text.

Usage:  python3 stubs/license_server.py [--port 8062] [--bind 127.0.0.1] [--message TEXT]

The program posts to Config.db3 configs row "LicenseServer", default http://127.0.0.1:8062/.
With nothing listening, the program treats that as a refusal too ("无法连接授权服务器").
"""
import argparse
import json
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    message = ""

    def refuse(self):
        length = int(self.headers.get("Content-Length") or 0)
        if length:
            self.rfile.read(length)
        body = json.dumps({"Result": False, "Message": self.message}, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = refuse
    do_POST = refuse


def main():
    parser = argparse.ArgumentParser(description="licence-server stand-in: refuses everything")
    parser.add_argument("--port", type=int, default=8062)
    parser.add_argument("--bind", default="127.0.0.1")
    parser.add_argument("--message", default="授权服务器拒绝：注册码无效，未予授权")
    args = parser.parse_args()
    Handler.message = args.message
    server = ThreadingHTTPServer((args.bind, args.port), Handler)
    print("licence stand-in on %s:%d (refuses every request)" % (args.bind, args.port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
