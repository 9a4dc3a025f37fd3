/*
 * Two values: old is 0 and therefore the default, New is 1.
 */
namespace ClockSource
{
    public enum SerialNumberVersion
    {
        old,
        New
    }
}
