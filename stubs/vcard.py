#!/usr/bin/env python3
"""Card stand-in (the device is not rebuilt): plays a contactless card with the ID given on the
command line in one of the virtual readers of Debian's vsmartcard-vpcd under pcscd, until it is
stopped; then the card has left the reader.

    python3 stubs/vcard.py ID_HEX [PORT]

PORT 35963 (the default) is "Virtual PCD 00 00", 35964 is "Virtual PCD 00 01".
vpcd frames are a 2-byte big-endian length and a payload: one byte is a control (0 power off,
1 power on, 2 reset, 4 asks for the ATR); a longer payload is a command APDU.
"""
import socket
import struct
import sys

GET_ID = bytes([0xFF, 0xCA, 0x00, 0x00])


def atr():
    # Contactless card ATR with no historical bytes: TS T0 TD1 TD2 TCK (XOR of T0..TD2).
    body = bytes([0x80, 0x80, 0x01])
    tck = 0
    for b in body:
        tck ^= b
    return bytes([0x3B]) + body + bytes([tck])


def answer(apdu, card_id):
    """GET DATA for the card ID gives the ID and 90 00; anything else 6D 00."""
    if apdu[:4] == GET_ID:
        return card_id + bytes([0x90, 0x00])
    return bytes([0x6D, 0x00])


def recv_exact(sock, n):
    data = b""
    while len(data) < n:
        part = sock.recv(n - len(data))
        if not part:
            return None
        data += part
    return data


def send(sock, payload):
    sock.sendall(struct.pack(">H", len(payload)) + payload)


def main():
    card_id = bytes.fromhex(sys.argv[1])
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 35963
    sock = socket.create_connection(("localhost", port))
    while True:
        head = recv_exact(sock, 2)
        if head is None:
            break
        payload = recv_exact(sock, struct.unpack(">H", head)[0])
        if payload is None:
            break
        if len(payload) == 1:
            if payload[0] == 4:
                send(sock, atr())
            continue
        send(sock, answer(payload, card_id))


if __name__ == "__main__":
    main()
