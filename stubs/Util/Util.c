/*
 * Stand-in for Util.dll, the native full-screen capture that GalvaTor's screenshot window calls
 * (it can't be had here, and there is no screen to capture): CaptureFullScreenBmp writes a blank
 * (white) 24-bit BMP of the asked width and height to the asked path and returns true, so the
 * screenshot window goes on with it.
 */
#include <stdio.h>
#include <stdlib.h>

static void put16(unsigned char *p, unsigned v) { p[0] = v; p[1] = v >> 8; }
static void put32(unsigned char *p, unsigned v) { put16(p, v); put16(p + 2, v >> 16); }

/* The path comes as UTF-16 (LPWStr); fopen takes it as UTF-8. */
static char *to_utf8(const unsigned short *s)
{
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *o = out;
    for (size_t i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return out;
}

int CaptureFullScreenBmp(const unsigned short *fullPath, int x, int y, int width, int height)
{
    unsigned stride = (width * 3 + 3) & ~3u, size = stride * height;
    unsigned char header[54] = { 'B', 'M' };
    put32(header + 2, 54 + size);
    put32(header + 10, 54);
    put32(header + 14, 40);
    put32(header + 18, width);
    put32(header + 22, height);
    put16(header + 26, 1);
    put16(header + 28, 24);
    put32(header + 34, size);

    char *path = to_utf8(fullPath);
    FILE *file = fopen(path, "wb");
    free(path);
    if (!file) return 0;
    unsigned char *row = malloc(stride);
    for (unsigned i = 0; i < stride; i++) row[i] = 0xFF;
    fwrite(header, 1, sizeof header, file);
    for (int r = 0; r < height; r++) fwrite(row, 1, stride, file);
    free(row);
    fclose(file);
    return 1;
}
