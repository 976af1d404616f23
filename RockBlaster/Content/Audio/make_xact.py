#!/usr/bin/env python3
"""Writes placeholder XACT files (MeteorSwarm.xgs, .xwb, .xsb) that MonoGame's XACT readers load.

Every cue the game plays is a simple sound over its own short silent 16-bit mono PCM wave.
Categories: Global, Default, Music, PlayerEngine (the cue playerthrust is in PlayerEngine).
Cue variable: PlayerSpeed (public, per cue instance, 0..100).

Usage: python3 make_xact.py [output folder]   (default: ../xnb/Audio beside this script)
"""
import os
import struct
import sys

BANK = "MeteorSwarm"
CATEGORIES = ["Global", "Default", "Music", "PlayerEngine"]
# cue name -> category name
CUES = [
    ("playerthrust", "PlayerEngine"),
    ("playerbullet", "Default"),
    ("playerexplosion", "Default"),
    ("playerhyperspace", "Default"),
    ("asteroidexplosion", "Default"),
    ("lyden-ggui03", "Default"),
    ("lyden-ggui03-reverse", "Default"),
    ("lyden-ggui07", "Default"),
    ("sf-production-game_over", "Default"),
    ("sf-production_levelup07", "Default"),
    ("blastwavefx-mouseoversweepershort", "Default"),
    ("arcadepowerup_highscore", "Default"),
]
# name, flags (0x1 public, 0x4 per cue instance), initial, minimum, maximum
VARIABLES = [("PlayerSpeed", 0x1 | 0x4, 0.0, 0.0, 100.0)]

RATE = 22050
SAMPLES = RATE // 10            # 0.1 s of silence per wave
VOLUME_0DB = 0xB4               # XACT's byte for 0 dB


def name64(text):
    return text.encode("ascii").ljust(64, b"\0")


def settings():
    head = struct.calcsize("<IHHHIIB7H11I")
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0xFFFF if i == 0 else 0, VOLUME_0DB, 0x2)
                    for i in range(len(CATEGORIES)))
    vars_ = b"".join(struct.pack("<Bfff", f, init, lo, hi) for _, f, init, lo, hi in VARIABLES)
    cat_names = b"".join(c.encode("ascii") + b"\0" for c in CATEGORIES)
    var_names = b"".join(v[0].encode("ascii") + b"\0" for v in VARIABLES)
    cats_at = head
    vars_at = cats_at + len(cats)
    cat_names_at = vars_at + len(vars_)
    var_names_at = cat_names_at + len(cat_names)
    end = var_names_at + len(var_names)
    header = struct.pack("<IHHHIIB7H11I", 0x46534758, 45, 42, 0, 0, 0, 1,
                         len(CATEGORIES), len(VARIABLES), 0x16, 0x16, 0, 0, 0,
                         cats_at, vars_at, 0, 0, 0, 0, cat_names_at, var_names_at, end, end, end)
    return header + cats + vars_ + cat_names + var_names


def wave_bank():
    data_len = SAMPLES * 2
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)   # PCM, mono, rate, block align 2, 16-bit
    head_len = 4 + 4 + 4 + 5 * 8
    bank_data = struct.pack("<ii", 0, len(CUES)) + name64(BANK) + struct.pack("<iiiii", 24, 0, 4, 0, 0)
    meta = b"".join(struct.pack("<IIiiii", SAMPLES << 4, fmt, i * data_len, data_len, 0, 0)
                    for i in range(len(CUES)))
    waves = b"\0" * (data_len * len(CUES))
    bank_at = head_len
    meta_at = bank_at + len(bank_data)
    play_at = meta_at + len(meta)
    segments = [(bank_at, len(bank_data)), (meta_at, len(meta)), (play_at, 0), (play_at, 0),
                (play_at, len(waves))]
    header = b"WBND" + struct.pack("<ii", 46, 44) + b"".join(struct.pack("<ii", o, l) for o, l in segments)
    return header + bank_data + meta + waves


def sound_bank():
    fmt = "<IHHHIIBHHHHBHHH10I"
    head = struct.calcsize(fmt) + 64
    names = b"".join(c.encode("ascii") + b"\0" for c, _ in CUES)
    bank_names_at = head
    cues_at = bank_names_at + 64
    sounds_at = cues_at + 5 * len(CUES)
    sound_len = 12
    names_at = sounds_at + sound_len * len(CUES)
    cues = b"".join(struct.pack("<BI", 0x4, sounds_at + i * sound_len) for i in range(len(CUES)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, CATEGORIES.index(cat), VOLUME_0DB, 0, 0, 0, i, 0)
                      for i, (_, cat) in enumerate(CUES))
    header = struct.pack(fmt, 0x4B424453, 46, 43, 0, 0, 0, 1,
                         len(CUES), 0, 0xFFFF, len(CUES), 1, len(CUES), len(names), 0,
                         cues_at, 0xFFFFFFFF, names_at, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF,
                         bank_names_at, 0xFFFFFFFF, 0xFFFFFFFF, sounds_at) + name64(BANK)
    return header + name64(BANK) + cues + sounds + names


def main():
    out = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "xnb", "Audio")
    os.makedirs(out, exist_ok=True)
    for ext, data in (("xgs", settings()), ("xwb", wave_bank()), ("xsb", sound_bank())):
        with open(os.path.join(out, BANK + "." + ext), "wb") as f:
            f.write(data)


if __name__ == "__main__":
    main()
