#!/usr/bin/python3
"""Stand-in for an ET350 base station: the login shell of its user (start.sh makes it so).

It plays the station's shell (prompt "<user>@et350(ro):~$ ", ls, rw/ro, sudo, chmod, cp, pkill,
reboot) and the station program ./ET350/lib_cpp/ET350. The program speaks hex lines: the host
sends '<' + hex(frame), the station answers '>' + hex(frame), where a frame is type ('B' station,
'E' label), cmd, len, data, CRC16 low, high (poly 0x8005, MSB first, seed 0); a label frame's data
starts with the label's 8-byte MAC.

What the station holds lives in the user's home:
  ET350/                  the upload folder (firmware); ET350/Images/<MAC16>/ an image per label
  ET350/lib_cpp           -> ET350_linux/lib_cpp
  ET350_linux/lib_cpp/ET350  the installed station program; its first line is its version
  ET350_linux/station.conf   mac=<16 hex>, name=<text>
  ET350_linux/labels         one label a line: <MAC16> <variant hex> <version> <image id>
  ET350_linux/station.log    what the station was sent and did
ET350_linux is read-only until "rw" (as on the station); "reboot" installs nothing by itself: it
clears the update files left in ET350/ (IBC*) and ends the session.
"""
import glob
import os
import pwd
import select
import shutil
import sys
import termios
import time

HOME = pwd.getpwuid(os.getuid()).pw_dir
USER = pwd.getpwuid(os.getuid()).pw_name
LINUX = os.path.join(HOME, "ET350_linux")
PROGRAM = os.path.join(LINUX, "lib_cpp", "ET350")
CONF = os.path.join(LINUX, "station.conf")
LABELS = os.path.join(LINUX, "labels")
LOG = os.path.join(LINUX, "station.log")
FSMODE = os.path.join(HOME, ".fsmode")
IMAGES = os.path.join(HOME, "ET350", "Images")

POLL_SECONDS = 60
IMAGE_CONTENT_ERROR = 9

# Frame ids (the station's and the labels' command sets)
B, E = 0x42, 0x45
VERSION, LOCAL_NAME, MAC_ADDRESS, ACKNOWLEDGED = 0x03, 0x06, 0x07, 0x10
POLL, ASSOCIATE, INFO, RESET = 0x00, 0x01, 0x02, 0x03
IMAGE_REFRESH, ERROR_REPORT, VERIFY_IMAGE, VERIFY_N_REFRESH = 0x0A, 0x14, 0x16, 0x17
PERIPHERALS = (0x0B, 0x1B, 0x1C, 0x24, 0x27, 0x28)  # LED, sound, vibrate, MIDI, NFC write/settings


def log(text):
    with open(LOG, "a") as f:
        f.write(time.strftime("%Y-%m-%d %H:%M:%S ") + text + "\n")


def out(text):
    os.write(1, (text + "\n").encode())


# ---- what the station holds ----

def read_conf():
    conf = {}
    with open(CONF) as f:
        for line in f:
            if "=" in line:
                key, value = line.rstrip("\n").split("=", 1)
                conf[key] = value
    return conf


def write_conf(conf):
    with open(CONF, "w") as f:
        f.writelines("%s=%s\n" % kv for kv in conf.items())


def read_labels():
    labels = []
    with open(LABELS) as f:
        for line in f:
            p = line.split()
            if len(p) == 4:
                labels.append({"mac": int(p[0], 16), "variant": int(p[1], 16), "version": int(p[2]), "image": int(p[3])})
    return labels


def write_labels(labels):
    with open(LABELS, "w") as f:
        for l in labels:
            f.write("%016X %02X %04d %d\n" % (l["mac"], l["variant"], l["version"], l["image"]))


def program_version():
    with open(PROGRAM, "rb") as f:
        return f.readline().strip().decode("ascii", "replace")


def fs_mode():
    try:
        with open(FSMODE) as f:
            return f.read().strip() or "ro"
    except OSError:
        return "ro"


def set_fs_mode(mode):
    with open(FSMODE, "w") as f:
        f.write(mode)


# ---- the shell ----

def path_of(arg):
    return os.path.normpath(os.path.join(HOME, os.path.expanduser(arg)))


def read_only(path):
    return fs_mode() == "ro" and (path + "/").startswith(LINUX + "/")


def cmd_ls(args):
    if not args:
        args = ["."]
    for arg in args:
        matches = sorted(glob.glob(path_of(arg))) if any(c in arg for c in "*?[") else [path_of(arg)]
        matches = [m for m in matches if os.path.lexists(m)]
        if not matches:
            out("ls: cannot access '%s': No such file or directory" % arg)
            continue
        for m in matches:
            if os.path.isdir(m):
                out("  ".join(sorted(os.listdir(m))))
            else:
                # A file is listed as it was named, e.g. ./ET350/IBCV0200.bin
                out(os.path.join(os.path.dirname(arg), os.path.basename(m)) if any(c in arg for c in "*?[") else arg)


def cmd_chmod(args):
    if len(args) != 2:
        out("chmod: missing operand")
        return
    path = path_of(args[1])
    if not os.path.exists(path):
        out("chmod: cannot access '%s': No such file or directory" % args[1])
    elif read_only(path):
        out("chmod: changing permissions of '%s': Read-only file system" % args[1])
    elif args[0] == "a+x":
        os.chmod(path, os.stat(path).st_mode | 0o111)
    else:
        os.chmod(path, int(args[0], 8))


def cmd_cp(args):
    if len(args) != 2:
        out("cp: missing file operand")
        return
    src, dst = path_of(args[0]), path_of(args[1])
    if os.path.isdir(dst):
        dst = os.path.join(dst, os.path.basename(src))
    if not os.path.isfile(src):
        out("cp: cannot stat '%s': No such file or directory" % args[0])
    elif not os.path.isdir(os.path.dirname(dst)):
        out("cp: cannot create regular file '%s': No such file or directory" % args[1])
    elif read_only(dst):
        out("cp: cannot create regular file '%s': Read-only file system" % args[1])
    else:
        shutil.copyfile(src, dst)
        log("copied %s to %s" % (src, dst))


def cmd_reboot():
    log("reboot")
    for update in glob.glob(os.path.join(HOME, "ET350", "IBC*")):
        os.remove(update)
        log("removed update file %s" % update)
    set_fs_mode("ro")
    sys.exit(0)


def run(line):
    """Runs one shell line; True while the shell goes on."""
    words = line.split()
    if not words:
        return True
    if words[0] == "sudo":
        words = words[1:]
        if not words:
            out("usage: sudo command")
            return True
    cmd, args = words[0], words[1:]
    log("shell: " + line)
    if cmd == "ls":
        cmd_ls(args)
    elif cmd in ("rw", "ro"):
        set_fs_mode(cmd)
    elif cmd == "chmod":
        cmd_chmod(args)
    elif cmd == "cp":
        cmd_cp(args)
    elif cmd == "pkill":
        pass
    elif cmd == "reboot":
        cmd_reboot()
    elif cmd in ("exit", "logout"):
        return False
    elif "/" in cmd:
        path = path_of(cmd)
        if not os.path.isfile(path):
            out("-bash: %s: No such file or directory" % cmd)
        elif not os.access(path, os.X_OK):
            out("-bash: %s: Permission denied" % cmd)
        elif os.path.realpath(path) == os.path.realpath(PROGRAM):
            return station_program()
        else:
            out("-bash: %s: cannot execute binary file: Exec format error" % cmd)
    else:
        out("-bash: %s: command not found" % cmd)
    return True


def shell():
    while True:
        os.write(1, ("%s@et350(%s):~$ " % (USER, fs_mode())).encode())
        line = sys.stdin.readline()
        if not line or not run(line.strip()):
            return


# ---- the station program ----

def crc16(data):
    crc = 0
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x8005) & 0xFFFF if crc & 0x8000 else (crc << 1) & 0xFFFF
    return crc


def send(frame_type, cmd, data):
    frame = bytes([frame_type, cmd, len(data)]) + bytes(data)
    crc = crc16(frame)
    out(">" + (frame + bytes([crc & 0xFF, crc >> 8])).hex())


def send_label(label, cmd, data):
    send(E, cmd, label["mac"].to_bytes(8, "big") + bytes(data))


def info_of(label):
    v = label["version"]
    return [0x00, label["variant"], 0x01, v >> 8, v & 0xFF, 0x07, label["image"]]


def image_ok(label, files):
    """The label's image folder holds slshow.txt, every file it names, and files files in all."""
    folder = os.path.join(IMAGES, "%016X" % label["mac"])
    show = os.path.join(folder, "slshow.txt")
    if not os.path.isfile(show):
        return False
    with open(show) as f:
        names = [l.split()[0] for l in f if l.strip()]
    return all(os.path.isfile(os.path.join(folder, n)) for n in names) and len(os.listdir(folder)) >= files


def station_frame(cmd, data):
    conf = read_conf()
    if cmd == VERSION:
        send(B, VERSION, program_version().encode("ascii"))
    elif cmd == MAC_ADDRESS:
        send(B, MAC_ADDRESS, int(conf["mac"], 16).to_bytes(8, "big"))
    elif cmd == LOCAL_NAME:
        if data:
            conf["name"] = data.decode("ascii", "replace")
            write_conf(conf)
        send(B, LOCAL_NAME, conf["name"].encode("ascii"))
    else:
        send(B, ACKNOWLEDGED, [cmd])


def label_frame(cmd, mac, data):
    labels = read_labels()
    label = next((l for l in labels if l["mac"] == mac), None)
    if label is None:
        log("no label %016X" % mac)
        return
    if cmd == INFO:
        send_label(label, INFO, info_of(label))
    elif cmd in (VERIFY_IMAGE, VERIFY_N_REFRESH) and len(data) >= 3:
        if image_ok(label, (data[1] << 8) | data[2]):
            label["image"] = data[0]
            write_labels(labels)
            send_label(label, cmd, [data[0]])
        else:
            send_label(label, ERROR_REPORT, [IMAGE_CONTENT_ERROR])
    elif cmd == IMAGE_REFRESH:
        send_label(label, IMAGE_REFRESH, [label["image"]])
    elif cmd == ASSOCIATE and data:
        # 0x01 disassociate -> 0x02 left; 0x02/0x03 LAN id and white list -> 0x03 done
        send_label(label, ASSOCIATE, [0x02] if data[0] == 0x01 else [0x03] if data[0] in (0x02, 0x03) else [0x00])
    elif cmd == RESET:
        send_label(label, RESET, data[:1])
    elif cmd in PERIPHERALS and data:
        send_label(label, cmd, data[:1])
    else:
        log("label %016X: cmd %02X not answered" % (mac, cmd))


def station_program():
    """Runs until the host closes the session."""
    log("program started, version " + program_version())
    fd = sys.stdin.fileno()
    attrs = termios.tcgetattr(fd)
    attrs[3] &= ~termios.ECHO
    termios.tcsetattr(fd, termios.TCSANOW, attrs)
    pending = b""
    heard = False
    next_poll = 0.0
    while True:
        ready, _, _ = select.select([fd], [], [], 1.0)
        if heard and time.time() >= next_poll:
            for label in read_labels():
                send_label(label, POLL, [200])
            next_poll = time.time() + POLL_SECONDS
        if not ready:
            continue
        chunk = os.read(fd, 4096)
        if not chunk:
            return False
        pending += chunk
        while b"\n" in pending:
            line, pending = pending.split(b"\n", 1)
            line = line.strip().decode("ascii", "replace")
            if not line.startswith("<"):
                continue
            try:
                frame = bytes.fromhex(line[1:])
            except ValueError:
                log("not hex: " + line)
                continue
            if len(frame) < 5 or len(frame) != frame[2] + 5 or crc16(frame[:-2]) != frame[-2] | (frame[-1] << 8):
                log("bad frame: " + line)
                continue
            data = frame[3:-2]
            log("got " + line)
            if frame[0] == B:
                station_frame(frame[1], data)
                if not heard:
                    # The station reports the labels it holds once the host talks to it.
                    heard = True
                    for label in read_labels():
                        send_label(label, INFO, info_of(label))
                    next_poll = time.time() + POLL_SECONDS
            elif frame[0] == E and len(data) >= 8:
                label_frame(frame[1], int.from_bytes(data[:8], "big"), data[8:])


if __name__ == "__main__":
    os.chdir(HOME)
    if len(sys.argv) > 2 and sys.argv[1] == "-c":
        run(sys.argv[2])
    else:
        shell()
