/* Stands in for MuseAPI.dll, the Muse audio library: only the sample converters that
   Welsaro.Components.WaveData calls. 8-bit data is unsigned (128 is silence), 16- and 24-bit
   data is signed little-endian, and 32-bit samples use the full int range (a 16-bit sample
   shifted left by 16). */
#include <stdint.h>

void Convert8To16(const uint8_t *src, int16_t *dst, int samples)
{
    for (int i = 0; i < samples; i++)
        dst[i] = (int16_t)((src[i] - 128) * 256);
}

void Convert24To16(const uint8_t *src, int16_t *dst, int samples)
{
    for (int i = 0; i < samples; i++)
        dst[i] = (int16_t)(src[3 * i + 1] | src[3 * i + 2] << 8);
}

void Convert8To32(const uint8_t *src, int32_t *dst, int samples)
{
    for (int i = 0; i < samples; i++)
        dst[i] = (src[i] - 128) * 16777216;
}

void Convert16To32(const uint8_t *src, int32_t *dst, int samples)
{
    for (int i = 0; i < samples; i++)
        dst[i] = (int16_t)(src[2 * i] | src[2 * i + 1] << 8) * 65536;
}

void Convert24To32(const uint8_t *src, int32_t *dst, int samples)
{
    for (int i = 0; i < samples; i++)
        dst[i] = (int32_t)((uint32_t)src[3 * i] << 8 | (uint32_t)src[3 * i + 1] << 16 | (uint32_t)src[3 * i + 2] << 24);
}

void Convert32To24(const int32_t *src, uint8_t *dst, int size)
{
    for (int i = 0; i < size; i++)
    {
        uint32_t u = (uint32_t)src[i];
        dst[3 * i] = (uint8_t)(u >> 8);
        dst[3 * i + 1] = (uint8_t)(u >> 16);
        dst[3 * i + 2] = (uint8_t)(u >> 24);
    }
}
