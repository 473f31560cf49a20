#!/usr/bin/env python3
# Stand-in for MonoCalendar's update server (www.app-updates.example), which cannot be reached
# here. It serves HTTP on 127.0.0.1 as an HTTP proxy receives the requests, so the program reaches
# it through http_proxy=http://127.0.0.1:PORT:
#   version.php     -> the newest version it knows, as plain text
#   downloads.html  -> a page naming that version
#   anything else   -> 404
# Usage: update_server.py PORT [VERSION]; without VERSION it reads version.txt beside this file,
# at every request, so the version can be changed while it runs.
import http.server
import os
import sys
import urllib.parse

PORT = int(sys.argv[1])
VERSION = sys.argv[2] if len(sys.argv) > 2 else None


def newest_version():
    if VERSION:
        return VERSION
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "version.txt")) as f:
        return f.read().strip()


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.urlsplit(self.path).path
        if path == "/version.php":
            self.reply("text/plain", newest_version())
        elif path == "/downloads.html":
            self.reply("text/html", "<html><body><h1>MonoCalendar %s</h1></body></html>" % newest_version())
        else:
            self.send_error(404)

    def reply(self, kind, text):
        body = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
