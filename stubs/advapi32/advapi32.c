/*
 * Stand-in for advapi32.dll SetServiceStatus (Windows service control manager) under mono-service:
 * there is no service control manager, mono-service is the host. The status a service reports is
 * checked as the real call checks it and accepted; it is logged to stderr when HM_SERVICE_STATUS_LOG
 * is set. Built by the start script as libadvapi32.so next to the exe (Mono probes lib<name>.so).
 */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

typedef struct {
    uint32_t dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode,
             dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint;
} SERVICE_STATUS;

int SetServiceStatus(void *handle, SERVICE_STATUS *status)
{
    if (status == NULL || status->dwCurrentState < 1 || status->dwCurrentState > 7)
        return 0;
    if (getenv("HM_SERVICE_STATUS_LOG"))
        fprintf(stderr, "SetServiceStatus: state %u, wait hint %u ms\n", status->dwCurrentState, status->dwWaitHint);
    return 1;
}
