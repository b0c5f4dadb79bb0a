#!/usr/bin/env python3
"""Update-server stand-in (the real update server is not available).

Loopback HTTP server for the program's update client:
  GET /version.txt          <root>/version.txt, the version on offer, e.g. "1.0.1"
                            (delete it for "升级文件丢失", 1.0.0 or lower for "本机版本...",
                            higher for "是否安装新的版本")
  GET /ReceiptExpert.zip    zip of --app-dir, made at start
  GET .../GetLocationAction the host lookup: {"IP": "<--lookup-ip>", "Port": <--port>}
  anything else             a file under <root>, or 404

Listens on 127.0.0.1 and 127.0.0.2 (--bind); the lookup answers 127.0.0.2 because
the program treats 127.0.0.1 in that answer as a failed lookup.

Usage:  python3 stubs/update_server.py [--port 8063] [--root stubs/update]
            [--app-dir stubs/update/ReceiptExpert] [--bind 127.0.0.1,127.0.0.2] [--lookup-ip 127.0.0.2]

Program settings that point at it (default port 8063):
  Setting.db3, ClientContent.CONFIG.UpdateHostUrls first line: http://127.0.0.1:8063/
  or Config.db3 configs row  GetLocationAction = http://127.0.0.1:8063/GetLocationAction
  (at start the lookup puts 127.0.0.2:8063 first in UpdateHostUrls).
Stop it to see "域名错误或者搬家升级中".
"""
import argparse
import io
import json
import os
import threading
import zipfile
from functools import partial
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
APP_FILE = "ReceiptExpert.zip"


def make_zip(folder):
    data = io.BytesIO()
    with zipfile.ZipFile(data, "w", zipfile.ZIP_DEFLATED) as z:
        for base, _, files in os.walk(folder):
            for name in files:
                path = os.path.join(base, name)
                z.write(path, os.path.relpath(path, folder).replace(os.sep, "/"))
    return data.getvalue()


class Handler(SimpleHTTPRequestHandler):
    def __init__(self, *args, lookup=None, app_zip=None, **kwargs):
        self.lookup = lookup
        self.app_zip = app_zip
        super().__init__(*args, **kwargs)

    def send_bytes(self, body, content_type):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = self.path.split("?", 1)[0]
        if path.rstrip("/").endswith("/GetLocationAction"):
            self.send_bytes(json.dumps(self.lookup).encode("utf-8"), "application/json")
        elif path == "/" + APP_FILE and self.app_zip is not None:
            self.send_bytes(self.app_zip, "application/zip")
        else:
            super().do_GET()

    do_POST = do_GET


def main():
    parser = argparse.ArgumentParser(description="update-server stand-in")
    parser.add_argument("--port", type=int, default=8063)
    parser.add_argument("--root", default=os.path.join(HERE, "update"))
    parser.add_argument("--app-dir", default=os.path.join(HERE, "update", "ReceiptExpert"))
    parser.add_argument("--bind", default="127.0.0.1,127.0.0.2")
    parser.add_argument("--lookup-ip", default="127.0.0.2")
    args = parser.parse_args()

    app_zip = make_zip(args.app_dir) if os.path.isdir(args.app_dir) else None
    handler = partial(Handler, directory=args.root,
                      lookup={"IP": args.lookup_ip, "Port": args.port}, app_zip=app_zip)
    servers = [ThreadingHTTPServer((ip.strip(), args.port), handler) for ip in args.bind.split(",")]
    for server in servers[1:]:
        threading.Thread(target=server.serve_forever, daemon=True).start()
    print("update stand-in on %s port %d, root %s" % (args.bind, args.port, args.root), flush=True)
    servers[0].serve_forever()


if __name__ == "__main__":
    main()
