#!/usr/bin/env python3
# Stand-in for the flight simulator FSX's SimConnect server, for running the program on Linux. Not part of
# the program. It speaks the line protocol of the stand-in client stubs/SimConnect/SimConnect.cs (one message
# a line, fields separated by TAB), knows the events of src/FSXcontrols/Resources/Controls.txt and keeps a
# few A: and L: variables.
#   python3 fsxsim.py [--port N] [--config PATH] [--stdin-quit]
# Console (stdin): send NAME [data] | set A:NAME[:index] value | set L:name value | quit
import argparse, ipaddress, os, re, signal, socket, struct, sys, threading, time
import xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
CONTROLS = os.path.join(HERE, '..', '..', 'src', 'FSXcontrols', 'Resources', 'Controls.txt')
SIM_NAME = 'Microsoft Flight Simulator X'
EXC_ERROR, EXC_UNRECOGNIZED_ID, EXC_NAME_UNRECOGNIZED = 1, 3, 7
NEVER, ONCE, VISUAL_FRAME, SIM_FRAME, SECOND = range(5)
FLAG_CHANGED = 1
FPS = 30
U32 = 0xFFFFFFFF

lock = threading.RLock()          # guards everything below, and the console output
clients = []
frame = 0
stop = threading.Event()
variables = {('A', 'PLANE ALTITUDE'): 1500.0, ('A', 'AIRSPEED INDICATED'): 0.0,
             ('A', 'GENERAL ENG RPM:1'): 2400.0, ('A', 'GENERAL ENG RPM:2'): 2350.0,
             ('A', 'GEAR HANDLE POSITION'): 1.0}


def load_events():
    """Upper-case event name -> name as written in the command table (field 2; lines starting with a space are comments)."""
    names = {}
    with open(CONTROLS, encoding='utf-8', errors='replace') as f:
        for line in f:
            fields = line.rstrip('\r\n').split('\t')
            if line.startswith(' ') or len(fields) < 2 or not fields[1].strip():
                continue
            names[fields[1].strip().upper()] = fields[1].strip()
    return names


EVENTS = load_events()


def say(text):
    with lock:
        print(text, flush=True)


def var_key(name):
    """('A', 'GENERAL ENG RPM:1') for 'A:General eng rpm : 1' or 'GENERAL ENG RPM:1'; ('L', 'myvar') for 'L:MyVar'."""
    n = name.strip()
    if n[:2].upper() == 'L:':
        return ('L', n[2:].strip().lower())
    if n[:2].upper() == 'A:':
        n = n[2:]
    return ('A', re.sub(r'\s*:\s*', ':', re.sub(r'\s+', ' ', n.strip())).upper())


def fmt(v):   # as .NET parses them in the invariant culture
    return 'NaN' if v != v else ('Infinity' if v > 0 else '-Infinity') if abs(v) == float('inf') else repr(float(v))


def convert(v, datatype):
    if datatype in (1, 2) and v == v and abs(v) != float('inf'):    # INT32, INT64
        return float(int(v))
    if datatype == 3:                                                # FLOAT32
        try:
            return struct.unpack('f', struct.pack('f', v))[0]
        except OverflowError:
            return v
    return float(v)


def to_u32(text):
    return (int(text, 0) if re.fullmatch(r'[-+]?(0[xX][0-9a-fA-F]+|[1-9]\d*|0)', text) else int(float(text))) & U32


class Client:
    def __init__(self, sock):
        self.sock, self.send_id = sock, 0
        self.events = {}        # event id -> upper-case event name
        self.groups = {}        # group id -> event ids (in order added)
        self.priorities = {}    # group id -> priority
        self.defs = {}          # define id -> [(datum id, name, units, datatype, epsilon)]
        self.requests = {}      # request id -> dict

    def send(self, *fields):
        try:
            self.sock.sendall(('\t'.join(str(f) for f in fields) + '\n').encode('utf-8'))
        except OSError:
            pass

    def values(self, define_id):
        rows = sorted(self.defs.get(define_id, []), key=lambda r: r[0])
        return [convert(variables.get(var_key(r[1]), 0.0), r[3]) for r in rows], [r[4] for r in rows]

    def send_data(self, req_id, req):
        values, _ = self.values(req['define'])
        self.send('DATA', req_id, req['object'], req['define'], *map(fmt, values))
        return values

    def handle(self, f):
        cmd = f[0]
        if cmd == 'HELLO':
            self.send('OPEN', SIM_NAME)
        elif cmd == 'MAP':
            eid, name = int(f[1]), f[2].strip().upper()
            if name not in EVENTS:
                return self.send('EXCEPTION', EXC_NAME_UNRECOGNIZED, self.send_id, 2)
            self.events[eid] = name
        elif cmd == 'TRANSMIT':
            eid = int(f[2])
            if eid not in self.events:
                return self.send('EXCEPTION', EXC_UNRECOGNIZED_ID, self.send_id, 2)
            fire(self.events[eid], int(f[3]) & U32)
        elif cmd == 'ADDGROUP':
            eids = self.groups.setdefault(int(f[1]), [])
            if int(f[2]) not in eids:
                eids.append(int(f[2]))
        elif cmd == 'PRIORITY':
            self.priorities[int(f[1])] = int(f[2])
        elif cmd == 'REMOVE':
            eids = self.groups.get(int(f[1]), [])
            if int(f[2]) not in eids:
                return self.send('EXCEPTION', EXC_UNRECOGNIZED_ID, self.send_id, 2)
            eids.remove(int(f[2]))
        elif cmd == 'DEFINE':
            self.defs.setdefault(int(f[1]), []).append((int(f[2]), f[3], f[4], int(f[5]), float(f[6])))
        elif cmd == 'CLEARDEF':
            self.defs.pop(int(f[1]), None)
        elif cmd == 'REQUEST':
            req_id, define, obj, period, flags, origin, interval, limit = map(int, f[1:9])
            self.requests.pop(req_id, None)
            if period != NEVER and define not in self.defs:
                return self.send('EXCEPTION', EXC_UNRECOGNIZED_ID, self.send_id, 2)
            req = dict(define=define, object=obj, flags=flags, limit=limit, sent=0, last=None,
                       step=(FPS if period == SECOND else 1) * (interval + 1))
            if period == ONCE:
                self.send_data(req_id, req)
            elif period in (VISUAL_FRAME, SIM_FRAME, SECOND):
                req['due'] = frame + 1 + origin * (FPS if period == SECOND else 1)
                self.requests[req_id] = req
        else:
            self.send('EXCEPTION', EXC_ERROR, self.send_id, 0)

    def tick(self, now):
        for req_id, req in list(self.requests.items()):
            if now < req['due']:
                continue
            req['due'] += req['step'] * ((now - req['due']) // req['step'] + 1)
            values, eps = self.values(req['define'])
            last = req['last']
            if req['flags'] & FLAG_CHANGED and last is not None and len(last) == len(values) and \
                    all(abs(a - b) <= e if e > 0 else a == b for a, b, e in zip(values, last, eps)):
                continue
            req['last'] = self.send_data(req_id, req)
            req['sent'] += 1
            if 0 < req['limit'] <= req['sent']:
                del self.requests[req_id]


def fire(name, data):
    """The event NAME with DATA happened: print it and pass it to every client that listens to it."""
    with lock:
        say('%s %d' % (EVENTS.get(name, name), data))
        for c in list(clients):
            seen = set()
            for gid, eids in c.groups.items():
                for eid in eids:
                    if c.events.get(eid) == name and eid not in seen:
                        seen.add(eid)
                        c.send('EVENT', gid, eid, data)


def serve_client(sock):
    c = Client(sock)
    with lock:
        clients.append(c)
    try:
        for raw in sock.makefile('r', encoding='utf-8', errors='replace', newline='\n'):
            f = raw.rstrip('\r\n').split('\t')
            with lock:
                c.send_id += 1
                if f[0] == 'BYE':
                    break
                try:
                    c.handle(f)
                except (ValueError, IndexError):
                    c.send('EXCEPTION', EXC_ERROR, c.send_id, 0)
    except OSError:
        pass
    with lock:
        if c in clients:
            clients.remove(c)
    sock.close()


def clock():
    global frame
    start, n = time.monotonic(), 0
    while not stop.is_set():
        n += 1
        time.sleep(max(0.0, start + n / FPS - time.monotonic()))
        with lock:
            frame = n
            for c in list(clients):
                c.tick(n)


def console(stdin_quit):
    for raw in sys.stdin:
        line = raw.strip()
        words = line.split()
        try:
            if words == ['quit']:
                break
            elif len(words) in (2, 3) and words[0] == 'send' and words[1].upper() in EVENTS:
                fire(words[1].upper(), to_u32(words[2]) if len(words) == 3 else 0)
            elif len(words) >= 3 and words[0] == 'set':
                name, value = line[3:].strip().rsplit(None, 1)
                with lock:
                    variables[var_key(name)] = float(value)
            elif line:
                say('? ' + line)
        except ValueError:
            say('? ' + line)
    else:
        if not stdin_quit:
            return
    stop.set()


def read_config(path):
    """(protocol, address, port) of the first enabled IPv4/IPv6 <SimConnect.Comm> of SimConnect.xml."""
    root = ET.parse(path).getroot()
    for comm in root.iter('SimConnect.Comm'):
        get = lambda tag, default='': (comm.findtext(tag) or default).strip()
        if get('Disabled', 'False').lower() != 'true' and get('Protocol').lower() in ('ipv4', 'ipv6'):
            return get('Protocol'), get('Address', '127.0.0.1'), int(get('Port', '0') or 0)
    return 'IPv4', '127.0.0.1', 0


def main():
    ap = argparse.ArgumentParser(description='Stand-in for the FSX SimConnect server (not part of the program).')
    base = os.environ.get('XDG_CONFIG_HOME') or os.path.join(os.path.expanduser('~'), '.config')
    ap.add_argument('--config', default=os.path.join(base, 'Microsoft', 'FSX', 'SimConnect.xml'))
    ap.add_argument('--port', type=int)
    ap.add_argument('--stdin-quit', action='store_true', help='end when stdin ends')
    args = ap.parse_args()
    protocol, address, port = 'IPv4', '127.0.0.1', None
    if os.path.exists(args.config):
        protocol, address, port = read_config(args.config)
    elif args.port is None:
        sys.exit('fsxsim: no %s and no --port' % args.config)
    if args.port is not None:
        port = args.port
    v6 = protocol.lower() == 'ipv6'
    try:
        loopback = address.lower() == 'localhost' or ipaddress.ip_address(address).is_loopback
    except ValueError:
        loopback = False
    if not loopback or address.lower() == 'localhost':
        address = '::1' if v6 else '127.0.0.1'
    srv = socket.socket(socket.AF_INET6 if v6 else socket.AF_INET, socket.SOCK_STREAM)
    srv.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    srv.bind((address, port))
    srv.listen(16)
    say('listening on %s:%d' % (address, srv.getsockname()[1]))

    def accept():
        while True:
            try:
                sock, _ = srv.accept()
            except OSError:
                return
            sock.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
            threading.Thread(target=serve_client, args=(sock,), daemon=True).start()

    for target, a in ((accept, ()), (clock, ()), (console, (args.stdin_quit,))):
        threading.Thread(target=target, args=a, daemon=True).start()
    for s in (signal.SIGTERM, signal.SIGINT):
        signal.signal(s, lambda *_: stop.set())
    while not stop.wait(0.2):
        pass
    with lock:
        srv.close()
        for c in clients:
            c.send('QUIT')
            try:
                c.sock.shutdown(socket.SHUT_RDWR)
                c.sock.close()
            except OSError:
                pass
        clients.clear()
    sys.exit(0)


if __name__ == '__main__':
    main()
