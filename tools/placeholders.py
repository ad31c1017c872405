#!/usr/bin/env python3
"""Writes the game's placeholder content into src/Content: blank art and silent sound.

Art: every image the code loads (its load("sprite\\...") calls), one flat colour, exactly the size the
code cuts its cells from; whole-image loads (backgrounds) are 1280x720.
Sound: the XACT files EasySound opens, in the binary forms MonoGame 3.8.3's readers take: one silent
16-bit PCM wave per wave bank, one cue for every name EasySound asks for; the BGM cues loop.
Rerun: python3 tools/placeholders.py (from the repository's top folder).
"""
import os, re, struct, zlib

TOP = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SRC = os.path.join(TOP, 'src')
OUT = os.path.join(SRC, 'Content')

# ---------------------------------------------------------------- art
def png(path, w, h, rgba):
    row = b'\0' + bytes(rgba) * w
    raw = zlib.compress(row * h, 9)
    def chunk(t, d):
        return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    data = b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0)) \
        + chunk(b'IDAT', raw) + chunk(b'IEND', b'')
    with open(path, 'wb') as f:
        f.write(data)

def images():
    params = {}
    sizes = {}
    call = re.compile(r'load\(\s*"sprite\\\\(\w+)"(?:\s*\+\s*\w+)?\s*(?:,\s*new Point\(\s*(\d+),\s*(\d+)\s*\)\s*,\s*(\d+)\s*,\s*(\d+)|,\s*(\w+))?\s*\)')
    prm = re.compile(r'(\w+)\s*=\s*new EasySpriteTextureParam\(\s*(\d+),\s*(\d+),\s*(\d+),\s*(\d+)\s*\)')
    texts = []
    for d, _, files in os.walk(SRC):
        for f in files:
            if f.endswith('.cs') and '/obj' not in d and '/bin' not in d:
                texts.append(open(os.path.join(d, f), encoding='utf-8').read())
    for t in texts:
        for m in prm.finditer(t):
            params[m.group(1)] = tuple(int(g) for g in m.group(2, 3, 4, 5))
    for t in texts:
        for m in call.finditer(t):
            name = m.group(1)
            if m.group(2):
                cx, cy, nx, ny = (int(g) for g in m.group(2, 3, 4, 5))
            elif m.group(6):
                cx, cy, nx, ny = params[m.group(6)]
            else:
                cx, cy, nx, ny = 1280, 720, 1, 1
            if name == 'bg_howto':          # HowToBG's pages bg_howto0..2
                for n in range(3):
                    sizes[name + str(n)] = (cx * nx, cy * ny)
            else:
                sizes[name] = (cx * nx, cy * ny)
    return sizes

COLOURS = {'_b': (64, 96, 255, 255), '_r': (255, 64, 64, 255), '_g': (64, 224, 64, 255),
           '_w': (255, 255, 255, 255), '_d': (128, 128, 128, 255)}

def art():
    os.makedirs(os.path.join(OUT, 'sprite'), exist_ok=True)
    for name, (w, h) in sorted(images().items()):
        if name.startswith('bg_'):
            rgba = (24, 24, 48, 255)
        elif name.startswith('sp_font'):
            rgba = COLOURS[name[-2:]]
        else:
            rgba = (160, 160, 160, 255)
        png(os.path.join(OUT, 'sprite', name + '.png'), w, h, rgba)

# ---------------------------------------------------------------- sound
RATE = 22050
VOL0DB = 0xb4       # XACT's byte for 0 dB

SE_CUES = ['se_csrmov', 'se_decide', 'se_cancel', 'se_feed', 'se_award', 'se_crash', 'se_shot', 'se_freez',
           'se_corruption', 'se_bonus', 'se_boss_hit', 'se_boss_expl'] + ['se_expl_%d' % n for n in range(1, 19)] + \
          ['voice_title_' + v for v in ('start', 'ranking', 'help', 'unlock', 'exit', 'instruction', 'monoshot',
                                         'ancestor', 'standard', 'music', 'option', 'award', 'local', 'online')] + \
          ['voice_help_howto', 'voice_help_credit', 'voice_excellent', 'voice_gameover', 'voice_pause',
           'voice_resume', 'voice_continue']
BGM_CUES = ['bgm_title', 'bgm_game', 'bgm_game2', 'bgm_game3', 'bgm_game4', 'bgm_game5']

def xgs():
    cats = [b'Global']
    vars_ = [(b'Distance', 0x0d, 0.0, 0.0, 1e6), (b'OrientationAngle', 0x0d, 0.0, 0.0, 180.0)]
    head = 77
    cats_off = head
    vars_off = cats_off + 10 * len(cats)
    catnames_off = vars_off + 13 * len(vars_)
    catnames = b''.join(c + b'\0' for c in cats)
    varnames_off = catnames_off + len(catnames)
    d = b'XGSF' + struct.pack('<HHHIIB', 46, 42, 0, 0, 0, 3)
    d += struct.pack('<HHHHHHH', len(cats), len(vars_), 0, 0, 0, 0, 0)
    d += struct.pack('<11I', cats_off, vars_off, 0, 0, 0, 0, catnames_off, varnames_off, 0, 0, 0)
    assert len(d) == head
    for _ in cats:      # max instances, fade in, fade out, flags, unknown, volume, visibility
        d += struct.pack('<BHHBHBB', 255, 0, 0, 0, 0, VOL0DB, 2)
    for name, flags, init, lo, hi in vars_:
        d += struct.pack('<Bfff', flags, init, lo, hi)
    d += catnames + b''.join(v[0] + b'\0' for v in vars_)
    return d

def xwb(bank, seconds):
    samples = int(RATE * seconds)
    wave = b'\0\0' * samples
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)     # PCM, mono, rate, block align 2, 16 bit
    head = 4 + 4 + 4 + 5 * 8
    bankdata_off, bankdata_len = head, 96
    meta_off, meta_len = bankdata_off + bankdata_len, 24
    data_off = (meta_off + meta_len + 2047) & ~2047
    d = b'WBND' + struct.pack('<ii', 46, 44)
    d += struct.pack('<10i', bankdata_off, bankdata_len, meta_off, meta_len, 0, 0, 0, 0, data_off, len(wave))
    d += struct.pack('<ii', 0, 1) + bank.ljust(64, b'\0') + struct.pack('<iiiiQ', meta_len, 0, 4, 0, 0)
    d += struct.pack('<IIiiii', samples << 4, fmt, 0, len(wave), 0, 0)
    d = d.ljust(data_off, b'\0') + wave
    return d

def xsb(bank, names, loop):
    head = 74
    wb_off = head
    names_blob = b''.join(n.encode() + b'\0' for n in names)
    names_off = wb_off + 64
    cues_off = names_off + len(names_blob)
    cue_size = 15 if loop else 5
    sound_off = cues_off + cue_size * len(names)
    if loop:    # complex sound, one clip, one play-wave event looping forever
        sound = struct.pack('<BHBhBHB', 1, 0, VOL0DB, 0, 0, 0, 1)
        clip_off = sound_off + len(sound) + 9
        sound += struct.pack('<BIHH', VOL0DB, clip_off, 0, 0)
        sound += struct.pack('<BIH', 1, 1, 0) + struct.pack('<BBHBBHH', 0, 0, 0, 0, 255, 0, 0)
    else:       # simple sound: track 0 of wave bank 0
        sound = struct.pack('<BHBhBHHB', 0, 0, VOL0DB, 0, 0, 0, 0, 0)
    simple, complex_ = (0, len(names)) if loop else (len(names), 0)
    d = b'SDBK' + struct.pack('<HHHIIB', 46, 43, 0, 0, 0, 3)
    d += struct.pack('<HHHHBHHH', simple, complex_, 0, len(names), 1, 1, len(names_blob), 0)
    d += struct.pack('<10I', cues_off if simple else 0, cues_off if complex_ else 0, names_off, 0, 0, 0,
                     wb_off, 0, 0, sound_off)
    assert len(d) == head
    d += bank.ljust(64, b'\0') + names_blob
    for _ in names:
        if loop:
            d += struct.pack('<BII', 0x04, sound_off, 0) + struct.pack('<BHHB', 0, 0, 0, 0)
        else:
            d += struct.pack('<BI', 0, sound_off)
    return d + sound

def sound():
    out = os.path.join(OUT, 'sound')
    os.makedirs(out, exist_ok=True)
    files = {'Sound.xgs': xgs(),
             'WaveSE.xwb': xwb(b'WaveSE', 0.05), 'SoundBank.xsb': xsb(b'WaveSE', SE_CUES, False),
             'waveBGM.xwb': xwb(b'waveBGM', 1.0), 'SoundBGM.xsb': xsb(b'waveBGM', BGM_CUES, True)}
    for name, data in files.items():
        with open(os.path.join(out, name), 'wb') as f:
            f.write(data)

if __name__ == '__main__':
    art()
    sound()
