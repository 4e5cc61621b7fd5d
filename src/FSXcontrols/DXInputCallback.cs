/*
 * Defines a delegate type for callbacks that take no arguments and return nothing.
 */
namespace FSXcontrols
{
    public delegate void DXInputCallback();
}
