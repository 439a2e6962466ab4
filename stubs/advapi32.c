/*
 * Stand-in for the Windows logon API (ADVAPI32.DLL), which Linux lacks. It is not the real thing:
 * LogonUser always refuses, so 005_NorviNex's offline admin login refuses under Mono instead of
 * throwing DllNotFoundException. 005_NorviNex/NorviNex.dll.config maps ADVAPI32.DLL to this
 * library; tests/run.sh builds it next to the assemblies.
 */
int LogonUser(const char *userName, const char *domain, const char *password, int logonType,
    int logonProvider, int *token)
{
    *token = 0;
    return 0;
}
