/* Stands in for NomadNativeAPI.dll, the driver library of the Nomad boxes (Hydra, Kraken and the
   LandLine/KrakenTI box) that Miroria.Components.Hardware's NomadDevice P/Invokes. It behaves as boxes
   with channels would:
   - EnumerateDevices lists the boxes named in NOMAD_STANDIN_DEVICES (comma separated Hydra, Kraken,
     LandLine; default "Hydra,LandLine"); Open/Initialize load the firmware and FPGA files named.
   - Each channel keeps its levels, LED colour, sample rate and Bluetooth address; it plays a preloaded
     PCM WAV file and records what comes back over the channel's far side (the played audio, looped back
     by the phone or line at the other end) into a 16-bit PCM WAV for the time it was recording.
   - Each channel's hands-free Bluetooth stack talks to one phone in range: opening raises the init
     event, discoverable+connectable mode lets the phone pair (pair result, link key, service level,
     indicators), it connects with the pair address, dials (the far end answers), answers, releases calls
     and reports RSSI, link quality, name, subscriber number and operator.
   - A LandLine channel goes off/on hook (line flags), takes DTMF digits while off hook, and rings when
     the far end calls: NomadStandInRingLine(channel) (a stand-in entry, the far end's call).
   - Delay measurement plays the chirp file through the simulated path (NOMAD_STANDIN_PATH_DELAY_MS,
     default 180 ms, plus 10 ms per channel between source and destination) and finds the delay by
     cross-correlation.
   Events are signalled on wait handles that Mono can wait on: AutoResetEvents made through Mono's
   embedding API (the library only runs inside Mono). Strings are UTF-16 (CharSet.Unicode). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MAX_BOXES 8
#define MAX_CH 6
#define QSIZE 64

/* Welsaro.Components.Messages.Enums.BluetoothEventTypes */
enum { EV_INIT = 0, EV_CLOSED = 1, EV_CONNECTED = 4, EV_DISCONNECTED = 6, EV_PAIRED = 10,
       EV_AUDIO_CONNECTED = 12, EV_AUDIO_DISCONNECTED = 13, EV_HFP_CONNECTED = 15, EV_INDICATORS = 17,
       EV_INCOMING_CALL = 19, EV_SUBSCRIBER = 22, EV_OPERATOR = 23, EV_RSSI = 25, EV_LINK_QUALITY = 26,
       EV_REMOTE_NAME = 27, EV_SCAN_MODE = 33, EV_LINK_KEY = 37, EV_CALL_INITIATED = 38 };
/* NomadDevice.BTCommandType */
enum { CMD_SCAN_MODE = 0x03, CMD_UNPAIR = 0x05, CMD_CONNECT_WITH_PAIR = 0x07, CMD_DISCONNECT = 0x09,
       CMD_RSSI = 0x0A, CMD_LINK_QUALITY = 0x0B, CMD_REMOTE_NAME = 0x0C, CMD_DISCONNECT_AUDIO = 0x0D,
       CMD_SUBSCRIBER = 0x1000, CMD_OPERATOR = 0x1001, CMD_ANSWER = 0x1002, CMD_HANGUP = 0x1003,
       CMD_DIAL = 0x1004, CMD_REDIAL = 0x1005, CMD_CONNECT_AUDIO = 0x1007 };
/* Miroria.Components.Shared.DeviceType */
enum { TYPE_HYDRA = 8, TYPE_KRAKEN = 9, TYPE_LANDLINE = 10 };

typedef struct { int type; int size; uint8_t data[256]; } BtEvent;

typedef struct {
    /* audio */
    int input_level, output_level, led, sample_rate, wideband, bt_stream, mdm, power;
    int16_t *source; int source_len, source_rate; struct timespec output_start; int playing;
    FILE *rec; int rec_rate; struct timespec rec_start; int recording;
    void *output_event; int output_event_type;
    /* Bluetooth */
    uint8_t bt_addr[6]; int bt_open; int scan_mode; int paired, connected, call, callsetup, audio;
    uint8_t pair_addr[6], link_key[16]; int pair_set;
    char last_number[64];
    BtEvent queue[QSIZE]; int q_head, q_count; void *bt_event;
    /* landline */
    int off_hook; char dialed[64];
} Channel;

typedef struct {
    int type, open, initialized;
    uint32_t serial, date;
    Channel ch[MAX_CH];
    uint16_t line_flags; void *line_event;
} Box;

static Box boxes[MAX_BOXES];
static int box_count = -1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* the phone in range of every channel */
static const uint8_t phone_addr[6] = { 0x56, 0x34, 0x12, 0x5B, 0x02, 0x00 };
static const uint8_t phone_key[16] = { 0x3C, 0x91, 0x0E, 0x7A, 0x55, 0x21, 0xB4, 0x08,
                                       0xC6, 0x1F, 0x93, 0x4D, 0xE2, 0x70, 0x2A, 0x69 };

/* ---- wait handles through Mono's embedding API ---- */
static void *(*p_root_domain)(void);
static void *(*p_domain_get)(void);
static void *(*p_thread_attach)(void *);
static void (*p_thread_detach)(void *);
static void *(*p_corlib)(void);
static void *(*p_class_from_name)(void *, const char *, const char *);
static void *(*p_method_from_name)(void *, const char *, int);
static void *(*p_object_new)(void *, void *);
static void *(*p_invoke)(void *, void *, void **, void **);
static uint32_t (*p_gchandle_new)(void *, int);
static void *(*p_gchandle_get_target)(uint32_t);
static void *(*p_unbox)(void *);
static void *m_ctor, *m_get_handle, *m_set, *c_event;

#define MAX_EVENTS 256
static struct { void *handle; uint32_t gc; void *domain; } events[MAX_EVENTS];
static int event_count;

static int mono_ready(void)
{
    if (m_set) return 1;
    p_root_domain = dlsym(RTLD_DEFAULT, "mono_get_root_domain");
    p_domain_get = dlsym(RTLD_DEFAULT, "mono_domain_get");
    p_thread_attach = dlsym(RTLD_DEFAULT, "mono_thread_attach");
    p_thread_detach = dlsym(RTLD_DEFAULT, "mono_thread_detach");
    p_corlib = dlsym(RTLD_DEFAULT, "mono_get_corlib");
    p_class_from_name = dlsym(RTLD_DEFAULT, "mono_class_from_name");
    p_method_from_name = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    p_object_new = dlsym(RTLD_DEFAULT, "mono_object_new");
    p_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    p_gchandle_new = dlsym(RTLD_DEFAULT, "mono_gchandle_new");
    p_gchandle_get_target = dlsym(RTLD_DEFAULT, "mono_gchandle_get_target");
    p_unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
    if (!p_root_domain || !p_corlib || !p_class_from_name || !p_method_from_name || !p_object_new
        || !p_invoke || !p_gchandle_new || !p_gchandle_get_target || !p_unbox || !p_thread_attach || !p_domain_get)
        return 0;
    void *corlib = p_corlib();
    c_event = p_class_from_name(corlib, "System.Threading", "AutoResetEvent");
    void *c_wait = p_class_from_name(corlib, "System.Threading", "WaitHandle");
    void *c_ewh = p_class_from_name(corlib, "System.Threading", "EventWaitHandle");
    m_ctor = p_method_from_name(c_event, ".ctor", 1);
    m_get_handle = p_method_from_name(c_wait, "get_Handle", 0);
    m_set = p_method_from_name(c_ewh, "Set", 0);
    return m_set != NULL;
}

/* An AutoResetEvent kept alive by a GC handle; its OS handle is what the caller waits on. */
static void *new_event(void)
{
    if (!mono_ready() || event_count >= MAX_EVENTS) return NULL;
    /* made in the caller's application domain (the program's, or a test runner's) */
    void *domain = p_domain_get();
    void *obj = p_object_new(domain, c_event);
    int initial = 0; void *args[1] = { &initial }; void *exc = NULL;
    p_invoke(m_ctor, obj, args, &exc);
    void *boxed = p_invoke(m_get_handle, obj, NULL, &exc);
    void *handle = *(void **)p_unbox(boxed);
    events[event_count].handle = handle;
    events[event_count].gc = p_gchandle_new(obj, 0);
    events[event_count].domain = domain;
    event_count++;
    return handle;
}

static void signal_event(void *handle)
{
    for (int i = 0; i < event_count; i++)
        if (events[i].handle == handle) {
            void *exc = NULL;
            if (!p_domain_get()) p_thread_attach(events[i].domain);
            p_invoke(m_set, p_gchandle_get_target(events[i].gc), NULL, &exc);
            return;
        }
}

/* ---- boxes ---- */
static void enumerate(void)
{
    if (box_count >= 0) return;
    const char *spec = getenv("NOMAD_STANDIN_DEVICES");
    if (!spec) spec = "Hydra,LandLine";
    char buf[256]; strncpy(buf, spec, sizeof buf - 1); buf[sizeof buf - 1] = 0;
    box_count = 0;
    for (char *tok = strtok(buf, ", "); tok && box_count < MAX_BOXES; tok = strtok(NULL, ", ")) {
        int type = !strcasecmp(tok, "Kraken") ? TYPE_KRAKEN : !strcasecmp(tok, "LandLine") ? TYPE_LANDLINE
                 : !strcasecmp(tok, "Hydra") ? TYPE_HYDRA : -1;
        if (type < 0) continue;
        Box *b = &boxes[box_count];
        memset(b, 0, sizeof *b);
        b->type = type;
        b->serial = 0x4E4D0100 + box_count;
        b->date = 20240115;
        for (int c = 0; c < MAX_CH; c++) {
            uint8_t addr[6] = { (uint8_t)(0x10 + c), (uint8_t)box_count, 0x3A, 0x5B, 0x02, 0x00 };
            memcpy(b->ch[c].bt_addr, addr, 6);
            b->ch[c].sample_rate = 8000;
        }
        box_count++;
    }
}

static Box *box_of(void *handle)
{
    intptr_t i = (intptr_t)handle - 1;
    return (i >= 0 && i < box_count && boxes[i].open) ? &boxes[i] : NULL;
}

static Channel *chan(void *handle, int channel)
{
    Box *b = box_of(handle);
    int n = b && b->type == TYPE_KRAKEN ? 6 : 4;
    return b && channel >= 0 && channel < n ? &b->ch[channel] : NULL;
}

static void u16_to_utf8(const uint16_t *s, char *out, size_t n)
{
    size_t i = 0;
    for (; s && s[i] && i < n - 1; i++) out[i] = s[i] < 128 ? (char)s[i] : '?';
    out[i] = 0;
}

static double since(const struct timespec *t)
{
    struct timespec now; clock_gettime(CLOCK_MONOTONIC, &now);
    return (now.tv_sec - t->tv_sec) + (now.tv_nsec - t->tv_nsec) / 1e9;
}

static int file_usable(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    int ok = fgetc(f) != EOF;
    fclose(f);
    return ok;
}

int DllVersion(void) { return 304; }

int EnumerateDevices(uint16_t *devPath, int pathLength, int *devType, int maxDev)
{
    pthread_mutex_lock(&lock);
    enumerate();
    int n = box_count < maxDev ? box_count : maxDev;
    for (int i = 0; i < n; i++) {
        char path[128];
        snprintf(path, sizeof path, "\\\\?\\usb#vid_2b5c&pid_%04x#nomad%d#{a5dcbf10-6530-11d2-901f-00c04fb951ed}",
                 0x1000 + boxes[i].type, i);
        size_t j = 0;
        for (; path[j] && (int)j < pathLength - 1; j++) devPath[i * pathLength + j] = (uint16_t)path[j];
        devPath[i * pathLength + j] = 0;
        devType[i] = boxes[i].type;
    }
    pthread_mutex_unlock(&lock);
    return n;
}

void *Open(const uint16_t *devPath, int devType)
{
    char path[256]; u16_to_utf8(devPath, path, sizeof path);
    pthread_mutex_lock(&lock);
    enumerate();
    void *result = NULL;
    for (int i = 0; i < box_count; i++) {
        char p[128];
        snprintf(p, sizeof p, "nomad%d#", i);
        if (strstr(path, p) && boxes[i].type == devType) {
            /* each opening gets its own event handles: an earlier opener's waits see none of this one's */
            boxes[i].open = 1;
            boxes[i].line_event = NULL;
            for (int c = 0; c < MAX_CH; c++) {
                boxes[i].ch[c].bt_event = boxes[i].ch[c].output_event = NULL;
                boxes[i].ch[c].playing = boxes[i].ch[c].off_hook = boxes[i].ch[c].q_count = 0;
            }
            result = (void *)(intptr_t)(i + 1);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

void Close(void *handle)
{
    Box *b = box_of(handle);
    if (!b) return;
    for (int c = 0; c < MAX_CH; c++) {
        if (b->ch[c].rec) fclose(b->ch[c].rec);
        free(b->ch[c].source);
        b->ch[c].rec = NULL; b->ch[c].source = NULL;
        b->ch[c].bt_open = b->ch[c].connected = b->ch[c].playing = 0;
    }
    b->open = b->initialized = 0;
}

/* InitializationStatus: Success 0, FirmwareFileNotFound 4, FpgaFileNotFound 7 */
int Initialize(void *handle, const uint16_t *firmwareFile, const uint16_t *fpgaFile)
{
    Box *b = box_of(handle);
    if (!b) return 3;
    char fw[512], fpga[512];
    u16_to_utf8(firmwareFile, fw, sizeof fw);
    u16_to_utf8(fpgaFile, fpga, sizeof fpga);
    if (!file_usable(fw)) return 4;
    if (!file_usable(fpga)) return 7;
    b->initialized = 1;
    return 0;
}

int LoadFirmware(void *handle, const uint16_t *firmwareFile)
{
    char fw[512]; u16_to_utf8(firmwareFile, fw, sizeof fw);
    return !box_of(handle) ? 3 : file_usable(fw) ? 0 : 4;
}

int ProgramDeviceIdentity(void *handle, uint32_t serial, uint32_t date)
{
    Box *b = box_of(handle);
    if (!b) return 0;
    b->serial = serial; b->date = date;
    return 1;
}

int ReadDeviceIdentity(void *handle, uint32_t *serial, uint32_t *date)
{
    Box *b = box_of(handle);
    if (!b) return 0;
    *serial = b->serial; *date = b->date;
    return 1;
}

int ProgramUsbVidAndPid(void *handle) { return box_of(handle) != NULL; }
int ClearUsbVidAndPid(void *handle) { return box_of(handle) != NULL; }

/* StatusFlags: HighSpeedUsb, no channel over range */
int GetStatus(void *handle, uint16_t *status)
{
    Box *b = box_of(handle);
    if (!b || !b->initialized) return 0;
    *status = 0x8000;
    return 1;
}

#define SETTER(name, field) \
    int name(void *handle, int channel, int value) \
    { Channel *c = chan(handle, channel); if (!c) return 0; c->field = value; return 1; }
SETTER(SetLedColorValue, led)
int SetLedColor(void *handle, int channel, int color) { return color >= 0 && color <= 7 && SetLedColorValue(handle, channel, color); }
int SetInputLevel(void *handle, int channel, uint8_t level) { Channel *c = chan(handle, channel); if (!c) return 0; c->input_level = level; return 1; }
int SetOutputLevel(void *handle, int channel, uint8_t level) { Channel *c = chan(handle, channel); if (!c) return 0; c->output_level = level; return 1; }
SETTER(EnableMicrophoneDetectMode, mdm)
SETTER(SelectAnalogInterface, wideband)
SETTER(SelectAudioStream, bt_stream)
SETTER(SetPortPower, power)
SETTER(SetLed24BitColor, led)
int SetTempoChannel(void *handle, int channel) { return chan(handle, channel) != NULL; }
int SetPowerIndicatorColor(void *handle, int color) { return box_of(handle) != NULL; }
int SetPowerIndicator24BitColor(void *handle, uint32_t color) { return box_of(handle) != NULL; }

/* SampleRate index: 8, 16, 32, 48 kHz */
int SetSampleRate(void *handle, int channel, int sampleRate)
{
    static const int rates[] = { 8000, 16000, 32000, 48000 };
    Channel *c = chan(handle, channel);
    if (!c || sampleRate < 0 || sampleRate > 3) return 0;
    c->sample_rate = rates[sampleRate];
    return 1;
}

double GetWideBandRatio(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    return c && c->wideband ? 1.0 : 0.0;
}

int GetTempoTime(void *handle) { return 0; }
uint8_t GetTempoStatus(void *handle, uint8_t *satCount) { *satCount = 0; return 0; }
int GetTempoTimeOfDay(void *handle, int *t) { return 0; }
int GetTempoPosition(void *handle, double *lat, double *lon) { return 0; }

/* ---- audio ---- */
static int16_t *read_wav(const char *path, int *len, int *rate)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    uint8_t h[12];
    int16_t *samples = NULL;
    if (fread(h, 1, 12, f) == 12 && !memcmp(h, "RIFF", 4) && !memcmp(h + 8, "WAVE", 4)) {
        int channels = 1, bits = 16;
        uint8_t ck[8];
        while (fread(ck, 1, 8, f) == 8) {
            uint32_t size = ck[4] | ck[5] << 8 | ck[6] << 16 | (uint32_t)ck[7] << 24;
            if (!memcmp(ck, "fmt ", 4)) {
                uint8_t fmt[16];
                if (size < 16 || fread(fmt, 1, 16, f) != 16) break;
                channels = fmt[2] | fmt[3] << 8;
                *rate = fmt[4] | fmt[5] << 8 | fmt[6] << 16 | fmt[7] << 24;
                bits = fmt[14] | fmt[15] << 8;
                fseek(f, size - 16 + (size & 1), SEEK_CUR);
            } else if (!memcmp(ck, "data", 4)) {
                if (bits != 16 || channels < 1) break;
                *len = size / (2 * channels);
                samples = malloc(sizeof(int16_t) * (*len + 1));
                for (int i = 0; i < *len; i++) {
                    int16_t frame[8] = { 0 };
                    if (fread(frame, 2, channels > 8 ? 8 : channels, f) == 0) { *len = i; break; }
                    samples[i] = frame[0];
                }
                break;
            } else fseek(f, size + (size & 1), SEEK_CUR);
        }
    }
    fclose(f);
    return samples;
}

int PreLoadSourceFile(void *handle, int channel, const uint16_t *filePath, int blockCount)
{
    Channel *c = chan(handle, channel);
    if (!c) return 0;
    char path[512]; u16_to_utf8(filePath, path, sizeof path);
    int len = 0, rate = 8000;
    int16_t *s = read_wav(path, &len, &rate);
    if (!s) return 0;
    free(c->source);
    c->source = s; c->source_len = len; c->source_rate = rate; c->playing = 0;
    c->output_event_type = 1; /* PreloadDone */
    if (c->output_event) signal_event(c->output_event);
    return 1;
}

void PreLoadSourceSamples(void *handle, int channel, const void *buffer, int size, int is16Bit, int blockCount)
{
    Channel *c = chan(handle, channel);
    if (!c) return;
    free(c->source);
    c->source = malloc(sizeof(int16_t) * (size + 1));
    for (int i = 0; i < size; i++)
        c->source[i] = is16Bit ? ((const int16_t *)buffer)[i] : (int16_t)(((const int32_t *)buffer)[i] >> 16);
    c->source_len = size; c->source_rate = c->sample_rate; c->playing = 0;
}

typedef struct { Channel *c; double seconds; } DoneArgs;

static void *output_done(void *p)
{
    DoneArgs *a = p;
    usleep((useconds_t)(a->seconds * 1e6));
    if (a->c->playing) {
        a->c->output_event_type = 2; /* OutputDone */
        if (a->c->output_event) signal_event(a->c->output_event);
        if (p_thread_detach && p_domain_get()) p_thread_detach(p_thread_attach(p_domain_get()));
    }
    free(a);
    return NULL;
}

void StartOutput(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->source) return;
    clock_gettime(CLOCK_MONOTONIC, &c->output_start);
    c->playing = 1;
    DoneArgs *a = malloc(sizeof *a);
    a->c = c; a->seconds = (double)c->source_len / c->source_rate;
    pthread_t t;
    pthread_create(&t, NULL, output_done, a);
    pthread_detach(t);
}

void StopAndFlushOutput(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (c) c->playing = 0;
}

void *GetOutputWaitHandle(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c) return NULL;
    if (!c->output_event) c->output_event = new_event();
    return c->output_event;
}

int GetOutputEventType(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    return c ? c->output_event_type : 0;
}

static void put32(FILE *f, uint32_t v) { uint8_t b[4] = { v, v >> 8, v >> 16, v >> 24 }; fwrite(b, 1, 4, f); }
static void put16(FILE *f, uint16_t v) { uint8_t b[2] = { v, v >> 8 }; fwrite(b, 1, 2, f); }

static void wav_header(FILE *f, int rate, uint32_t samples)
{
    fwrite("RIFF", 1, 4, f); put32(f, 36 + samples * 2); fwrite("WAVEfmt ", 1, 8, f);
    put32(f, 16); put16(f, 1); put16(f, 1); put32(f, rate); put32(f, rate * 2); put16(f, 2); put16(f, 16);
    fwrite("data", 1, 4, f); put32(f, samples * 2);
}

int CreateRecordingFile(void *handle, int channel, const uint16_t *filePath, int sampleRate, int sampleBits16)
{
    Channel *c = chan(handle, channel);
    if (!c) return 0;
    char path[512]; u16_to_utf8(filePath, path, sizeof path);
    if (c->rec) fclose(c->rec);
    c->rec = fopen(path, "wb");
    if (!c->rec) return 0;
    c->rec_rate = sampleRate > 0 ? sampleRate : c->sample_rate;
    wav_header(c->rec, c->rec_rate, 0);
    return 1;
}

void StartRecording(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->rec) return;
    clock_gettime(CLOCK_MONOTONIC, &c->rec_start);
    c->recording = 1;
}

/* The far side loops the channel's output back: each recorded sample is the source sample played at
   that moment (resampled to the recording rate), silence when nothing plays. */
void StopRecording(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->rec || !c->recording) return;
    double seconds = since(&c->rec_start);
    uint32_t n = (uint32_t)(seconds * c->rec_rate);
    double offset = c->playing || c->source ? (c->rec_start.tv_sec - c->output_start.tv_sec)
                    + (c->rec_start.tv_nsec - c->output_start.tv_nsec) / 1e9 : -1e9;
    for (uint32_t i = 0; i < n; i++) {
        double t = offset + (double)i / c->rec_rate;
        long k = (long)floor(t * c->source_rate);
        int16_t s = c->source && c->output_start.tv_sec && k >= 0 && k < c->source_len ? c->source[k] : 0;
        put16(c->rec, (uint16_t)s);
    }
    fseek(c->rec, 0, SEEK_SET);
    wav_header(c->rec, c->rec_rate, n);
    fclose(c->rec);
    c->rec = NULL;
    c->recording = 0;
}

/* ---- Bluetooth ---- */
static void push(Channel *c, int type, const void *data, int size)
{
    pthread_mutex_lock(&lock);
    if (c->q_count < QSIZE) {
        BtEvent *e = &c->queue[(c->q_head + c->q_count) % QSIZE];
        e->type = type; e->size = size;
        memset(e->data, 0, sizeof e->data);
        if (data && size) memcpy(e->data, data, size);
        c->q_count++;
    }
    pthread_mutex_unlock(&lock);
    if (c->bt_event) signal_event(c->bt_event);
}

static void push_value(Channel *c, int type, int value) { uint8_t v = (uint8_t)value; push(c, type, &v, 1); }
static void push_text(Channel *c, int type, const char *text) { push(c, type, text, (int)strlen(text) + 1); }

/* +CIEV: service, call, callsetup, callheld, signal, roam, battchg */
static void push_indicators(Channel *c)
{
    uint8_t ind[7] = { 1, (uint8_t)c->call, (uint8_t)c->callsetup, 0, 4, 0, 5 };
    push(c, EV_INDICATORS, ind, 7);
}

static void service_level(Channel *c)
{
    c->connected = 1;
    c->call = c->callsetup = 0;
    push(c, EV_CONNECTED, NULL, 0);
    push(c, EV_HFP_CONNECTED, phone_addr, 6);
    push_indicators(c);
}

void *GetBluetoothWaitHandle(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c) return NULL;
    if (!c->bt_event) c->bt_event = new_event();
    /* events queued before the caller asked for the handle (the init event of BtOpen) are pending */
    if (c->q_count > 0) signal_event(c->bt_event);
    return c->bt_event;
}

int BTGetEvent(void *handle, int channel, int *eventType, uint8_t *buff, int size)
{
    Channel *c = chan(handle, channel);
    if (!c) return -1;
    pthread_mutex_lock(&lock);
    int result = -1;
    if (c->q_count > 0) {
        BtEvent *e = &c->queue[c->q_head];
        c->q_head = (c->q_head + 1) % QSIZE;
        c->q_count--;
        *eventType = e->type;
        result = e->size < size ? e->size : size;
        memcpy(buff, e->data, result);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int SetBluetoothAddress(void *handle, int channel, const uint8_t *addr)
{
    Channel *c = chan(handle, channel);
    if (!c || !addr) return 0;
    memcpy(c->bt_addr, addr, 6);
    return 1;
}

int ReadBluetoothAddress(void *handle, int channel, uint8_t *addr)
{
    Channel *c = chan(handle, channel);
    if (!c || !addr) return 0;
    memcpy(addr, c->bt_addr, 6);
    return 1;
}

/* Init payload: name length, name, 9 bytes (class of device, features), 16-bit stack version */
int BtOpen(void *handle, int channel, const uint8_t *addr, const uint16_t *name, const uint16_t *pin, int agMode, int ssp)
{
    Channel *c = chan(handle, channel);
    if (!c || !addr) return 0;
    char n[64]; u16_to_utf8(name, n, sizeof n);
    uint8_t init[80] = { 0 };
    int len = (int)strlen(n);
    init[0] = (uint8_t)len;
    memcpy(init + 1, n, len);
    memcpy(init + 1 + len, "\x04\x02\x40\xff\xfe\x8f\xfe\xdb\xff", 9);
    init[len + 10] = 0x41; init[len + 11] = 0x01;
    memcpy(c->bt_addr, addr, 6);
    c->bt_open = 1;
    push(c, EV_INIT, init, len + 12);
    return 1;
}

int BTOpenTesting(void *handle, int channel) { return chan(handle, channel) != NULL; }

int BTClose(void *handle, int channel)
{
    Channel *c = chan(handle, channel);
    if (!c) return 0;
    c->bt_open = c->connected = c->call = c->callsetup = c->audio = 0;
    c->scan_mode = 0;
    push(c, EV_CLOSED, NULL, 0);
    return 1;
}

void BTSetRxSampleBits(void *handle, int channel, uint8_t bits) {}
void BTSetTxSampleBits(void *handle, int channel, uint8_t bits) {}
void BTSetPlc(void *handle, int channel, int plc) {}

void BtSetScanMode(void *handle, int channel, int discoverable, int connectable)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->bt_open) return;
    c->scan_mode = (discoverable ? 1 : 0) | (connectable ? 2 : 0);
    push_value(c, EV_SCAN_MODE, c->scan_mode);
    /* the phone in range pairs as soon as the channel can be discovered and connected */
    if (c->scan_mode == 3 && !c->connected) {
        uint8_t key[22];
        memcpy(key, phone_addr, 6); memcpy(key + 6, phone_key, 16);
        c->paired = 1;
        memcpy(c->pair_addr, phone_addr, 6); memcpy(c->link_key, phone_key, 16); c->pair_set = 1;
        push(c, EV_PAIRED, phone_addr, 6);
        push(c, EV_LINK_KEY, key, 22);
        push(c, EV_HFP_CONNECTED, phone_addr, 6);
        c->connected = 1;
        push_indicators(c);
    }
}

void BtSetPairAddress(void *handle, int channel, const uint8_t *pairAddress, const uint8_t *linkKey)
{
    Channel *c = chan(handle, channel);
    if (!c || !pairAddress || !linkKey) return;
    memcpy(c->pair_addr, pairAddress, 6); memcpy(c->link_key, linkKey, 16);
    c->pair_set = 1;
}

void BtConnect(void *handle, int channel, const uint8_t *addr)
{
    Channel *c = chan(handle, channel);
    if (c && c->bt_open && addr && !memcmp(addr, phone_addr, 6) && c->paired) service_level(c);
}

static void place_call(Channel *c, const char *number)
{
    if (!c->connected || c->call) return;
    strncpy(c->last_number, number, sizeof c->last_number - 1);
    push(c, EV_CALL_INITIATED, NULL, 0);
    c->callsetup = 2; push_indicators(c);
    /* the far end answers */
    c->callsetup = 0; c->call = 1; push_indicators(c);
    c->audio = 1; push_text(c, EV_AUDIO_CONNECTED, "SCO");
}

void BtSendCommand(void *handle, int channel, int cmd)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->bt_open) return;
    switch (cmd) {
    case CMD_UNPAIR: c->paired = 0; c->pair_set = 0; break;
    case CMD_CONNECT_WITH_PAIR:
        if (c->pair_set && !memcmp(c->pair_addr, phone_addr, 6) && !memcmp(c->link_key, phone_key, 16)) {
            c->paired = 1;
            service_level(c);
        }
        break;
    case CMD_DISCONNECT:
        if (c->connected) {
            c->connected = c->call = c->callsetup = c->audio = 0;
            push(c, EV_DISCONNECTED, NULL, 0);
        }
        break;
    case CMD_RSSI: if (c->connected) push_value(c, EV_RSSI, 200); break;
    case CMD_LINK_QUALITY: if (c->connected) push_value(c, EV_LINK_QUALITY, 255); break;
    case CMD_REMOTE_NAME: if (c->connected) push_text(c, EV_REMOTE_NAME, "Stand-in Phone"); break;
    case CMD_SUBSCRIBER: if (c->connected) push_text(c, EV_SUBSCRIBER, "+15550100"); break;
    case CMD_OPERATOR: if (c->connected) push_text(c, EV_OPERATOR, "Stand-in Net"); break;
    case CMD_ANSWER:
        if (c->connected && c->callsetup == 1) {
            c->callsetup = 0; c->call = 1; push_indicators(c);
            c->audio = 1; push_text(c, EV_AUDIO_CONNECTED, "SCO");
        }
        break;
    case CMD_HANGUP:
        if (c->connected && (c->call || c->callsetup)) {
            c->call = c->callsetup = 0;
            if (c->audio) { c->audio = 0; push(c, EV_AUDIO_DISCONNECTED, NULL, 0); }
            push_indicators(c);
        }
        break;
    case CMD_REDIAL: if (c->last_number[0]) place_call(c, c->last_number); break;
    case CMD_CONNECT_AUDIO: if (c->connected && !c->audio) { c->audio = 1; push_text(c, EV_AUDIO_CONNECTED, "SCO"); } break;
    case CMD_DISCONNECT_AUDIO: if (c->audio) { c->audio = 0; push(c, EV_AUDIO_DISCONNECTED, NULL, 0); } break;
    }
}

void BtSendCommandWithValue(void *handle, int channel, int cmd, int value) {}
void BtSendCommandWithData(void *handle, int channel, int cmd, const uint8_t *data, int size) {}

void BtSendCommandWithString(void *handle, int channel, int cmd, const uint16_t *text)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->bt_open) return;
    char s[64]; u16_to_utf8(text, s, sizeof s);
    if (cmd == CMD_DIAL) place_call(c, s);
}

/* A call from the phone's network: the phone rings the channel (stand-in entry). */
int NomadStandInCallChannel(int box, int channel, const uint16_t *number)
{
    if (box < 0 || box >= box_count || channel < 0 || channel >= MAX_CH) return 0;
    Channel *c = &boxes[box].ch[channel];
    if (!c->connected || c->call) return 0;
    char s[64]; u16_to_utf8(number, s, sizeof s);
    c->callsetup = 1; push_indicators(c);
    push_text(c, EV_INCOMING_CALL, s);
    return 1;
}

/* ---- landline ---- */
static void line_flag(Box *b, int bit)
{
    pthread_mutex_lock(&lock);
    b->line_flags |= (uint16_t)(1 << bit);
    pthread_mutex_unlock(&lock);
    if (b->line_event) signal_event(b->line_event);
}

void *GetLineEventHandle(void *handle)
{
    Box *b = box_of(handle);
    if (!b) return NULL;
    if (!b->line_event) b->line_event = new_event();
    return b->line_event;
}

/* bits 11..8 ring, 7..4 off hook, 3..0 on hook, for channels 3..0 */
uint16_t GetLineFlags(void *handle)
{
    Box *b = box_of(handle);
    if (!b) return 0;
    pthread_mutex_lock(&lock);
    uint16_t f = b->line_flags;
    b->line_flags = 0;
    pthread_mutex_unlock(&lock);
    return f;
}

int SetOffHook(void *handle, int channel)
{
    Box *b = box_of(handle);
    Channel *c = chan(handle, channel);
    if (!c || b->type != TYPE_LANDLINE) return 0;
    if (!c->off_hook) { c->off_hook = 1; c->dialed[0] = 0; line_flag(b, 4 + channel); }
    return 1;
}

int SetOnHook(void *handle, int channel)
{
    Box *b = box_of(handle);
    Channel *c = chan(handle, channel);
    if (!c || b->type != TYPE_LANDLINE) return 0;
    if (c->off_hook) { c->off_hook = 0; line_flag(b, channel); }
    return 1;
}

int SendDtmf(void *handle, int channel, const uint16_t *dtmf)
{
    Channel *c = chan(handle, channel);
    if (!c || !c->off_hook) return 0;
    char d[64]; u16_to_utf8(dtmf, d, sizeof d);
    for (char *p = d; *p; p++)
        if (!strchr("0123456789*#ABCD", *p)) return 0;
    strncat(c->dialed, d, sizeof c->dialed - strlen(c->dialed) - 1);
    return 1;
}

/* The far end calls the line: rings channel of the first LandLine box (stand-in entry). */
int NomadStandInRingLine(int channel)
{
    for (int i = 0; i < box_count; i++)
        if (boxes[i].type == TYPE_LANDLINE && boxes[i].open && channel >= 0 && channel < 4) {
            if (boxes[i].ch[channel].off_hook) return 0;
            line_flag(&boxes[i], 8 + channel);
            return 1;
        }
    return 0;
}

/* What the line received as DTMF since the channel last went off hook (stand-in entry). */
int NomadStandInDialedDigits(int channel, uint16_t *out, int size)
{
    for (int i = 0; i < box_count; i++)
        if (boxes[i].type == TYPE_LANDLINE && channel >= 0 && channel < 4) {
            const char *d = boxes[i].ch[channel].dialed;
            int n = 0;
            for (; d[n] && n < size - 1; n++) out[n] = (uint16_t)d[n];
            out[n] = 0;
            return n;
        }
    return -1;
}

/* ---- delay measurement ---- */
typedef void (*Started)(void);
enum { DM_SUCCESS = 0, DM_LOW_SIGNAL = 1, DM_CHIRP_NOT_FOUND = 6, DM_CHIRP_READ = 7, DM_FILTER_NOT_FOUND = 8,
       DM_PARAM = 11, DM_CANCELED = 12 };

static int16_t *read_chirp(const uint16_t *file, int *n, int *status)
{
    char path[512]; u16_to_utf8(file, path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (!f) { *status = DM_CHIRP_NOT_FOUND; return NULL; }
    fseek(f, 0, SEEK_END); long size = ftell(f); fseek(f, 0, SEEK_SET);
    int16_t *s = malloc(size + 2);
    *n = (int)(fread(s, 2, size / 2, f));
    fclose(f);
    if (*n < 16) { free(s); *status = DM_CHIRP_READ; return NULL; }
    return s;
}

/* Sends the chirp through the simulated path and finds its delay by cross-correlation (8 kHz). */
static int measure(const int16_t *chirp, int n, int hops, double *delayMs, double *noiseDb, double *signalDb)
{
    const char *env = getenv("NOMAD_STANDIN_PATH_DELAY_MS");
    int path_ms = (env ? atoi(env) : 180) + 10 * hops;
    int lag = path_ms * 8, total = lag + n + 800;
    double *rx = calloc(total, sizeof(double));
    unsigned seed = 12345;
    double noise = 0, sig = 0;
    for (int i = 0; i < total; i++) {
        seed = seed * 1103515245 + 12345;
        double w = ((seed >> 16) & 0x7fff) / 32768.0 - 0.5;
        rx[i] = w * 20.0;
        noise += rx[i] * rx[i];
    }
    for (int i = 0; i < n; i++) { rx[lag + i] += chirp[i] * 0.5; sig += (chirp[i] * 0.5) * (chirp[i] * 0.5); }
    int best = 0; double best_v = -1;
    for (int k = 0; k + n <= total; k++) {
        double acc = 0;
        for (int i = 0; i < n; i++) acc += rx[k + i] * chirp[i];
        if (acc > best_v) { best_v = acc; best = k; }
    }
    free(rx);
    *delayMs = best / 8.0;
    *noiseDb = 10 * log10(noise / total / (32768.0 * 32768.0) + 1e-12);
    *signalDb = 10 * log10(sig / n / (32768.0 * 32768.0) + 1e-12);
    return best_v > 0 ? DM_SUCCESS : DM_LOW_SIGNAL;
}

int MeasureLocalDelay(void *handle, const uint16_t *chirpFile, const uint16_t *filterFile, int spacing,
                      double edgeThreshold, int method, int count, int minimumDelay, int src, int dst,
                      double *noiseFloorDb, double *signalDb, double *delays, uint8_t *cancel, const uint16_t *testFile)
{
    if (!chan(handle, src) || !chan(handle, dst) || count < 1) return DM_PARAM;
    char filter[512]; u16_to_utf8(filterFile, filter, sizeof filter);
    if (!file_usable(filter)) return DM_FILTER_NOT_FOUND;
    int n = 0, status = DM_SUCCESS;
    int16_t *chirp = read_chirp(chirpFile, &n, &status);
    if (!chirp) return status;
    for (int i = 0; i < count && status == DM_SUCCESS; i++) {
        if (*cancel) { status = DM_CANCELED; break; }
        status = measure(chirp, n, abs(dst - src), &delays[i], noiseFloorDb, signalDb);
    }
    free(chirp);
    return status;
}

int MeasureFarDelay(void *handle, const uint16_t *chirpFile, const uint16_t *filterFile, int minimumDelay, int channel,
                    double *noiseFloorDb, double *signalDb, double *delays, Started started, uint8_t *cancel)
{
    if (!chan(handle, channel)) return DM_PARAM;
    char filter[512]; u16_to_utf8(filterFile, filter, sizeof filter);
    if (!file_usable(filter)) return DM_FILTER_NOT_FOUND;
    int n = 0, status = DM_SUCCESS;
    int16_t *chirp = read_chirp(chirpFile, &n, &status);
    if (!chirp) return status;
    if (started) started();
    for (int i = 0; i < 5 && status == DM_SUCCESS; i++) {
        if (*cancel) { status = DM_CANCELED; break; }
        status = measure(chirp, n, 0, &delays[i], noiseFloorDb, signalDb);
    }
    free(chirp);
    return status;
}

int StartDelayMeasurementSource(void *handle, const uint16_t *chirpFile, int channel, Started started, uint8_t *cancel)
{
    if (!chan(handle, channel)) return DM_PARAM;
    int n = 0, status = DM_SUCCESS;
    int16_t *chirp = read_chirp(chirpFile, &n, &status);
    if (!chirp) return status;
    free(chirp);
    if (started) started();
    return *cancel ? DM_CANCELED : DM_SUCCESS;
}

int GetChirpDuration(const uint16_t *chirpFile)
{
    int n = 0, status = 0;
    int16_t *chirp = read_chirp(chirpFile, &n, &status);
    if (!chirp) return 0;
    free(chirp);
    return n / 8;
}
