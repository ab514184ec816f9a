/*
 * Actions a debugging session can take, from Command (0) to StepOut (4).
 */
namespace PowerShellUniversal
{
    public enum DebugActionType
    {
        Command,
        Continue,
        Step,
        StepInto,
        StepOut
    }
}
