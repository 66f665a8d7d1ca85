#!/usr/bin/env python3
"""Stand-in for the serial stepper controller (USB CP210x, 38400 8N1) that both copies of
UscController.cs talk to. Written from the callers in this repository: it answers the
commands they send, in the form they parse, from its own simulated state.

usage: usc_sim.py <serial> <COMn> [--fw N] [--res R] [--dir DEVICEDIR] [--boot]

Creates in DEVICEDIR: COMn (symlink to a pty slave), COMn.usbid (USB id line),
COMn.state (JSON, rewritten atomically on every change) and COMn.flash (see below). Prints
"ready" when set up. SIGTERM/SIGINT removes these files and exits.

Protocol as the clients use it: commands end in '\r'. Only queries answer, with one line
ending in '\n' (no echo, no '\r', so values parse cleanly). The connect handshake 'p' is
answered with the two bytes 'p','U'.

Bootloader (mode 'boot'; entered by 'f' or 'fw u', or at start with --boot): the AVR109-style
byte commands FIRMWARE/FirmwareUpgrader.cs sends, as an ATmega168 (16 KiB flash, addresses in
words, high byte first; 'B'/'g' counts in bytes). 'E' returns to the normal protocol. The flash
is written to COMn.flash (raw bytes) at start and on every change.
"""
import argparse, json, os, select, signal, sys, time, tty

JOG_FAR = 1 << 30                     # target used for an open-ended jog
RES_CHAR = {1: '1', 2: '2', 4: '4', 8: '8', 16: '6'}
CHAR_RES = {v: k for k, v in RES_CHAR.items()}

# Controller parameters, in the order of the 'pc' reply (ParseParameters reads indices 2..23;
# 0 and 1 are not read by either client and are sent as 0).
PC_FIELDS = ['_0', '_1', 'accel', 'decel', 'speed', 'pwm_motion', 'pwm_standby', 'pwm_ttl',
             'resolution', 'enable_motor', 'sleep_u', 'zp_reset_u', 'zp_report_u', 'count_steps_u',
             'zp_stop_u', 'count_steps_t', 'dir_t', 'enable_t', 'sleep_t', 'software_dir_t',
             'software_enable_t', 'zp_report_t', 'zp_reset_t', 'zp_stop_t']
# setter command -> (parameter, kind)
SETTERS = {'s': ('speed', int), 'a': ('accel', int), 'd': ('decel', int),
           'wm': ('pwm_motion', int), 'ws': ('pwm_standby', int), 'wt': ('pwm_ttl', int),
           'r': ('resolution', 'res'), 'en': ('enable_motor', bool), 'sl': ('sleep_u', bool),
           'zs': ('zp_reset_u', bool), 'zr': ('zp_report_u', bool), 'zb': ('zp_stop_u', bool),
           'cst': ('count_steps_t', bool), 'dir': ('dir_t', bool), 'ent': ('enable_t', bool),
           'zrt': ('zp_report_t', bool), 'zst': ('zp_reset_t', bool), 'zbt': ('zp_stop_t', bool)}
FLASH_SIZE, BOOT_BLOCK = 16384, 128   # ATmega168 (signature 1E 94 06), block = one page
BOOT_ARGS = {'A': 2, 'T': 1, 'B': 3, 'g': 3, 'c': 1, 'C': 1, 'x': 1, 'y': 1}   # argument bytes
BOOT_CR = 'PLTxym'                    # commands answered with a bare '\r'


def to_flag(s):
    # The clients send '1'/'0'.
    return 1 if s.strip().lower() in ('1', 'true') else 0


class Sim:
    def __init__(self, serial, port, fw, res, devdir):
        self.port = port
        self.link = os.path.join(devdir, port)
        self.state_path = self.link + '.state'
        self.usbid_path = self.link + '.usbid'
        self.params = {f: 0 for f in PC_FIELDS if not f.startswith('_')}
        # speed 60535 -> 8 MHz / (65535 - 60535) = 1600 steps/s: 4000 steps in 2.5 s
        self.params.update(accel=232, decel=232, speed=60535, pwm_motion=100, pwm_standby=20,
                           pwm_ttl=100, resolution=res, enable_motor=1)
        self.saved = dict(self.params)
        self.name = 'Watt Pilot'.ljust(20)   # stored padded to 20, as SetName sends it
        self.serial, self.firmware = serial, fw
        self.pos = 0.0                       # step position (fractional while moving)
        self.target = 0
        self.moving = None                   # None, 'move', 'jog' or 'home'
        self.homed = False
        self.saved_position = None
        self.mode = 'usb'                    # 'usb' (command protocol) or 'boot' (bootloader); see MODES
        self.flash = bytearray(b'\xff' * FLASH_SIZE)
        self.eeprom = bytearray(b'\xff' * 512)
        self.addr = 0                        # bootloader address (words for flash)
        self.flash_path = self.link + '.flash'
        self.buf = b''
        self.last = time.monotonic()

    # ---- setup / teardown -------------------------------------------------------------
    def open(self):
        self.master, self.slave = os.openpty()
        tty.setraw(self.slave)               # the slave stays open here too: no EIO on master
        os.set_blocking(self.master, False)
        for p in (self.link, self.usbid_path):
            if os.path.lexists(p):
                os.remove(p)
        os.symlink(os.ttyname(self.slave), self.link)
        with open(self.usbid_path, 'w') as f:
            f.write('USB\\VID_10C4&PID_EA60\\%s\n' % self.serial)
        self.save_flash()
        self.save_state()

    def cleanup(self):
        for p in (self.link, self.usbid_path, self.state_path, self.flash_path):
            try:
                os.remove(p)
            except OSError:
                pass

    def save_state(self):
        st = dict(port=self.port, serial=self.serial, firmware=self.firmware,
                  name=self.name, mode=self.mode, position=self.position(),
                  run_state=self.run_state(), target=self.target, moving=self.moving,
                  homed=self.homed, saved=self.saved, saved_position=self.saved_position)
        st.update(self.params)
        tmp = self.state_path + '.tmp'
        with open(tmp, 'w') as f:
            json.dump(st, f, indent=1)
        os.replace(tmp, self.state_path)

    def save_flash(self):
        with open(self.flash_path + '.tmp', 'wb') as f:
            f.write(self.flash)
        os.replace(self.flash_path + '.tmp', self.flash_path)

    # ---- motion -------------------------------------------------------------------------
    def position(self):
        return int(round(self.pos))

    def run_state(self):
        return 3 if self.moving else 0       # RUN_STATES: 0 STOP, 3 RUN

    def rate(self):
        return 8000000.0 / max(1, 65535 - self.params['speed'])   # steps per second

    def start(self, target, kind):
        self.target, self.moving = int(target), kind
        if self.position() == self.target:
            self.arrive()

    def arrive(self):
        self.pos = float(self.target)
        if self.moving == 'home':
            self.homed = True
        self.moving = None

    def stop(self):
        self.moving = None
        self.pos = float(self.position())
        self.target = self.position()

    def tick(self):
        now = time.monotonic()
        dt, self.last = now - self.last, now
        if not self.moving:
            return
        d = self.target - self.pos
        step = self.rate() * dt
        if abs(d) <= step:
            self.arrive()
        else:
            self.pos += step if d > 0 else -step
        self.save_state()

    # ---- commands -----------------------------------------------------------------------
    def reply(self, data):
        os.write(self.master, data.encode('latin-1'))

    def feed_usb(self, data):
        self.buf += data
        while self.mode == 'usb':
            i = min([k for k in (self.buf.find(b'\r'), self.buf.find(b'\n')) if k >= 0], default=-1)
            if i < 0:
                break
            line, self.buf = self.buf[:i].decode('latin-1'), self.buf[i + 1:]
            if line.strip():
                try:
                    self.command(line)
                except ValueError:
                    pass                     # malformed number: the command is ignored
                self.save_state()

    def command(self, line):
        cmd, _, arg = line.lstrip().partition(' ')
        p = self.params
        if cmd == 'p':
            self.reply('pU')
        elif cmd == 'o':
            self.reply('%d;%d\n' % (self.run_state(), self.position()))
        elif cmd == 'pc':
            vals = [RES_CHAR[p[f]] if f == 'resolution' else str(p.get(f, 0)) for f in PC_FIELDS]
            self.reply(';'.join(vals) + '\n')
        elif cmd == 'v':
            self.reply('%d\n' % self.firmware)
        elif cmd == 'n':
            self.reply(self.name + '\n')
        elif cmd == 'pw':
            self.reply(self.serial + '\n')
        elif cmd == 'sn':
            self.name = arg[:20].ljust(20)
        elif cmd == 'sw':
            self.serial = arg.strip()[:16]
        elif cmd == 'g' and arg:
            self.start(int(arg), 'move')
        elif cmd == 'm' and arg:
            self.start(self.position() + int(arg), 'move')
        elif cmd == 'y':
            if not arg.strip():
                pass                         # status request while jogging: state unchanged
            elif self.firmware >= 13:
                self.start(int(arg), 'jog')  # jog to an absolute target
            else:
                self.start(JOG_FAR if int(arg) else -JOG_FAR, 'jog')   # jog in a direction
        elif cmd == 'zp':
            self.homed = False
            self.start(0, 'home')            # home switch sits at position 0
        elif cmd in ('stop', 'b'):
            self.stop()
        elif cmd == 'h':
            self.stop()
            self.pos = 0.0
            self.target = 0
        elif cmd == 'i' and arg:
            self.stop()
            self.pos = float(int(arg))
            self.target = int(arg)
        elif cmd in ('dir', 'ent') and arg.strip():
            # Step/dir input override (FormSettings_v26): 'off' hands the input back to the
            # terminal; a level ('cw'/'ccw', '1'/'0') turns the override on with that level.
            a = arg.strip().lower()
            key = SETTERS[cmd][0]                # dir_t / enable_t
            p['software_' + key] = 0 if a == 'off' else 1
            if a != 'off':
                p[key] = 1 if a in ('cw', '1', 'true') else 0
        elif cmd in SETTERS and arg.strip():
            key, kind = SETTERS[cmd]
            a = arg.strip()
            if kind == 'res':
                if a in CHAR_RES:
                    p[key] = CHAR_RES[a]
            else:
                p[key] = to_flag(a) if kind is bool else int(a) & (0xFFFF if key == 'speed' else 0xFF)
        elif cmd == 'ss':
            self.saved = dict(p)
        elif cmd == 'so':
            self.saved_position = self.position()
        elif cmd == 'j':                     # reset: stop, reload saved settings and position
            self.stop()
            self.params = dict(self.saved)
            if self.saved_position is not None:
                self.pos = float(self.saved_position)
                self.target = self.saved_position
        elif cmd == 'u':
            pass                             # clear error: this stand-in never sets one
        elif cmd == 'f' or (cmd == 'fw' and arg.strip() == 'u'):
            self.mode, self.addr = 'boot', 0  # jump to the bootloader
        # anything else is ignored

    def feed_boot(self, data):
        self.buf += data
        while self.buf and self.mode == 'boot':
            c = chr(self.buf[0])
            n = 1 + BOOT_ARGS.get(c, 0)
            if c == 'B' and len(self.buf) >= 4:
                n += (self.buf[1] << 8) | self.buf[2]
            if len(self.buf) < n:
                break
            arg, self.buf = self.buf[1:n], self.buf[n:]
            self.boot_command(c, arg)
            self.save_state()

    def boot_command(self, c, arg):
        mem = self.flash if arg[2:3] == b'F' else self.eeprom
        at = self.addr * 2 if mem is self.flash else self.addr
        if c == 'S':
            self.reply('AVRBOOT')
        elif c in 'ab':
            self.reply('Y' if c == 'a' else 'Y' + chr(BOOT_BLOCK >> 8) + chr(BOOT_BLOCK & 0xFF))
        elif c == 't':
            self.reply('u\0')                # one device code ('u': 128-byte pages), then 0
        elif c == 's':
            self.reply('\x06\x94\x1e')      # signature, last byte first
        elif c == 'p':
            self.reply('S')                  # programmer type: serial
        elif c == 'A':
            self.addr = (arg[0] << 8) | arg[1]
            self.reply('\r')
        elif c == 'e':
            self.flash[:] = b'\xff' * FLASH_SIZE
            self.save_flash()
            self.reply('\r')
        elif c == 'B':
            data = arg[3:]
            mem[at:at + len(data)] = data
            self.addr += len(data) // 2 if mem is self.flash else len(data)
            if mem is self.flash:
                self.save_flash()
            self.reply('\r')
        elif c == 'g':
            k = (arg[0] << 8) | arg[1]
            self.reply(mem[at:at + k].decode('latin-1'))
            self.addr += k // 2 if mem is self.flash else k
        elif c == 'R':                       # word at the address, high byte first
            self.reply(chr(self.flash[self.addr * 2 + 1]) + chr(self.flash[self.addr * 2]))
            self.addr += 1
        elif c in 'cC':                      # low / high byte of the word at the address
            self.flash[self.addr * 2 + (c == 'C')] = arg[0]
            self.addr += c == 'C'
            self.save_flash()
            self.reply('\r')
        elif c == 'E':
            self.reply('\r')
            self.mode = 'usb'                # leave the bootloader: normal protocol again
        elif c in BOOT_CR:
            self.reply('\r')
        elif c != '\x1b':                    # ESC is ignored; anything else is unknown
            self.reply('?')

    MODES = {'usb': feed_usb, 'boot': feed_boot}

    def run(self):
        while True:
            r, _, _ = select.select([self.master], [], [], 0.02)
            self.tick()
            if r:
                try:
                    data = os.read(self.master, 4096)
                except (BlockingIOError, OSError):
                    continue
                while True:                  # a mode switch hands the rest on to the new mode
                    mode = self.mode
                    self.MODES[mode](self, data)
                    if self.mode == mode:
                        break
                    data, self.buf = self.buf, b''


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('serial')
    ap.add_argument('port')
    ap.add_argument('--fw', type=int, default=13)
    ap.add_argument('--res', type=int, default=2, choices=sorted(RES_CHAR))
    ap.add_argument('--dir', default='.')
    ap.add_argument('--boot', action='store_true', help='start in the bootloader')
    a = ap.parse_args()
    sim = Sim(a.serial, a.port, a.fw, a.res, os.path.abspath(a.dir))
    if a.boot:
        sim.mode = 'boot'
    for sig in (signal.SIGTERM, signal.SIGINT):
        signal.signal(sig, lambda *_: sys.exit(0))
    try:
        sim.open()
        print('ready', flush=True)
        sim.run()
    finally:
        sim.cleanup()


if __name__ == '__main__':
    main()
