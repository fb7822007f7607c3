# Rewrites the run list of a one-run NTFS file so that its length takes one byte (0x80-0xFF),
# as NTFS allows: ntfs-3g writes such lengths with a second, zero byte.
# Usage: python3 narrow-run.py VOLUME-IMAGE FILE-NAME
import struct, sys

image, name = sys.argv[1], sys.argv[2].encode('utf-16-le')
data = bytearray(open(image, 'rb').read())
u16 = lambda at: struct.unpack_from('<H', data, at)[0]
u32 = lambda at: struct.unpack_from('<I', data, at)[0]
at = -1
while True:
    # the file's own record: the FILE record holding the name and a $DATA attribute
    at = data.index(name, at + 1)
    record = at - at % 1024
    if data[record:record + 4] != b'FILE':
        continue
    attribute = record + u16(record + 20)
    while u32(attribute) not in (0x80, 0xFFFFFFFF):
        attribute += u32(attribute + 4)
    if u32(attribute) == 0x80:
        break
run = attribute + u16(attribute + 32)
offset_size = data[run] >> 4
assert data[run] & 0x0F == 2 and data[run + 1] >= 0x80 and data[run + 2] == 0
data[run] = offset_size << 4 | 1
data[run + 2:run + 2 + offset_size] = data[run + 3:run + 3 + offset_size]
data[run + 2 + offset_size] = 0
open(image, 'wb').write(data)
