"""Stand-in for the score server behind www.gamescores.example, which can't be had here.

It takes the high scores that HighScoresForm posts to /__post_gamehs.php, keeps them while it
runs, and answers with a line built from what it got: the name, the total and its place among
the scores it holds. The program reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT).
Usage: python3 stubs/scoreserver.py [PORT]   (default 8765)
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

scores = []


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if urlsplit(self.path).path != "/__post_gamehs.php":
            self.send_error(404)
            return
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("ascii"))
        name, total = form.get("name", [""])[0], int(form.get("v1", ["0"])[0])
        scores.append(total)
        place = sorted(scores, reverse=True).index(total) + 1
        body = ("%s, your score %d is number %d of %d." % (name, total, place, len(scores))).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()
