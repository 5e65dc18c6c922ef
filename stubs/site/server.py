#!/usr/bin/env python3
# Site stand-in: an HTTP proxy that stands in for the program's web site
# (www.newsreader-home.example) and for the feeds and favicons the program
# fetches from the web. It serves files from the folder beside it:
#   GET http://HOST/PATH?QUERY  ->  <this folder>/HOST/PATH
# Usage: python3 stubs/site/server.py [PORT]   (default 8765, binds 127.0.0.1)
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, unquote

ROOT = os.path.dirname(os.path.realpath(__file__))
TYPES = {".php": "text/html; charset=utf-8", ".html": "text/html; charset=utf-8",
         ".cgi": "text/html; charset=utf-8", ".rss": "application/rss+xml",
         ".xml": "application/rss+xml", ".opml": "text/xml", ".ico": "image/x-icon",
         ".mp3": "audio/mpeg"}


def content_type(path):
    name = os.path.basename(path)
    if name.startswith("GetPublicTree"):
        return "text/plain; charset=utf-8"
    if name == "atom.xml":
        return "application/atom+xml"
    return TYPES.get(os.path.splitext(name)[1].lower(), "application/octet-stream")


class Handler(BaseHTTPRequestHandler):
    def resolve(self):
        url = urlsplit(self.path)
        host = (url.netloc or self.headers.get("Host", "")).split(":", 1)[0].lower()
        path = unquote(url.path)
        if not path or path.endswith("/"):
            path += "index.html"
        full = os.path.join(ROOT, host, *[p for p in path.split("/") if p])
        return full if os.path.isfile(full) else None

    def answer(self, body):
        file = self.resolve()
        if file is None:
            data, ctype, code = b"Not found\n", "text/plain; charset=utf-8", 404
        else:
            with open(file, "rb") as f:
                data, ctype, code = f.read(), content_type(file), 200
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        if body:
            self.wfile.write(data)
        self.close_connection = True

    def do_GET(self):
        self.answer(True)

    def do_HEAD(self):
        self.answer(False)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    server.serve_forever()
