/* Stands in for dmuHelper.dll, the Muse delay measurement library that 024's MuseDelayAPI P/Invokes
   (the legacy delay task). It behaves as a Muse box on the device paths MuseDeviceEnum's stand-in
   lists: MuseOpen takes such a path, MuseLoadFirmware needs a readable firmware file,
   MuseInitializeMeasurement needs the firmware loaded. MuseMeasureDelay plays the chirp
   (Chirp.int16 in the working directory, 16-bit samples at 8 kHz) on the source channel through the
   simulated path under test (MUSE_STANDIN_PATH_DELAY_MS, default 150 ms) into the destination
   channel, once per requested measurement with the requested spacing between them, and finds each
   delay (in ms) by cross-correlation, no earlier than the minimum delay; progress and cancel work
   from other threads while it runs. Statuses are 024's DelayMeasurementStatus. Only the functions
   the task calls are here (not the LED, MDM, chirp duration and from-file entries). */
#define _GNU_SOURCE
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MAX_DEV 25
#define MAX_CH 4
#define MAX_MEASUREMENTS 256

/* 024's DelayMeasurementStatus */
enum { ST_INCOMPLETE = 0, ST_SUCCESS = 1, ST_LOW_SIGNAL = 2, ST_IO_ERROR = 5, ST_SYS_ERROR = 6,
       ST_FILE_NOT_FOUND = 7, ST_FILE_READ_ERROR = 8, ST_CANCELED = 9 };

/* MuseDelayAPI.DelayMeasurement */
typedef struct { double noiseFloorDb; double signalDb; double *delays; int measurementCount; int status; } DelayMeasurement;

typedef struct {
    char path[256]; int open, firmware, initialized;
    int input_level[MAX_CH], output_level[MAX_CH];
    double window_threshold;
    volatile int progress, cancel;
    double delays[MAX_MEASUREMENTS]; int count; double noise_db, signal_db; int status;
} Muse;

/* Devices live in fixed slots, so a handle stays valid for a measurement still running after close. */
static Muse muses[MAX_DEV];

static void u16_to_utf8(const uint16_t *s, char *out, int size)
{
    int n = 0;
    for (; s && s[n] && n < size - 1; n++) out[n] = s[n] == '\\' ? '/' : (char)s[n];
    out[n] = 0;
}

void *MuseOpen(const uint16_t *devPath, int deviceType)
{
    char path[256]; int n = 0;
    for (; devPath && devPath[n] && n < 255; n++) path[n] = (char)devPath[n];
    path[n] = 0;
    if (deviceType < 1 || deviceType > 6 || strncmp(path, "\\\\?\\muse#", 9) != 0) return NULL;
    for (int i = 0; i < MAX_DEV; i++)
        if (!muses[i].open) {
            memset(&muses[i], 0, sizeof muses[i]);
            snprintf(muses[i].path, sizeof muses[i].path, "%s", path);
            muses[i].open = 1;
            muses[i].window_threshold = 0.01;
            return &muses[i];
        }
    return NULL;
}

void MuseClose(void *muse)
{
    Muse *m = muse;
    if (m) { m->cancel = 1; m->open = 0; }
}

int8_t MuseLoadFirmware(void *muse, const uint16_t *firmwareFile)
{
    Muse *m = muse;
    char path[512]; u16_to_utf8(firmwareFile, path, sizeof path);
    FILE *f = m && m->open ? fopen(path, "rb") : NULL;
    if (!f) return 0;
    int size = fgetc(f) != EOF;
    fclose(f);
    m->firmware = size;
    return (int8_t)size;
}

static int8_t set_level(int *levels, int channel, uint8_t level)
{
    /* 0.25 dB attenuation steps, 0 to 72 */
    if (channel < 0 || channel >= MAX_CH || level > 72) return 0;
    levels[channel] = level;
    return 1;
}

int8_t MuseSetInputLevel(void *muse, int channel, uint8_t level)
{
    Muse *m = muse;
    return m && m->open ? set_level(m->input_level, channel, level) : 0;
}

int8_t MuseSetOutputLevel(void *muse, int channel, uint8_t level)
{
    Muse *m = muse;
    return m && m->open ? set_level(m->output_level, channel, level) : 0;
}

int8_t MuseInitializeMeasurement(void *muse)
{
    Muse *m = muse;
    if (!m || !m->open || !m->firmware) return 0;
    m->initialized = 1;
    m->status = ST_INCOMPLETE;
    return 1;
}

double MuseGetWindowThreshold(void *muse) { Muse *m = muse; return m ? m->window_threshold : 0; }
void MuseSetWindowThreshold(void *muse, double value) { Muse *m = muse; if (m) m->window_threshold = value; }
int MuseGetMeasurementProgress(void *muse) { Muse *m = muse; return m ? m->progress : 0; }
void MuseCancelMeasurement(void *muse) { Muse *m = muse; if (m) m->cancel = 1; }
void MuseClearMeasurementProgress(void *muse) { Muse *m = muse; if (m) m->progress = 0; }

/* One chirp through the path, attenuated by the source's output and the destination's input level;
   the delay is the best correlation lag at or after minDelay. */
static int measure(Muse *m, const int16_t *chirp, int n, int src, int dst, int minDelay, unsigned seed, double *delayMs)
{
    const char *env = getenv("MUSE_STANDIN_PATH_DELAY_MS");
    int lag = (env ? atoi(env) : 150) * 8, total = lag + n + 800;
    double gain = 0.5 * pow(10, -(m->output_level[src] + m->input_level[dst]) * 0.25 / 20);
    double *rx = calloc(total, sizeof(double)), noise = 0, sig = 0;
    for (int i = 0; i < total; i++) {
        seed = seed * 1103515245 + 12345;
        rx[i] = (((seed >> 16) & 0x7fff) / 32768.0 - 0.5) * 20.0;
        noise += rx[i] * rx[i];
    }
    for (int i = 0; i < n; i++) { rx[lag + i] += chirp[i] * gain; sig += chirp[i] * gain * chirp[i] * gain; }
    int best = -1; double best_v = 0;
    for (int k = minDelay * 8; k + n <= total; k++) {
        double acc = 0;
        for (int i = 0; i < n; i++) acc += rx[k + i] * chirp[i];
        if (acc > best_v) { best_v = acc; best = k; }
    }
    free(rx);
    m->noise_db = 10 * log10(noise / total / (32768.0 * 32768.0) + 1e-12);
    m->signal_db = 10 * log10(sig / n / (32768.0 * 32768.0) + 1e-12);
    if (best < 0) return ST_LOW_SIGNAL;
    *delayMs = best / 8.0;
    return ST_SUCCESS;
}

void MuseMeasureDelay(void *muse, int srcChan, int dstChan, int measurementCount, int spacing, double threshold,
                      int method, int minDelay)
{
    Muse *m = muse;
    if (!m) return;
    m->cancel = 0;
    m->progress = 0;
    m->count = 0;
    if (!m->open) { m->status = ST_IO_ERROR; return; }
    if (!m->initialized || srcChan < 0 || srcChan >= MAX_CH || dstChan < 0 || dstChan >= MAX_CH
        || measurementCount < 1 || measurementCount > MAX_MEASUREMENTS) { m->status = ST_SYS_ERROR; return; }
    FILE *f = fopen("Chirp.int16", "rb");
    if (!f) { m->status = ST_FILE_NOT_FOUND; return; }
    int16_t chirp[8000];
    int n = (int)fread(chirp, 2, 8000, f);
    fclose(f);
    if (n < 16) { m->status = ST_FILE_READ_ERROR; return; }
    int status = ST_SUCCESS;
    for (int i = 0; i < measurementCount && status == ST_SUCCESS; i++) {
        if (i > 0)
            for (int waited = 0; waited < spacing && !m->cancel; waited += 10) usleep(10000);
        if (m->cancel) { status = ST_CANCELED; break; }
        status = measure(m, chirp, n, srcChan, dstChan, minDelay, 12345u + i, &m->delays[i]);
        if (status == ST_SUCCESS) m->count = i + 1;
        m->progress = (i + 1) * 100 / measurementCount;
    }
    m->status = status;
}

void MuseGetMeasurementResult(void *muse, DelayMeasurement *result)
{
    Muse *m = muse;
    if (!m) return;
    for (int i = 0; i < result->measurementCount && i < m->count; i++) result->delays[i] = m->delays[i];
    result->noiseFloorDb = m->noise_db;
    result->signalDb = m->signal_db;
    result->status = m->status;
}
