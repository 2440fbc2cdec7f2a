#!/usr/bin/env python3
"""Stand-in for QuickBase, the hosted database the problem reporter sends to.

A loopback HTTP server speaking the part of the QuickBase HTTP/XML API that the reporter uses:
POST /db/<dbid> with a QUICKBASE-ACTION header and a <qdbapi> body, for API_Authenticate,
API_GetSchema (application or table), API_AddRecord, API_EditRecord (file attachments in base64)
and API_DoQuery ({'fid'.EX.'value'} terms joined by AND/OR, read left to right). Uploaded files
are served back at GET /up/<dbid>/a/r<rid>/e<fid>/v0. Applications, tables, fields and records
are kept in memory, seeded from a JSON file.

Usage: quickbase_server.py SEED.json [PORT]   (port 0 or none: a free port; prints "PORT <n>")
"""
import base64
import json
import re
import sys
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Store:
    def __init__(self, seed):
        self.lock = threading.Lock()
        self.tickets = set(seed.get("tickets", []))
        self.users = seed.get("users", {})
        self.apps = {}
        self.tables = {}
        for app in seed["apps"]:
            self.apps[app["dbid"]] = app
            for table in app["tables"]:
                table["fields"] = [{"id": f[0], "label": f[1], "type": f[2]} for f in table["fields"]]
                table.setdefault("records", [])
                table["next_rid"] = 1 + max([r["rid"] for r in table["records"]] or [0])
                self.tables[table["dbid"]] = table


def field_name(label):
    return re.sub(r"[^a-z0-9]", "_", label.lower())


def sub(parent, tag, text=None, **attrs):
    e = ET.SubElement(parent, tag, {k: str(v) for k, v in attrs.items()})
    if text is not None:
        e.text = str(text)
    return e


class QuickBaseError(Exception):
    def __init__(self, code, text):
        Exception.__init__(self, text)
        self.code = code


def parse_query(query):
    """[(joiner, fid, value)] for {'fid'.EX.'value'} terms; joiner is None, AND or OR."""
    terms = re.findall(r"(AND|OR)?\{'?(\d+)'?\.EX\.'?([^'}]*)'?\}", query)
    if not terms and query:
        raise QuickBaseError(31, "Bad query: " + query)
    return [(j or None, int(fid), value) for j, fid, value in terms]


def matches(record, terms, fields):
    result = None
    for joiner, fid, value in terms:
        stored = record["values"].get(fid, "")
        if fields[fid]["type"] == "checkbox":
            hit = (stored == "1") == (value in ("1", "true", "yes"))
        else:
            hit = stored.lower() == value.lower()
        if result is None:
            result = hit
        elif joiner == "OR":
            result = result or hit
        else:
            result = result and hit
    return True if result is None else result


class Handler(BaseHTTPRequestHandler):
    store = None

    def log_message(self, fmt, *args):
        pass

    def reply(self, status, body, content_type="application/xml"):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        m = re.match(r"^/up/([^/]+)/a/r(\d+)/e(\d+)/v0$", self.path)
        table = self.store.tables.get(m.group(1)) if m else None
        record = table and next((r for r in table["records"] if r["rid"] == int(m.group(2))), None)
        data = record and record["files"].get(int(m.group(3)))
        if not data:
            self.reply(404, b"not found", "text/plain")
        else:
            self.reply(200, data[1], "application/octet-stream")

    def do_POST(self):
        action = self.headers.get("QUICKBASE-ACTION", "")
        dbid = self.path.split("/db/", 1)[-1].split("?")[0]
        length = int(self.headers.get("Content-Length", 0))
        out = ET.Element("qdbapi")
        sub(out, "action", action)
        try:
            request = ET.fromstring(self.rfile.read(length))
            with self.store.lock:
                errcode, body = 0, self.dispatch(action, dbid, request)
        except QuickBaseError as e:
            errcode, body = e.code, []
            sub(out, "errcode", e.code)
            sub(out, "errtext", str(e))
        except ET.ParseError as e:
            errcode, body = 2, []
            sub(out, "errcode", 2)
            sub(out, "errtext", "Invalid input: " + str(e))
        if errcode == 0:
            sub(out, "errcode", 0)
            sub(out, "errtext", "No error")
            out.extend(body)
        self.reply(200, ET.tostring(out, encoding="utf-8"))

    def dispatch(self, action, dbid, request):
        store = self.store
        if action == "API_Authenticate":
            user, password = request.findtext("username"), request.findtext("password")
            if store.users.get(user) != password:
                raise QuickBaseError(20, "Unknown username/password")
            ticket = "ticket_" + user
            store.tickets.add(ticket)
            e = ET.Element("ticket")
            e.text = ticket
            return [e]
        if request.findtext("ticket") not in store.tickets:
            raise QuickBaseError(4, "Bad ticket")
        if action == "API_GetSchema" and dbid in store.apps:
            app = store.apps[dbid]
            table = ET.Element("table")
            sub(table, "name", app["name"])
            chdbids = sub(table, "chdbids")
            for t in app["tables"]:
                sub(chdbids, "chdbid", t["dbid"], name=t["name"])
            return [table]
        if dbid not in store.tables:
            raise QuickBaseError(30, "No such database: " + dbid)
        table = store.tables[dbid]
        fields = {f["id"]: f for f in table["fields"]}
        if action == "API_GetSchema":
            return [self.table_element(table, [])]
        if action == "API_AddRecord":
            record = {"rid": table["next_rid"], "values": {}, "files": {}}
            table["next_rid"] += 1
            self.set_fields(table, record, request)
            table["records"].append(record)
            e = ET.Element("rid")
            e.text = str(record["rid"])
            return [e]
        if action == "API_EditRecord":
            rid = int(request.findtext("rid", "0"))
            record = next((r for r in table["records"] if r["rid"] == rid), None)
            if record is None:
                raise QuickBaseError(30, "No such record: %d" % rid)
            self.set_fields(table, record, request)
            e = ET.Element("rid")
            e.text = str(rid)
            return [e]
        if action == "API_DoQuery":
            terms = parse_query(request.findtext("query", ""))
            for _, fid, _ in terms:
                if fid not in fields:
                    raise QuickBaseError(31, "No such field: %d" % fid)
            found = [r for r in table["records"] if matches(r, terms, fields)]
            return [self.table_element(table, found)]
        raise QuickBaseError(11, "Unknown action: " + action)

    def set_fields(self, table, record, request):
        by_name = {field_name(f["label"]): f for f in table["fields"]}
        by_id = {f["id"]: f for f in table["fields"]}
        for e in request.findall("field"):
            field = by_id.get(int(e.get("fid"))) if e.get("fid") else by_name.get(e.get("name", "").lower())
            if field is None:
                raise QuickBaseError(31, "No such field: " + (e.get("fid") or e.get("name", "")))
            text = e.text or ""
            if field["type"] == "file":
                record["files"][field["id"]] = (e.get("filename"), base64.b64decode(text))
                text = e.get("filename")
            elif field["type"] == "checkbox":
                text = "1" if text.lower() in ("1", "true", "yes") else "0"
            record["values"][field["id"]] = text

    def table_element(self, table, records):
        e = ET.Element("table")
        sub(e, "name", table["name"])
        fields = sub(e, "fields")
        for f in table["fields"]:
            fe = sub(fields, "field", id=f["id"], field_type=f["type"])
            sub(fe, "label", f["label"])
        recs = sub(e, "records")
        for r in records:
            re_ = sub(recs, "record", rid=r["rid"])
            for f in table["fields"]:
                sub(re_, "f", r["values"].get(f["id"], ""), id=f["id"])
        return e


def main():
    with open(sys.argv[1]) as f:
        Handler.store = Store(json.load(f))
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 0
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("PORT %d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
