/*
 * Git enums: how a repository is initialized, manual or automatic mode, per-file status flags and
 * per-change kinds.
 */
using System;

namespace PowerShellUniversal
{
    public enum GitInitBehavior
    {
        Init,
        Clone
    }

    public enum GitMode 
    { 
        Manual,
        Automatic
    }

    /// <summary>
    /// Index changes use bits 1 to 16 and working-directory changes use 128 to 2048, so one file
    /// can carry both, e.g. ModifiedInIndex | ModifiedInWorkdir = 258; Nonexistent sets only the
    /// sign bit.
    /// </summary>
    [Flags]
    public enum FileStatus
    {
        Nonexistent = int.MinValue,
        Unaltered = 0,
        NewInIndex = 1,
        ModifiedInIndex = 2,
        DeletedFromIndex = 4,
        RenamedInIndex = 8,
        TypeChangeInIndex = 16,
        NewInWorkdir = 128,
        ModifiedInWorkdir = 256,
        DeletedFromWorkdir = 512,
        TypeChangeInWorkdir = 1024,
        RenamedInWorkdir = 2048,
        Unreadable = 4096,
        Ignored = 16384,
        Conflicted = 32768
    }

    /// <summary>
    /// Explicit values from 0 to 10 that are not flags.
    /// </summary>
    public enum ChangeType
    {
        Unmodified = 0,
        Added = 1,
        Deleted = 2,
        Modified = 3,
        Renamed = 4,
        Copied = 5,
        Ignored = 6,
        Untracked = 7,
        TypeChanged = 8,
        Unreadable = 9,
        Conflicted = 10,
    }
}
