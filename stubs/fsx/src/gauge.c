/* Stand-in gauge DLL for the simulator's Gauges folder (built by build.sh; not part of the
   program). Linkage is the gauge header table the program reads: its first int is FIRST,
   0 for a module without gauge exports (StandIn.gau), 19 for a gauge DLL (Bell206.gau). */
int Linkage[4] = { FIRST, 0, 0, 0 };

/* Trivial entry point; under Mono the stand-in kernel32 only maps the file as data. */
int __attribute__((stdcall)) DllMainCRTStartup(void *inst, unsigned reason, void *reserved)
{
    return 1;
}
