# Stand-in for Azure Key Vault.
import json, ssl, sys, uuid
from http.server import BaseHTTPRequestHandler, HTTPServer

vault = {'secrets': {}, 'deletedsecrets': {}}


def handle(self):
    body = json.loads(self.rfile.read(int(self.headers['Content-Length'] or 0)) or '{}')
    kind, name = self.path.split('?')[0].split('/')[1:3]
    url, store, code = 'https://' + self.headers['Host'], vault[kind], 200
    if 'Authorization' not in self.headers:
        code = 401
    elif self.command == 'PUT':
        store[name] = dict(body, id=f'{url}/secrets/{name}/{uuid.uuid4().hex}')
    elif name not in store:
        code = 404
    elif self.command == 'DELETE' and kind == 'secrets':
        store = vault['deletedsecrets']
        store[name] = dict(vault[kind].pop(name), recoveryId=f'{url}/deletedsecrets/{name}')
    elif self.command == 'DELETE':
        code = 204
        del store[name]
    else:
        store[name].update(body)
    self.send_response(code)
    if code == 401:
        self.send_header('WWW-Authenticate', 'Bearer authorization="https://login.localhost/t", resource="https://vault.localhost"')
    self.end_headers()
    if code == 200:
        self.wfile.write(json.dumps(store[name]).encode())


class Vault(BaseHTTPRequestHandler):
    do_GET = do_PUT = do_PATCH = do_DELETE = handle


context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[1])
server = HTTPServer(('127.0.0.1', 8443), Vault)
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
