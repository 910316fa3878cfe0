#!/usr/bin/env python3
# Stand-in for the web site that receives otoreporter's reports: takes the POSTs on 127.0.0.1 at the port
# of URL in the settings file given (default src/otoreporter.ini), prints each one's fields, answers 200 OK.
import email.parser, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer


class Report(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        ctype = self.headers.get("Content-Type", "")
        if ctype.startswith("multipart/"):
            form = email.parser.BytesParser().parsebytes(b"Content-Type: " + ctype.encode() + b"\r\n\r\n" + body)
            fields = [(part.get_param("name", header="content-disposition"), part.get_payload(decode=True).decode("latin-1"))
                      for part in form.get_payload()]
        else:
            fields = urllib.parse.parse_qsl(body.decode("latin-1"), keep_blank_values=True)
        print("POST " + self.path + " " + " ".join(f"{k}={v}" for k, v in fields), flush=True)
        self.send_response(200)
        self.end_headers()
        self.wfile.write(b"OK")

    def log_message(self, *args):
        pass


settings = dict(line.split("=", 1) for line in open(sys.argv[1] if len(sys.argv) > 1 else "src/otoreporter.ini")
                if "=" in line and not line.startswith(";"))
HTTPServer(("127.0.0.1", urllib.parse.urlparse(settings["URL"].strip()).port or 80), Report).serve_forever()
