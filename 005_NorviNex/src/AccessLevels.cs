/*
 * Access tiers a login can request or attain, plus a trailing COUNT.
 */
namespace NorviNex
{
    public enum AccessLevels { MONITORING, TECHNICIAN, CERTIFICATE, ADMIN, COUNT };
}
