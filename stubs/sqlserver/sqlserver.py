#!/usr/bin/env python3
"""Stand-in for SQL Server, which can't run here: speaks enough TDS (7.x, no encryption) for
Mono's SqlClient and hands the work to SQLite. Each database is one SQLite file in the data
folder; the other databases are attached under their own names. On a new data folder it runs
the T-SQL scripts of the schema folder. It translates only the T-SQL that the program sends.

    python3 sqlserver.py --port 14330 --data DIR [--schema database]
"""
import argparse
import datetime
import decimal
import glob
import hashlib
import hmac
import json
import os
import re
import socketserver
import sqlite3
import struct

COLLATION = b'\x09\x04\xd0\x00\x34'
EPOCH = datetime.datetime(1900, 1, 1)
DATA = '.'


# ---------------------------------------------------------------- T-SQL to SQLite
def segments(sql):
    """Splits SQL into ('code', text) and ('str', literal body) pieces."""
    out, i, start = [], 0, 0
    while i < len(sql):
        if sql[i] == "'":
            out.append(('code', sql[start:i]))
            j, body = i + 1, []
            while j < len(sql):
                if sql[j] == "'":
                    if sql[j + 1:j + 2] == "'":
                        body.append("'")
                        j += 2
                        continue
                    break
                body.append(sql[j])
                j += 1
            out.append(('str', ''.join(body)))
            i = start = j + 1
        else:
            i += 1
    out.append(('code', sql[start:]))
    return out


def strip_comments(sql):
    return ''.join("'" + t.replace("'", "''") + "'" if k == 'str' else re.sub(r'--[^\n]*', '', t) for k, t in segments(sql))


def split_statements(sql):
    stmts, cur = [], []
    for kind, text in segments(sql):
        if kind == 'str':
            cur.append("'" + text.replace("'", "''") + "'")
            continue
        parts = text.split(';')
        for k, part in enumerate(parts):
            if k:
                stmts.append(''.join(cur))
                cur = []
            cur.append(part)
    stmts.append(''.join(cur))
    return [s for s in stmts if s.strip()]


def translate(sql, current):
    out = []
    for kind, text in segments(sql):
        if kind == 'str':
            # 'alias' after AS names a column.
            if out and re.search(r'\bAS\s*$', out[-1], re.I):
                out.append('"' + text.replace('"', '""') + '"')
            else:
                if out and out[-1].endswith('N') and re.search(r'(^|\W)N$', out[-1]):
                    out[-1] = out[-1][:-1]
                out.append("'" + text.replace("'", "''") + "'")
            continue

        def three_part(m):
            name = m.group(1).strip('[]')
            return 'main.' if name.lower() == current.lower() else '"%s".' % name
        text = re.sub(r'(\[?\w+\]?)\s*\.\s*\[?dbo\]?\s*\.', three_part, text, flags=re.I)
        text = re.sub(r'(?<![\w.\]])\[?dbo\]?\s*\.', '', text, flags=re.I)
        text = re.sub(r'\bsys\.databases\b', 'temp.sys_databases', text, flags=re.I)
        text = re.sub(r'\bDELETE\s+(?!FROM\b)', 'DELETE FROM ', text, flags=re.I)
        text = re.sub(r'(?<![\w.@])(\d+(?:\.\d+)?)(?=[A-Za-z_])', r'\1 ', text)
        # A character type without a length is 30 long in CONVERT, as on SQL Server.
        text = re.sub(r'\bCONVERT\s*\(\s*(\w+)\s*(?:\(\s*(\d+|max)\s*\))?\s*,',
                      lambda m: "CONVERT_SQL('%s %s'," % (m.group(1), m.group(2) or 30), text, flags=re.I)
        text = re.sub(r'\bISNULL\s*\(', 'IFNULL(', text, flags=re.I)
        out.append(text)
    return ''.join(out)


def parse_date(text):
    text = text.strip()
    m = re.match(r'^(\d{4})-(\d{1,2})-(\d{1,2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d+))?)?)?$', text)
    if m:
        y, mo, d = int(m.group(1)), int(m.group(2)), int(m.group(3))
    else:
        # Day first, as SQL Server reads dates for a Spanish login (DATEFORMAT dmy).
        m = re.match(r'^(\d{1,2})[-/.](\d{1,2})[-/.](\d{2,4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d+))?)?\s*([aApP])?\.?\s*[mM]?\.?)?$', text)
        if not m:
            raise ValueError('Conversion failed when converting date and/or time from character string.')
        d, mo, y = int(m.group(1)), int(m.group(2)), int(m.group(3))
        y += 2000 if y < 50 else (1900 if y < 100 else 0)
    h, mi, s = int(m.group(4) or 0), int(m.group(5) or 0), int(m.group(6) or 0)
    us = int((m.group(7) or '0')[:6].ljust(6, '0'))
    if m.lastindex and m.lastindex >= 8 and m.group(8):
        h = h % 12 + (12 if m.group(8).lower() == 'p' else 0)
    return datetime.datetime(y, mo, d, h, mi, s, us)


def iso(value):
    return value.strftime('%Y-%m-%d %H:%M:%S.%f')[:23] if value.microsecond else value.strftime('%Y-%m-%d %H:%M:%S')


def fn_convert(kind, value, style=None):
    kind, size = kind.lower().split()
    size = None if size == 'max' else int(size)
    if value is None:
        return None
    if kind in ('datetime', 'date', 'smalldatetime', 'datetime2'):
        return iso(parse_date(value) if isinstance(value, str) else value)
    if kind in ('int', 'bigint', 'smallint', 'tinyint'):
        return int(float(value))
    if kind in ('float', 'real', 'decimal', 'numeric', 'money'):
        return float(value)
    if isinstance(value, bytes):
        return value[:size].decode('utf-8', 'replace')
    if style is not None and isinstance(value, str) and re.match(r'^\d{4}-\d{2}-\d{2}', value):
        formats = {103: '%d/%m/%Y', 104: '%d.%m.%Y', 105: '%d-%m-%Y', 112: '%Y%m%d', 108: '%H:%M:%S', 120: '%Y-%m-%d %H:%M:%S'}
        if int(style) in formats:
            return parse_date(value).strftime(formats[int(style)])[:size]
    return str(value)[:size]


def keystream(key, n):
    out, counter = b'', 0
    while len(out) < n:
        out += hashlib.sha256(key + struct.pack('<I', counter)).digest()
        counter += 1
    return out[:n]


def derive(passphrase, salt):
    return hashlib.pbkdf2_hmac('sha256', str(passphrase).encode('utf-8'), salt, 10000)


def fn_encrypt(passphrase, clear):
    if passphrase is None or clear is None:
        return None
    data = clear if isinstance(clear, bytes) else str(clear).encode('utf-8')
    salt = os.urandom(16)
    key = derive(passphrase, salt)
    cipher = bytes(a ^ b for a, b in zip(data, keystream(key, len(data))))
    return salt + hmac.new(key, salt + cipher, hashlib.sha256).digest()[:16] + cipher


def fn_decrypt(passphrase, blob):
    if passphrase is None or not isinstance(blob, bytes) or len(blob) < 32:
        return None
    salt, tag, cipher = blob[:16], blob[16:32], blob[32:]
    key = derive(passphrase, salt)
    if not hmac.compare_digest(tag, hmac.new(key, salt + cipher, hashlib.sha256).digest()[:16]):
        return None
    return bytes(a ^ b for a, b in zip(cipher, keystream(key, len(cipher))))


def to_datetime(raw):
    text = raw.decode('utf-8')
    try:
        return parse_date(text)
    except ValueError:
        return text


sqlite3.register_converter('DATETIME', to_datetime)
sqlite3.register_converter('DATE', to_datetime)
sqlite3.register_converter('SMALLDATETIME', to_datetime)
for _name in ('DECIMAL', 'NUMERIC', 'MONEY'):
    sqlite3.register_converter(_name, lambda raw: decimal.Decimal(raw.decode()))
sqlite3.register_converter('BIT', lambda raw: raw not in (b'0', b''))


class SqlError(Exception):
    def __init__(self, message, number=50000):
        Exception.__init__(self, message)
        self.number = number


# ---------------------------------------------------------------- databases
def db_path(name):
    return os.path.join(DATA, name + '.db')


def databases():
    return sorted(os.path.basename(p)[:-3] for p in glob.glob(os.path.join(DATA, '*.db')))


class Session:
    def __init__(self, database):
        self.db = None
        self.use(database)

    def use(self, database):
        names = {n.lower(): n for n in databases()}
        if database and database.lower() not in names:
            raise SqlError('Cannot open database "%s" requested by the login.' % database, 4060)
        database = names.get((database or '').lower(), '')
        if self.db is not None:
            self.db.close()
        self.name = database
        self.db = sqlite3.connect(db_path(database) if database else ':memory:', timeout=30,
                                  detect_types=sqlite3.PARSE_DECLTYPES, isolation_level=None,
                                  check_same_thread=False)
        for other in databases():
            if other != database:
                self.db.execute('ATTACH DATABASE ? AS "%s"' % other, (db_path(other),))
        self.db.create_function('GETDATE', 0, lambda: iso(datetime.datetime.now()))
        self.db.create_function('CONVERT_SQL', 2, fn_convert)
        self.db.create_function('CONVERT_SQL', 3, fn_convert)
        self.db.create_function('ENCRYPTBYPASSPHRASE', 2, fn_encrypt)
        self.db.create_function('DECRYPTBYPASSPHRASE', 2, fn_decrypt)
        self.db.create_function('CHARINDEX', 2, lambda needle, text: None if needle is None or text is None else str(text).find(str(needle)) + 1)
        self.db.execute('CREATE TEMP TABLE sys_databases (name TEXT)')
        self.db.executemany('INSERT INTO temp.sys_databases VALUES (?)', [(n,) for n in databases()])

    def find_procedure(self, name):
        name = name.split('.')[-1].strip('[]')
        for schema in ['main'] + [n for n in databases() if n != self.name]:
            try:
                row = self.db.execute('SELECT parametros, cuerpo FROM "%s"._procedimientos WHERE lower(nombre) = lower(?)' % schema, (name,)).fetchone()
            except sqlite3.OperationalError:
                continue
            if row:
                return json.loads(row[0]), row[1], schema
        raise SqlError("Could not find stored procedure '%s'." % name, 2812)

    def run_procedure(self, name, positional, named):
        params, body, schema = self.find_procedure(name)
        values = {p: None for p in params}
        for p, v in zip(params, positional):
            values[p] = v
        for k, v in named.items():
            values[k.lstrip('@')] = v
        return self.run(body, values, schema if schema != 'main' else self.name)

    def run(self, sql, params=None, current=None):
        """Runs a batch; returns a list of (columns, rows, rowcount)."""
        sql = strip_comments(sql)
        m = re.match(r'^\s*CREATE\s+PROC(?:EDURE)?\s+([\w.\[\]]+)\s*(.*?)\s+AS\s+(.*)$', sql, re.I | re.S)
        if m:
            names = re.findall(r'@(\w+)', m.group(2))
            self.db.execute('CREATE TABLE IF NOT EXISTS _procedimientos (nombre TEXT PRIMARY KEY, parametros TEXT, cuerpo TEXT)')
            self.db.execute('INSERT OR REPLACE INTO _procedimientos VALUES (?, ?, ?)',
                            (m.group(1).split('.')[-1].strip('[]'), json.dumps(names), m.group(3).strip()))
            return [(None, None, -1)]
        results = []
        for stmt in split_statements(sql):
            results.extend(self.statement(stmt, params or {}, current or self.name))
        return results

    def statement(self, stmt, params, current):
        m = re.match(r'^\s*(?:EXEC(?:UTE)?\s+)?([\w.\[\]]+)\s*(.*)$', stmt, re.I | re.S)
        if m and (re.match(r'^\s*EXEC', stmt, re.I) or m.group(1).split('.')[-1].strip('[]').upper().startswith('SP_')):
            positional, named = parse_arguments(m.group(2), params)
            return self.run_procedure(m.group(1), positional, named)
        m = re.match(r'^\s*CREATE\s+DATABASE\s+\[?(\w+)\]?\s*$', stmt, re.I)
        if m:
            sqlite3.connect(db_path(m.group(1))).close()
            self.use(self.name)
            return [(None, None, -1)]
        m = re.match(r'^\s*USE\s+\[?(\w+)\]?\s*$', stmt, re.I)
        if m:
            self.use(m.group(1))
            return [(None, None, -1)]
        if re.match(r'^\s*SET\s+[A-Z_]+\s', stmt, re.I):
            return [(None, None, -1)]
        try:
            cur = self.db.execute(translate(stmt, current), params)
            if cur.description is None:
                return [(None, None, cur.rowcount)]
            columns = [d[0] for d in cur.description]
            rows = cur.fetchall()
            return [(columns, rows, len(rows))]
        except (sqlite3.Error, ValueError, OverflowError) as e:
            raise SqlError(str(e))


def parse_arguments(text, params):
    positional, named = [], {}
    pattern = re.compile(r"\s*(?:@(\w+)\s*=\s*)?(N?'(?:[^']|'')*'|[-+]?\d+(?:\.\d+)?|NULL|@\w+)\s*(?:,|$)", re.I)
    pos = 0
    text = text.strip()
    while pos < len(text):
        m = pattern.match(text, pos)
        if not m:
            raise SqlError("Incorrect syntax near '%s'." % text[pos:pos + 20], 102)
        raw = m.group(2)
        if raw.upper() == 'NULL':
            value = None
        elif raw.startswith('@'):
            value = params.get(raw[1:])
        elif raw.endswith("'"):
            value = raw[raw.index("'") + 1:-1].replace("''", "'")
        else:
            value = float(raw) if '.' in raw else int(raw)
        if m.group(1):
            named[m.group(1)] = value
        else:
            positional.append(value)
        pos = m.end()
    return positional, named


def load_schema(folder):
    session = Session('')
    for script in sorted(glob.glob(os.path.join(folder, '*.sql'))):
        with open(script, encoding='utf-8-sig') as f:
            for batch in re.split(r'^\s*GO\s*$', f.read(), flags=re.M | re.I):
                if batch.strip():
                    session.run(batch)
    session.db.close()


# ---------------------------------------------------------------- TDS encoding
def b_varchar(text):
    data = text.encode('utf-16-le')
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode('utf-16-le')
    return struct.pack('<H', len(data) // 2) + data


def column_kind(values):
    sample = [v for v in values if v is not None]
    if not sample:
        return 'str'
    v = sample[0]
    if isinstance(v, bool):
        return 'bit'
    if isinstance(v, int):
        return 'int' if all(isinstance(x, int) and -2**31 <= x < 2**31 for x in sample) else 'bigint'
    if isinstance(v, float):
        return 'float'
    if isinstance(v, decimal.Decimal):
        return 'decimal'
    if isinstance(v, datetime.datetime):
        return 'datetime'
    if isinstance(v, bytes):
        return 'binary'
    if all(isinstance(x, str) and re.match(r'^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d+)?$', x) for x in sample):
        return 'datetime'
    return 'str'


def type_info(kind, values):
    if kind == 'int':
        return b'\x26\x04'
    if kind == 'bigint':
        return b'\x26\x08'
    if kind == 'bit':
        return b'\x68\x01'
    if kind == 'float':
        return b'\x6d\x08'
    if kind == 'datetime':
        return b'\x6f\x08'
    if kind == 'decimal':
        scale = max([-v.as_tuple().exponent for v in values if v is not None] + [0])
        return bytes([0x6a, 17, 38, scale])
    long_value = any(v is not None and len(v if isinstance(v, bytes) else str(v).encode('utf-16-le')) > 8000 for v in values)
    if kind == 'binary':
        return b'\xa5' + (b'\xff\xff' if long_value else struct.pack('<H', 8000))
    return b'\xe7' + (b'\xff\xff' if long_value else struct.pack('<H', 8000)) + COLLATION


def plp(data):
    return struct.pack('<Q', len(data)) + (struct.pack('<I', len(data)) + data if data else b'') + b'\x00\x00\x00\x00'


def encode_value(kind, info, value, scale=0):
    if kind in ('int', 'bigint', 'bit', 'float', 'datetime', 'decimal') and value is None:
        return b'\x00'
    if kind == 'int':
        return b'\x04' + struct.pack('<i', int(value))
    if kind == 'bigint':
        return b'\x08' + struct.pack('<q', int(value))
    if kind == 'bit':
        return b'\x01' + bytes([1 if value else 0])
    if kind == 'float':
        return b'\x08' + struct.pack('<d', float(value))
    if kind == 'datetime':
        if isinstance(value, str):
            value = parse_date(value)
        delta = value - EPOCH
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return b'\x08' + struct.pack('<iI', delta.days, ticks)
    if kind == 'decimal':
        number = int(decimal.Decimal(value).scaleb(scale).to_integral_value())
        return b'\x11' + bytes([0 if number < 0 else 1]) + abs(number).to_bytes(16, 'little')
    long_value = info[1:3] == b'\xff\xff'
    if value is None:
        return b'\xff' * 8 if long_value else b'\xff\xff'
    data = value if kind == 'binary' else str(value).encode('utf-16-le')
    return plp(data) if long_value else struct.pack('<H', len(data)) + data


def result_set(columns, rows):
    out = bytearray(b'\x81' + struct.pack('<H', len(columns)))
    kinds, infos, scales = [], [], []
    for i, name in enumerate(columns):
        values = [r[i] for r in rows]
        kind = column_kind(values)
        info = type_info(kind, values)
        kinds.append(kind)
        infos.append(info)
        scales.append(info[3] if kind == 'decimal' else 0)
        out += struct.pack('<IH', 0, 0x0001 | 0x0008) + info + b_varchar(name or '')
    for row in rows:
        out += b'\xd1'
        for i, value in enumerate(row):
            out += encode_value(kinds[i], infos[i], value, scales[i])
    return bytes(out)


def done(token, status, rowcount=0, curcmd=0xC1):
    return bytes([token]) + struct.pack('<HHQ', status, curcmd, max(rowcount, 0))


def error_token(message, number=50000, klass=16):
    body = struct.pack('<iBB', number, 1, klass) + us_varchar(message) + b_varchar('PELDAREX-STANDIN') + b_varchar('') + struct.pack('<i', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body


def env_change(kind, new, old):
    body = bytes([kind]) + new + old
    return b'\xe3' + struct.pack('<H', len(body)) + body


# ---------------------------------------------------------------- TDS decoding of RPC values
class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def plp(self):
        total = self.unpack('<Q')
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        out = b''
        while True:
            n = self.unpack('<I')
            if n == 0:
                return out
            out += self.take(n)

    def value(self):
        t = self.unpack('<B')
        if t in (0x26, 0x68, 0x6D, 0x6F, 0x6E, 0x24):
            self.unpack('<B')
            n = self.unpack('<B')
            raw = self.take(n)
            if n == 0:
                return None
            if t == 0x26:
                return int.from_bytes(raw, 'little', signed=True)
            if t == 0x68:
                return 1 if raw[0] else 0
            if t == 0x6D:
                return struct.unpack('<d' if n == 8 else '<f', raw)[0]
            if t == 0x6F:
                if n == 4:
                    days, minutes = struct.unpack('<HH', raw)
                    return iso(EPOCH + datetime.timedelta(days=days, minutes=minutes))
                days, ticks = struct.unpack('<iI', raw)
                return iso(EPOCH + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3)))
            if t == 0x6E:
                number = struct.unpack('<i', raw)[0] if n == 4 else (struct.unpack('<i', raw[:4])[0] << 32) + struct.unpack('<I', raw[4:])[0]
                return number / 10000.0
            return raw.hex()
        if t in (0x6A, 0x6C):
            self.take(1)
            scale = self.take(2)[1]
            n = self.unpack('<B')
            if n == 0:
                return None
            raw = self.take(n)
            number = int.from_bytes(raw[1:], 'little') * (1 if raw[0] else -1)
            return float(decimal.Decimal(number).scaleb(-scale))
        if t in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD):
            maxlen = self.unpack('<H')
            text = t in (0xE7, 0xEF, 0xA7, 0xAF)
            if text:
                self.take(5)
            if maxlen == 0xFFFF:
                raw = self.plp()
            else:
                n = self.unpack('<H')
                raw = None if n == 0xFFFF else self.take(n)
            if raw is None or not text:
                return raw
            return raw.decode('utf-16-le' if t in (0xE7, 0xEF) else 'cp1252')
        if t in (0x63, 0x23, 0x22):
            self.unpack('<i')
            if t != 0x22:
                self.take(5)
            n = self.unpack('<i')
            if n == -1:
                return None
            raw = self.take(n)
            return raw if t == 0x22 else raw.decode('utf-16-le' if t == 0x63 else 'cp1252')
        raise SqlError('Parameter type 0x%02x is not supported by the stand-in.' % t)


# ---------------------------------------------------------------- connection handler
class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, kind, status = b'', None, 0
        while True:
            header = self.recv_exact(8)
            if header is None:
                return None, None, 0
            kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
            data += self.recv_exact(length - 8) or b''
            if status & 0x01:
                return kind, data, status

    def recv_exact(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, payload, kind=0x04):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', kind, 1 if last else 0, len(chunk) + 8, 0, (i + 1) % 256, 0) + chunk)

    def handle(self):
        self.session = None
        try:
            while True:
                kind, data, status = self.read_message()
                if kind is None:
                    return
                if kind == 0x12:
                    self.prelogin()
                elif kind == 0x10:
                    self.login(data)
                elif kind == 0x01:
                    self.batch(data)
                elif kind == 0x03:
                    self.rpc(data)
                elif kind == 0x06:
                    self.send(done(0xFD, 0x0020))
                else:
                    self.send(error_token('Request type 0x%02x is not supported by the stand-in.' % kind) + done(0xFD, 0x0002))
        except (ConnectionError, OSError):
            return
        finally:
            if self.session:
                self.session.db.close()

    def prelogin(self):
        options = [(0x00, b'\x0f\x00\x07\xd0\x00\x00'), (0x01, b'\x02'), (0x02, b'\x00'), (0x03, b''), (0x04, b'\x00')]
        offset = len(options) * 5 + 1
        head, body = b'', b''
        for token, value in options:
            head += struct.pack('>BHH', token, offset + len(body), len(value))
            body += value
        self.send(head + b'\xff' + body)

    def login(self, data):
        def field(at):
            off, n = struct.unpack('<HH', data[at:at + 4])
            return data[off:off + 2 * n].decode('utf-16-le')
        packet_size = struct.unpack('<I', data[8:12])[0]
        try:
            self.session = Session(field(68))
        except SqlError as e:
            self.send(error_token(str(e), e.number, 14) + done(0xFD, 0x0002))
            return
        name = self.session.name or 'master'
        ack = struct.pack('<B', 1) + b'\x74\x00\x00\x04' + b_varchar('Microsoft SQL Server') + b'\x0f\x00\x07\xd0'
        self.send(env_change(1, b_varchar(name), b_varchar('master'))
                  + env_change(7, bytes([5]) + COLLATION, b'\x00')
                  + env_change(4, b_varchar(str(packet_size)), b_varchar('4096'))
                  + b'\xad' + struct.pack('<H', len(ack)) + ack
                  + done(0xFD, 0, 0, 0))

    def batch(self, data):
        start = struct.unpack('<I', data[:4])[0]
        self.reply(lambda: self.session.run(data[start:].decode('utf-16-le')), 0xFD)

    def rpc(self, data):
        r = Reader(data, struct.unpack('<I', data[:4])[0])
        n = r.unpack('<H')
        name = 'sp_executesql' if n == 0xFFFF and r.unpack('<H') == 10 else (None if n == 0xFFFF else r.take(2 * n).decode('utf-16-le'))
        r.take(2)
        params = []
        try:
            while r.pos < len(data):
                pname = r.take(2 * r.unpack('<B')).decode('utf-16-le')
                r.take(1)
                params.append((pname, r.value()))
        except SqlError as e:
            self.send(error_token(str(e)) + done(0xFE, 0x0002))
            return
        if name is None:
            self.send(error_token('This system procedure is not supported by the stand-in.') + done(0xFE, 0x0002))
        elif name.lower() == 'sp_executesql':
            values = {k.lstrip('@'): v for k, v in params[2:]}
            self.reply(lambda: self.session.run(params[0][1], values), 0xFF, proc=True)
        else:
            positional = [v for k, v in params if not k]
            named = {k: v for k, v in params if k}
            self.reply(lambda: self.session.run_procedure(name, positional, named), 0xFF, proc=True)

    def reply(self, work, token, proc=False):
        out = b''
        try:
            results = work()
            for i, (columns, rows, count) in enumerate(results):
                more = 0x0001 if (i < len(results) - 1 or proc) else 0
                if columns is not None:
                    out += result_set(columns, rows) + done(token, 0x0010 | more, count)
                else:
                    out += done(token, (0x0010 if count >= 0 else 0) | more, count, 0xC3)
            if proc:
                out += b'\x79' + struct.pack('<i', 0) + done(0xFE, 0)
        except SqlError as e:
            out += error_token(str(e), e.number) + done(0xFE if proc else 0xFD, 0x0002)
        self.send(out)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    global DATA
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', type=int, default=14330)
    parser.add_argument('--data', required=True)
    parser.add_argument('--schema', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', '..', 'database'))
    args = parser.parse_args()
    DATA = args.data
    os.makedirs(DATA, exist_ok=True)
    if not databases():
        load_schema(args.schema)
    server = Server(('127.0.0.1', args.port), Handler)
    print('SQL Server stand-in on 127.0.0.1,%d, data in %s' % (args.port, DATA), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
