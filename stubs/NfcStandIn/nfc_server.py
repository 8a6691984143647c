#!/usr/bin/python3
"""Stand-in for the NFC redirect server: a server this machine lacks, that holds per label the URL
its NFC tag leads to. It takes what the program sends (EslDatabaseWatcher.SendNfcHTTPSPost): form
posts with user and password, and per label mac and url.

  python3 stubs/NfcStandIn/nfc_server.py PORT USER PASSWORD

listens on http://127.0.0.1:PORT/. A post with the right user and password is a login, answered
200 "login success" with a session cookie; it stores the label's URL when it also holds mac and url.
A wrong login is answered 403 "login failed" and stores nothing. A GET lists what is held, one
"mac url" a line; each stored URL is also printed.
"""
import secrets
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

PORT, USER, PASSWORD = int(sys.argv[1]), sys.argv[2], sys.argv[3]
urls = {}


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, text, cookie=None):
        body = text.encode()
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        if cookie:
            self.send_header("Set-Cookie", "session=" + cookie + "; Path=/")
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode(), keep_blank_values=True).items()}
        if form.get("user") != USER or form.get("password") != PASSWORD:
            self.answer(403, "login failed")
            return
        if "mac" in form and "url" in form:
            urls[form["mac"]] = form["url"]
            print(form["mac"], form["url"], flush=True)
        cookie = None if "session=" in self.headers.get("Cookie", "") else secrets.token_hex(8)
        self.answer(200, "login success", cookie)

    def do_GET(self):
        self.answer(200, "".join(mac + " " + url + "\n" for mac, url in sorted(urls.items())))

    def log_message(self, format, *args):
        pass


print("NFC stand-in on http://127.0.0.1:%d/" % PORT, flush=True)
HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
