#!/usr/bin/env bash
# Starts the ET350 base station stand-in: Debian's OpenSSH server on 127.0.0.1 ports 22 and 2222
# (a station added at either port; its log, sshd.log beside the config, names the port of each
# connection) with the station's user "pi" and the empty password (the
# login that EslNetworkController hands to the station: SshLoginName, SshPassword), whose login
# shell is station.py beside this file, and SFTP for the upload folders. The user's home is laid
# anew with the station's folders, its MAC and name, the installed station program and the labels
# it holds (see station.py). Needs root. Safe to run again: sshd is restarted.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive

USER_NAME=pi
HOME_DIR=/home/$USER_NAME
LIB=/usr/local/lib/et350-standin
CONFIG=$LIB/sshd_config
LOG=$LIB/sshd.log
PIDFILE=/run/et350-standin-sshd.pid

if [ ! -x /usr/sbin/sshd ] || [ ! -x /usr/bin/python3 ]; then
    apt-get update
    apt-get install -y openssh-server python3
    # Debian's own sshd (all addresses) if the install started it; the stand-in's is below.
    if [ -f /run/sshd.pid ]; then kill "$(cat /run/sshd.pid)" 2>/dev/null || true; fi
fi

# The login shell lives where the user can run it, not in the work tree.
mkdir -p "$LIB"
install -m 755 "$(dirname "$0")/station.py" "$LIB/station.py"

if ! id "$USER_NAME" >/dev/null 2>&1; then
    useradd -m -d "$HOME_DIR" -s "$LIB/station.py" "$USER_NAME"
fi
usermod -s "$LIB/station.py" "$USER_NAME" >/dev/null 2>&1 || true
passwd -d "$USER_NAME" >/dev/null

# The station as it comes: upload folder with lib_cpp and Images, the installed program
# (version IBCV0100), its MAC and name, and two ET350 labels (variant 0x13) without an image.
rm -rf "$HOME_DIR/ET350" "$HOME_DIR/ET350_linux" "$HOME_DIR/.fsmode"
mkdir -p "$HOME_DIR/ET350/Images" "$HOME_DIR/ET350_linux/lib_cpp"
ln -s ../ET350_linux/lib_cpp "$HOME_DIR/ET350/lib_cpp"
printf 'IBCV0100\n' > "$HOME_DIR/ET350_linux/lib_cpp/ET350"
chmod 755 "$HOME_DIR/ET350_linux/lib_cpp/ET350"
printf 'mac=3889DC0000350001\nname=ET350 stand-in\n' > "$HOME_DIR/ET350_linux/station.conf"
printf '3889DC0001300001 13 0105 0\n3889DC0001300002 13 0105 0\n' > "$HOME_DIR/ET350_linux/labels"
: > "$HOME_DIR/ET350_linux/station.log"
chown -R "$USER_NAME:$USER_NAME" "$HOME_DIR"
chmod 755 "$HOME_DIR"

ssh-keygen -A >/dev/null
mkdir -p /run/sshd
cat > "$CONFIG" <<EOF
ListenAddress 127.0.0.1
Port 22
Port 2222
LogLevel VERBOSE
PidFile $PIDFILE
AllowUsers $USER_NAME
PermitRootLogin no
PasswordAuthentication yes
PermitEmptyPasswords yes
KbdInteractiveAuthentication no
PubkeyAuthentication no
UsePAM no
PrintMotd no
PrintLastLog no
Subsystem sftp internal-sftp
EOF

# A stand-in sshd started before (its pid file names it and its command line names this config)
PID=$(cat "$PIDFILE" 2>/dev/null || true)
if [ -n "$PID" ] && grep -qs "$CONFIG" "/proc/$PID/cmdline"; then
    kill "$PID"
    for i in $(seq 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.1; done
fi
: > "$LOG"
/usr/sbin/sshd -f "$CONFIG" -E "$LOG"
for i in $(seq 50); do
    if (exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null; then
        echo "ET350 stand-in: sshd on 127.0.0.1:22 and :2222, user $USER_NAME"
        exit 0
    fi
    sleep 0.1
done
echo "ET350 stand-in: sshd did not start" >&2
exit 1
