#!/usr/bin/env python3
"""Stand-in for Jira's REST API (Jira can't be reached from here): the two endpoints that the
program posts to, kept in memory.

    POST /rest/api/3/issue                    creates an issue (SOP-1, SOP-2, ...)
    POST /rest/api/3/issue/{key}/attachments  stores a multipart file under that issue

    python3 jira.py --port 18080
"""
import argparse
import base64
import email
import email.policy
import json
import re
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LOCK = threading.Lock()
ISSUES = {}
COUNTERS = {}


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        data = json.dumps(body).encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'application/json;charset=UTF-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorized(self):
        header = self.headers.get('Authorization', '')
        if not header.startswith('Basic '):
            return False
        try:
            user, _, token = base64.b64decode(header[6:], validate=True).decode('utf-8').partition(':')
        except (ValueError, UnicodeDecodeError):
            return False
        return bool(user and token)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        path = self.path.split('?')[0].rstrip('/')
        m = re.match(r'^/rest/api/3/issue/([^/]+)/attachments$', path)
        if path == '/rest/api/3/issue':
            self.create_issue(body)
        elif m:
            self.attach(m.group(1), body)
        else:
            self.answer(404, {'errorMessages': ['No endpoint at ' + path], 'errors': {}})

    def create_issue(self, body):
        if not self.authorized():
            return self.answer(401, {'errorMessages': ['You are not authenticated.'], 'errors': {}})
        try:
            fields = json.loads(body.decode('utf-8'))['fields']
        except (ValueError, KeyError, TypeError):
            return self.answer(400, {'errorMessages': ['The request body is not valid JSON with "fields".'], 'errors': {}})
        errors = {}
        project = (fields.get('project') or {}).get('key')
        if not project:
            errors['project'] = 'Specify a valid project ID or key'
        issuetype = fields.get('issuetype') or {}
        if not (issuetype.get('id') or issuetype.get('name')):
            errors['issuetype'] = 'Specify an issue type'
        if not str(fields.get('summary') or '').strip():
            errors['summary'] = 'You must specify a summary of the issue.'
        if errors:
            return self.answer(400, {'errorMessages': [], 'errors': errors})
        with LOCK:
            COUNTERS[project] = COUNTERS.get(project, 0) + 1
            key = '%s-%d' % (project, COUNTERS[project])
            issue_id = str(10000 + len(ISSUES))
            ISSUES[key] = {'id': issue_id, 'fields': fields, 'attachments': []}
        host = self.headers.get('Host', 'localhost')
        self.answer(201, {'id': issue_id, 'key': key, 'self': 'http://%s/rest/api/3/issue/%s' % (host, issue_id)})

    def attach(self, key, body):
        if self.headers.get('X-Atlassian-Token', '').lower() != 'no-check':
            return self.answer(403, {'errorMessages': ['XSRF check failed'], 'errors': {}})
        if not self.authorized():
            return self.answer(401, {'errorMessages': ['You are not authenticated.'], 'errors': {}})
        with LOCK:
            issue = ISSUES.get(key)
        if issue is None:
            return self.answer(404, {'errorMessages': ['Issue does not exist or you do not have permission to see it.'], 'errors': {}})
        message = email.message_from_bytes(b'Content-Type: ' + self.headers.get('Content-Type', '').encode('latin-1') + b'\r\n\r\n' + body,
                                           policy=email.policy.HTTP)
        stored = []
        for part in message.iter_parts() if message.is_multipart() else []:
            if part.get_param('name', header='content-disposition') != 'file':
                continue
            data = part.get_payload(decode=True) or b''
            with LOCK:
                attachment = {'id': str(20000 + sum(len(i['attachments']) for i in ISSUES.values())),
                              'filename': part.get_filename(), 'size': len(data)}
                issue['attachments'].append(dict(attachment, content=data))
            stored.append(attachment)
        if not stored:
            return self.answer(400, {'errorMessages': ['No file was sent under the name "file".'], 'errors': {}})
        self.answer(200, stored)

    def log_message(self, fmt, *args):
        print('jira: ' + fmt % args, flush=True)


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', type=int, default=18080)
    args = parser.parse_args()
    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    print('Jira stand-in on http://127.0.0.1:%d' % args.port, flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
