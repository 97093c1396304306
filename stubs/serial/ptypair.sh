#!/bin/sh
# Stand-in for a serial cable: a socat pty pair, one end linked as the port name the program opens
# (Mono's SerialPort opens "COM3" as the file COM3 in its working directory), the other end linked
# where a stand-in device opens it. Runs in the foreground; stop it to unlink both ends.
# Usage: stubs/serial/ptypair.sh COM3 /tmp/board.tty
[ $# -eq 2 ] || { echo "usage: $0 <port-name-or-path> <other-end-path>" >&2; exit 2; }
exec socat pty,raw,echo=0,link="$1" pty,raw,echo=0,link="$2"
