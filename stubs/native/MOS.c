/* Stands in for MOS.dll, the ITU-T P.862 (PESQ) engine that 017 (Analyzer.AnalyzeFile) and 021
 * (P862Analyzer.AnalyzeFile) call as cdecl Analyze(reference, degraded, 25 floats by reference).
 * Not PESQ: it reads the two WAV files (PCM 16-bit or IEEE float 32-bit, first channel, same rate)
 * and fills each output plainly from them: DC, RMS, active speech and pause levels in dB of full
 * scale over 10 ms frames (a frame is active within 25 dB of the loudest one), speech activity as
 * the ratio of active frames, the delay of the degraded file in seconds (both callers compare it
 * with thresholds in seconds) from a 1 ms envelope cross-correlation refined on the samples, and
 * the scores from the correlation r of the aligned signals: raw PESQ -0.5 + 5 r^2, mapped as
 * P.862.1 (Model 0, narrowband) or P.862.2 (Model 3, wideband). Model and SampleRate are inputs.
 * File names may be Windows paths (backslashes), as the callers build them; they are opened with
 * forward slashes. A file that can't be read leaves every output as it was. */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FLOOR_DB (-100.0)

typedef struct {
    float *x;
    long n;
    int rate;
    double dc, rms, asl, noise, activity;
} Signal;

static unsigned long le(const unsigned char *p, int bytes)
{
    unsigned long v = 0;
    while (bytes-- > 0) {
        v = (v << 8) | p[bytes];
    }
    return v;
}

static int read_wav(const char *path, Signal *s)
{
    unsigned char head[12], chunk[8], fmt[16];
    int format = 0, channels = 0, bits = 0, ok = 0;
    char *name = path != NULL ? strdup(path) : NULL;
    FILE *f = NULL;

    if (name != NULL) {
        char *c;
        for (c = name; *c != '\0'; c++) {
            if (*c == '\\') {
                *c = '/';
            }
        }
        f = fopen(name, "rb");
        free(name);
    }
    if (f == NULL) {
        return 0;
    }
    if (fread(head, 1, 12, f) == 12 && !memcmp(head, "RIFF", 4) && !memcmp(head + 8, "WAVE", 4)) {
        while (!ok && fread(chunk, 1, 8, f) == 8) {
            unsigned long size = le(chunk + 4, 4);
            if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, f) == 16) {
                format = (int)le(fmt, 2);
                channels = (int)le(fmt + 2, 2);
                s->rate = (int)le(fmt + 4, 4);
                bits = (int)le(fmt + 14, 2);
                fseek(f, (long)(size - 16 + (size & 1)), SEEK_CUR);
            } else if (!memcmp(chunk, "data", 4) && channels > 0
                       && ((format == 1 && bits == 16) || (format == 3 && bits == 32))) {
                long width = bits / 8 * channels, i;
                unsigned char *raw = malloc(size + 1);
                s->n = (long)(fread(raw, 1, size, f) / width);
                s->x = malloc(sizeof(float) * (s->n + 1));
                for (i = 0; i < s->n; i++) {
                    if (format == 1) {
                        s->x[i] = (short)le(raw + i * width, 2) / 32768.0f;
                    } else {
                        memcpy(&s->x[i], raw + i * width, sizeof(float));
                    }
                }
                free(raw);
                ok = 1;
            } else {
                fseek(f, (long)(size + (size & 1)), SEEK_CUR);
            }
        }
    }
    fclose(f);
    return ok;
}

static double db(double energy)
{
    return energy > 0 ? 10.0 * log10(energy) : FLOOR_DB;
}

static void measure(Signal *s)
{
    long frame = s->rate / 100, frames = s->n / frame, i, k, active = 0;
    double sum = 0, energy = 0, peak = 0, on = 0, off = 0, *e = calloc(frames + 1, sizeof(double));

    for (i = 0; i < s->n; i++) {
        sum += s->x[i];
        energy += (double)s->x[i] * s->x[i];
    }
    for (k = 0; k < frames; k++) {
        for (i = k * frame; i < (k + 1) * frame; i++) {
            e[k] += (double)s->x[i] * s->x[i] / frame;
        }
        if (e[k] > peak) {
            peak = e[k];
        }
    }
    for (k = 0; k < frames; k++) {
        if (peak > 0 && e[k] > peak * pow(10.0, -2.5)) {
            on += e[k];
            active++;
        } else {
            off += e[k];
        }
    }
    s->dc = s->n > 0 ? sum / s->n : 0;
    s->rms = db(s->n > 0 ? energy / s->n : 0);
    s->asl = db(active > 0 ? on / active : 0);
    s->noise = db(frames > active ? off / (frames - active) : 0);
    s->activity = frames > 0 ? (double)active / frames : 0;
    free(e);
}

/* Normalised correlation of ref[i] with deg[i + lag] over their overlap. */
static double correlate(const float *ref, long nref, const float *deg, long ndeg, long lag)
{
    long i = lag < 0 ? -lag : 0;
    double rd = 0, rr = 0, dd = 0;
    for (; i < nref && i + lag < ndeg; i++) {
        rd += (double)ref[i] * deg[i + lag];
        rr += (double)ref[i] * ref[i];
        dd += (double)deg[i + lag] * deg[i + lag];
    }
    return rr > 0 && dd > 0 ? rd / sqrt(rr * dd) : 0;
}

/* Delay in samples: best lag of the 1 ms energy envelopes (up to 2 s either way), then the best
 * sample lag within one block of it; *r gets the correlation there. */
static long find_delay(const Signal *ref, const Signal *deg, double *r)
{
    long block = ref->rate / 1000 > 0 ? ref->rate / 1000 : 1;
    long nr = ref->n / block, nd = deg->n / block, i, lag, best = 0, max;
    float *er = calloc(nr + 1, sizeof(float)), *ed = calloc(nd + 1, sizeof(float));
    double top = -2, c;

    for (i = 0; i < nr * block; i++) {
        er[i / block] += ref->x[i] * ref->x[i];
    }
    for (i = 0; i < nd * block; i++) {
        ed[i / block] += deg->x[i] * deg->x[i];
    }
    max = (nr < nd ? nr : nd) / 2;
    if (max > 2000) {
        max = 2000;
    }
    for (lag = -max; lag <= max; lag++) {
        c = correlate(er, nr, ed, nd, lag);
        if (c > top) {
            top = c;
            best = lag;
        }
    }
    top = -2;
    max = best * block;
    for (lag = max - block; lag <= max + block; lag++) {
        c = correlate(ref->x, ref->n, deg->x, deg->n, lag);
        if (c > top) {
            top = c;
            best = lag;
        }
    }
    *r = top;
    free(er);
    free(ed);
    return best;
}

/* R of the E-model (G.107) that gives this MOS, found by bisection. */
static double r_from_mos(double mos)
{
    double lo = 0, hi = 100, mid = 50;
    int i;
    for (i = 0; i < 40; i++) {
        mid = (lo + hi) / 2;
        if (1 + 0.035 * mid + 7e-6 * mid * (mid - 60) * (100 - mid) < mos) {
            lo = mid;
        } else {
            hi = mid;
        }
    }
    return mid;
}

void Analyze(const char *refName, const char *degName, float *PESQ, float *PESQ_LQ, float *PESQ_Ie,
    float *RefSpeechActivity, float *DegSpeechActivity, float *Model, float *SampleRate,
    float *SymDisturbance, float *AsymDisturbance, float *MappedScore,
    float *RefDC, float *RefASL, float *RefNoiseLevel, float *RefRMS,
    float *DegDC, float *DegASL, float *DegNoiseLevel, float *DegRMS,
    float *InsertionGain, float *NoiseGain, float *MeanDelay, float *MinDelay, float *MaxDelay,
    float *StdDevDelay, float *PESQ_P862_X)
{
    Signal ref = { 0 }, deg = { 0 };
    double r, raw, lq, ie, delay;

    if (read_wav(refName, &ref) && read_wav(degName, &deg) && ref.rate == deg.rate && ref.rate >= 1000) {
        measure(&ref);
        measure(&deg);
        delay = (double)find_delay(&ref, &deg, &r) / ref.rate;
        raw = -0.5 + 5.0 * (r > 0 ? r * r : 0);
        lq = 0.999 + 4.0 / (1.0 + exp(-1.4945 * raw + 4.6607));
        *PESQ = (float)raw;
        *PESQ_LQ = (float)lq;
        ie = 93.2 - r_from_mos(lq);
        *PESQ_Ie = (float)(ie > 0 ? ie : 0);
        *MappedScore = (float)(*Model >= 3 ? 0.999 + 4.0 / (1.0 + exp(-1.3669 * raw + 3.8224)) : lq);
        *PESQ_P862_X = *MappedScore;
        *SymDisturbance = (float)(1 - r * r);
        *AsymDisturbance = (float)(1 - fabs(r));
        *RefSpeechActivity = (float)ref.activity;
        *DegSpeechActivity = (float)deg.activity;
        *RefDC = (float)ref.dc;
        *RefASL = (float)ref.asl;
        *RefNoiseLevel = (float)ref.noise;
        *RefRMS = (float)ref.rms;
        *DegDC = (float)deg.dc;
        *DegASL = (float)deg.asl;
        *DegNoiseLevel = (float)deg.noise;
        *DegRMS = (float)deg.rms;
        *InsertionGain = (float)(deg.asl - ref.asl);
        *NoiseGain = (float)(deg.noise - ref.noise);
        *MeanDelay = *MinDelay = *MaxDelay = (float)delay;
        *StdDevDelay = 0;
    }
    (void)SampleRate;
    free(ref.x);
    free(deg.x);
}
