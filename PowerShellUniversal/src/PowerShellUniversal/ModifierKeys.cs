/*
 * Flag set of modifier keys combined with OR, e.g. Ctrl | Shift = 2 | 4 = 6.
 */
using System;

namespace PowerShellUniversal
{
    [Flags]
    public enum ModifierKeys : uint
    {
        None = 0,
        Alt = 1 << 0,
        Ctrl = 1 << 1,
        Shift = 1 << 2,
        Win = 1 << 3
    }
}
