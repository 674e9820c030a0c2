/* Stand-in for ICP DAS's native pac_i8088W.dll and the i-8088W module: it simulates, in memory, one
   i-8088W in each slot 0-7, with 8 PWM channels and 8 digital inputs (from the variable I8088W_DI).
   Returns 0 on success, -1 for a slot outside 0-7 or not initialised with Init, -2 for a channel
   outside 0-7, -3 for a value the module does not take. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct {
    unsigned int deci_hz;      /* 0.1 Hz, 0 while none is set */
    unsigned short deci_duty;  /* 0.1 % */
    int active, continuous, sync, trigger;
    unsigned short burst;      /* pulses in a burst */
    double burst_end;          /* burst mode: when the output stops by itself */
} Channel;

typedef struct {
    int ready;
    Channel ch[8];
} Module;

static Module modules[8];

static short find_module(int slot, Module **m)
{
    if (slot < 0 || slot > 7 || !modules[slot].ready)
        return -1;
    *m = &modules[slot];
    return 0;
}

static short find_channel(int slot, int ch, Channel **c)
{
    Module *m;
    if (find_module(slot, &m))
        return -1;
    if (ch < 0 || ch > 7)
        return -2;
    *c = &m->ch[ch];
    return 0;
}

/* declares c, the channel ch of slot, or returns -1 or -2 */
#define CHANNEL(slot, ch) Channel *c; short rtn = find_channel(slot, ch, &c); if (rtn) return rtn

short pac_i8088W_GetLibVersion(void)
{
    return 100;
}

void pac_i8088W_GetLibDate(char *libDate)
{
    strncpy(libDate, __DATE__ " " __TIME__, 32);
}

short pac_i8088W_GetFirmwareVersion(int slot)
{
    Module *m;
    return find_module(slot, &m) ? -1 : 100;
}

short pac_i8088W_Init(int slot)
{
    int i;
    if (slot < 0 || slot > 7)
        return -1;
    memset(&modules[slot], 0, sizeof(Module));
    for (i = 0; i < 8; i++) {
        modules[slot].ch[i].continuous = 1;
        modules[slot].ch[i].burst = 1;
    }
    modules[slot].ready = 1;
    return 0;
}

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static int is_active(Channel *c)
{
    return c->active && (c->continuous || now() < c->burst_end);
}

static void start(Channel *c, double at)
{
    c->active = 1;
    c->burst_end = at + c->burst * 10.0 / c->deci_hz;
}

/* frequency and duty in 0.1 units: the module takes 1 Hz to 500 kHz and 0.1 % to 99.9 % */
static short set_duty(int slot, int ch, double deci_hz, double deci_duty)
{
    CHANNEL(slot, ch);
    if (deci_hz < 10 || deci_hz > 5000000 || deci_duty < 1 || deci_duty > 999)
        return -3;
    c->deci_hz = (unsigned int)deci_hz;
    c->deci_duty = (unsigned short)deci_duty;
    return 0;
}

short pac_i8088W_SetPWMDuty(int slot, int ch, unsigned int hz, unsigned short duty)
{
    return set_duty(slot, ch, hz * 10.0, duty * 10.0);
}

short pac_i8088W_SetPWMDuty_Deci(int slot, int ch, unsigned int deci_Hz, unsigned short deci_duty)
{
    return set_duty(slot, ch, deci_Hz, deci_duty);
}

short pac_i8088W_SetPWMDuty_Float(int slot, int ch, float f_hz, float f_duty)
{
    return set_duty(slot, ch, round(f_hz * 10.0), round(f_duty * 10.0));
}

short pac_i8088W_GetRealPWMDuty_Deci(int slot, int ch, unsigned int *deci_Hz, unsigned short *deci_duty)
{
    CHANNEL(slot, ch);
    *deci_Hz = c->deci_hz;
    *deci_duty = c->deci_duty;
    return 0;
}

/* countMode: 1 continuous, 0 burst */
short pac_i8088W_SetPWMCountMode(int slot, int ch, unsigned char countMode)
{
    CHANNEL(slot, ch);
    if (countMode > 1)
        return -3;
    c->continuous = countMode;
    return 0;
}

short pac_i8088W_SetBurstCount(int slot, int ch, unsigned short burstCount)
{
    CHANNEL(slot, ch);
    if (burstCount == 0)
        return -3;
    c->burst = burstCount;
    return 0;
}

short pac_i8088W_PWM_Start(int slot, int ch)
{
    CHANNEL(slot, ch);
    start(c, now());
    return 0;
}

short pac_i8088W_PWM_Stop(int slot, int ch)
{
    CHANNEL(slot, ch);
    c->active = 0;
    return 0;
}

short pac_i8088W_GetPWMActiveState(int slot, int *pwmOutputState, int *activeArray)
{
    Module *m;
    int i;
    if (find_module(slot, &m))
        return -1;
    *pwmOutputState = 0;
    for (i = 0; i < 8; i++) {
        activeArray[i] = is_active(&m->ch[i]);
        *pwmOutputState |= activeArray[i] << i;
    }
    return 0;
}

short pac_i8088W_SetSyncChannel(int slot, int ch, short enBit)
{
    CHANNEL(slot, ch);
    if (enBit < 0 || enBit > 1)
        return -3;
    c->sync = enBit;
    return 0;
}

short pac_i8088W_GetSyncChannel(int slot, int ch, short *sycArr)
{
    CHANNEL(slot, ch);
    sycArr[0] = c->sync;
    return 0;
}

/* starts (run 1) or stops (run 0) every channel of the slot's sync group at one instant */
static short sync_run(int slot, int run)
{
    Module *m;
    int i;
    double at = now();
    if (find_module(slot, &m))
        return -1;
    for (i = 0; i < 8; i++)
        if (m->ch[i].sync) {
            if (run)
                start(&m->ch[i], at);
            else
                m->ch[i].active = 0;
        }
    return 0;
}

short pac_i8088W_Sync_Start(int slot)
{
    return sync_run(slot, 1);
}

short pac_i8088W_Sync_Stop(int slot)
{
    return sync_run(slot, 0);
}

/* triggerState: 0 none, 1 trigger start, 2 trigger stop */
short pac_i8088W_SetHardwareTrigChannel(int slot, int ch, int triggerState)
{
    CHANNEL(slot, ch);
    if (triggerState < 0 || triggerState > 2)
        return -3;
    c->trigger = triggerState;
    return 0;
}

short pac_i8088W_GetHardwareTrigChannel(int slot, int ch, int *triggerState)
{
    CHANNEL(slot, ch);
    *triggerState = c->trigger;
    return 0;
}

short pac_i8088W_GetDI(int slot, int *diVal, int *diBitArr)
{
    Module *m;
    int i;
    const char *di = getenv("I8088W_DI");
    if (find_module(slot, &m))
        return -1;
    *diVal = di ? strtol(di, NULL, 0) & 0xFF : 0;
    for (i = 0; i < 8; i++)
        diBitArr[i] = *diVal >> i & 1;
    return 0;
}
