/* Stand-in for ICP DAS's native pac_i8088W.dll and the i-8088W module it drives, written from the
   DllImport declarations of pac_i8088WNet.cs: it simulates, in memory, one i-8088W in each slot 0-7,
   each with 8 PWM channels and 8 digital inputs (read from the environment variable I8088W_DI).
   Returns 0 on success, -1 for a slot outside 0-7 or not initialised with Init, -2 for a channel
   outside 0-7, -3 for a value the module does not take. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define LIB_VERSION 100
#define FIRMWARE_VERSION 100

typedef struct {
    unsigned int deci_hz;      /* frequency in 0.1 Hz, 0 while none is set */
    unsigned short deci_duty;  /* duty in 0.1 % */
    int active, continuous, sync, trigger;
    unsigned short burst;      /* pulses in a burst */
    double burst_end;          /* burst mode: when the started output stops by itself */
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

short pac_i8088W_GetLibVersion(void)
{
    return LIB_VERSION;
}

void pac_i8088W_GetLibDate(char *libDate)
{
    strncpy(libDate, __DATE__, 32);
}

short pac_i8088W_GetFirmwareVersion(int slot)
{
    Module *m;
    return find_module(slot, &m) ? -1 : FIRMWARE_VERSION;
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
