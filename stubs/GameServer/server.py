#!/usr/bin/env python3
"""Stand-in for the game server behind the game's NetManager (gift codes, logs, the night flag).

Serves 127.0.0.1:<port>; the game finds it through "award_url" in its config. Every request is a
GET whose last path segment names the call, with a "device" query field, and every answer is a
JSON object of strings carrying "night" ("1" or "0"):
  night                                  -> {"night": ...}
  log?type=&count=&kind=&price=&name=    -> prints the line (and appends it to --log), {"result": "ok"}
  exchange?code=                         -> {"result": "ok", "store": <store id>} the first time a
                                            device uses a code listed in --codes, "used" after,
                                            "invalid" for an unknown code
The codes file holds one "CODE<tab>store id" a line; "#" starts a comment. Used codes are kept in
memory for the server's run.
"""
import argparse
import json
import os
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse


def load_codes(path):
    codes = {}
    with open(path, encoding="utf-8") as f:
        for line in f:
            line = line.split("#", 1)[0].strip()
            if line:
                code, store = line.split("\t")
                codes[code.strip()] = store.strip()
    return codes


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--port", type=int, default=8643)
    ap.add_argument("--codes", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "codes.txt"))
    ap.add_argument("--night", choices=["auto", "0", "1"], default="auto",
                    help="the night flag; auto: 1 from 22:00 to 06:00 local time")
    ap.add_argument("--log", help="also append the game's log lines to this file")
    args = ap.parse_args()
    codes = load_codes(args.codes)
    used = set()

    def night():
        if args.night != "auto":
            return args.night
        hour = time.localtime().tm_hour
        return "1" if hour >= 22 or hour < 6 else "0"

    class Handler(BaseHTTPRequestHandler):
        def do_GET(self):
            url = urlparse(self.path)
            query = {k: v[0] for k, v in parse_qs(url.query).items()}
            call = url.path.rstrip("/").rsplit("/", 1)[-1]
            device = query.get("device", "")
            reply = {"night": night()}
            if call == "log":
                line = "\t".join([time.strftime("%Y-%m-%d %H:%M:%S"), device] +
                                 [query.get(k, "") for k in ("type", "count", "kind", "price", "name")])
                print("log", line, flush=True)
                if args.log:
                    with open(args.log, "a", encoding="utf-8") as f:
                        f.write(line + "\n")
                reply["result"] = "ok"
            elif call == "exchange":
                code = query.get("code", "")
                if code not in codes:
                    reply["result"] = "invalid"
                elif (code, device) in used:
                    reply["result"] = "used"
                else:
                    used.add((code, device))
                    reply["result"] = "ok"
                    reply["store"] = codes[code]
                print("exchange", device, code, reply["result"], flush=True)
            elif call != "night":
                self.send_error(404)
                return
            body = json.dumps(reply).encode("utf-8")
            self.send_response(200)
            self.send_header("Content-Type", "application/json; charset=utf-8")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)

        def log_message(self, fmt, *a):
            pass

    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("game server on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
