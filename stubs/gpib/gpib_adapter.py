# Stand-in for a Prologix-style USB-GPIB adapter in device mode: its USB serial side is a pty, its GPIB side this process's stdin/stdout.
"""
The program opens the other end of a pty pair (stubs/serial/ptypair.sh) as the adapter's COM port.
Lines the program writes there that start with "++" are the adapter's commands, answered from this
adapter's own settings (kept in --state when ++savecfg is 1): a query ("++addr") answers its value
with CRLF, a setting ("++addr 5") answers nothing, anything else answers "Unrecognized command".
Other lines are the instrument's text: in device mode (++mode 0) they go to the GPIB controller,
written to stdout with the ++eos terminator (0 CRLF, 1 CR, 2 LF, 3 none). Each stdin line is what
the controller sends to this device: it goes to the COM port with ++eot_char appended when
++eot_enable is 1 (the adapter marks the end of a GPIB message, EOI, that way).

Usage: gpib_adapter.py <pty path> [--state FILE]
"""
import json
import os
import select
import sys
import termios
import tty

SETTINGS = {"addr": (0, 30), "mode": (0, 1), "savecfg": (0, 1), "eot_enable": (0, 1),
            "eot_char": (0, 255), "eoi": (0, 1), "eos": (0, 3)}
EOS = {0: "\r\n", 1: "\r", 2: "\n", 3: ""}


class Adapter:
    def __init__(self, state_path):
        self.state_path = state_path
        self.state = {"addr": 0, "mode": 1, "savecfg": 1, "eot_enable": 0, "eot_char": 0, "eoi": 1, "eos": 0}
        if state_path and os.path.exists(state_path):
            with open(state_path) as f:
                self.state.update(json.load(f))

    def command(self, line):
        """Answer one ++ command line; returns the reply text (empty for a setting)."""
        parts = line[2:].split()
        if not parts or parts[0] not in SETTINGS or len(parts) > 2:
            return "Unrecognized command\r\n"
        name = parts[0]
        if len(parts) == 1:
            return "%d\r\n" % self.state[name]
        low, high = SETTINGS[name]
        if not parts[1].isdigit() or not low <= int(parts[1]) <= high:
            return "Unrecognized command\r\n"
        self.state[name] = int(parts[1])
        if self.state["savecfg"] == 1 and self.state_path:
            with open(self.state_path, "w") as f:
                json.dump(self.state, f)
        return ""

    def from_gpib(self, text):
        """Text the controller sends to this device, as the COM port receives it."""
        end = chr(self.state["eot_char"]) if self.state["eot_enable"] == 1 else ""
        return text + end

    def to_gpib(self, text):
        """Instrument text for the controller, or None when the adapter is not in device mode."""
        if self.state["mode"] != 0:
            return None
        return text + EOS[self.state["eos"]]


def main():
    args = sys.argv[1:]
    if not args:
        sys.exit(__doc__)
    state_path = args[args.index("--state") + 1] if "--state" in args else None
    adapter = Adapter(state_path)
    port = os.open(args[0], os.O_RDWR | os.O_NOCTTY)
    tty.setraw(port, termios.TCSANOW)
    stdin = sys.stdin.fileno()
    pending = b""
    while True:
        ready, _, _ = select.select([port, stdin], [], [])
        if port in ready:
            pending += os.read(port, 4096)
            *lines, pending = pending.replace(b"\r", b"\n").split(b"\n")
            for raw in lines:
                line = raw.decode("latin-1")
                if line.startswith("++"):
                    os.write(port, adapter.command(line).encode("latin-1"))
                elif line:
                    out = adapter.to_gpib(line)
                    if out is not None:
                        sys.stdout.write(out)
                        sys.stdout.flush()
        if stdin in ready:
            line = sys.stdin.readline()
            if not line:
                return
            os.write(port, adapter.from_gpib(line.rstrip("\r\n")).encode("latin-1"))


if __name__ == "__main__":
    main()
