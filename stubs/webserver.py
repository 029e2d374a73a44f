#!/usr/bin/env python3
"""Stand-in for the vendor's web server: answers the form posts that the programs make.

    python3 stubs/webserver.py PORT [ACCOUNTS]

Listens on 127.0.0.1:PORT. ACCOUNTS is a file of lines "user password quota" (bytes). Whether an
account has paid is billing: every account is unpaid until a line "paid <user>" is written to
this program's standard input (a test's own call). It prints "ready" once it listens and serves
until its standard input ends, so that it ends with the test process that started it.

    weblog.php       user, p, jobname, stat S|C, size, wid[, path, key_date, ctype]
                     OK<id> when the account may back up, else NU (no such user or wrong
                     password), NP (not paid), NC (no space configured), NS (no free space);
                     a C post adds its size to the account's used space
    isuserpaid.php   user, p: OK for a paid account, else NP
    testConnection.php  user: test
    testusage.php    user: <used>E<quota>E<free>
"""
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

accounts = {}   # user -> {"password", "quota", "used", "paid"}
lock = threading.Lock()
next_id = [0]


def weblog(form):
    account = accounts.get(form.get("user"))
    if account is None or account["password"] != form.get("p"):
        return "NU"
    if not account["paid"]:
        return "NP"
    if account["quota"] <= 0:
        return "NC"
    if form.get("stat") == "C":
        account["used"] += int(form.get("size", "0").strip() or 0)
        return "OK" + form.get("wid", "0")
    if account["used"] >= account["quota"]:
        return "NS"
    next_id[0] += 1
    return "OK" + str(next_id[0])


def isuserpaid(form):
    account = accounts.get(form.get("user"))
    ok = account is not None and account["password"] == form.get("p") and account["paid"]
    return "OK" if ok else "NP"


def testusage(form):
    account = accounts.get(form.get("user"), {"used": 0, "quota": 0})
    return "%dE%dE%d" % (account["used"], account["quota"], max(account["quota"] - account["used"], 0))


pages = {
    "/weblog.php": weblog,
    "/isuserpaid.php": isuserpaid,
    "/testConnection.php": lambda form: "test",
    "/testusage.php": testusage,
}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("latin-1")
        form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        page = pages.get(urlparse(self.path).path)
        if page is None:
            self.send_error(404)
            return
        with lock:
            answer = page(form).encode("ascii")
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)

    def log_message(self, format, *args):
        pass


def main():
    if len(sys.argv) > 2:
        with open(sys.argv[2]) as f:
            for line in f:
                fields = line.split()
                if len(fields) >= 3:
                    accounts[fields[0]] = {"password": fields[1], "quota": int(fields[2]), "used": 0, "paid": False}
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    print("ready", flush=True)
    read_commands()


def read_commands():
    for line in sys.stdin:
        fields = line.split()
        if len(fields) == 2 and fields[0] == "paid":
            with lock:
                if fields[1] in accounts:
                    accounts[fields[1]]["paid"] = True


if __name__ == "__main__":
    main()
