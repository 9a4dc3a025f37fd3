/*
 * Nine identifiers numbered 0 to 8 by declaration order; inserting or reordering members renumbers
 * them.
 */
namespace ClockSource
{
    public enum E_Monitor
    {
        M_ReferenceClockIn,
        M_ReferenceClockOut,
        M_ExternalReferenceClock,
        M_ClockOut,
        M_FM_enable,
        M_FM_Frequency,
        M_FM_EnableSpreadSpectrum,
        M_FM_SpreadSpectrum,
        M_FM_Amplitude
    }
}
