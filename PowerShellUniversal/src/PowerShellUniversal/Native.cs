/*
 * Declares Win32 interop for starting work under another Windows account. LogonUser returns a user
 * token. LoadUserProfile and CreateEnvironmentBlock prepare that user's profile and environment,
 * and CreateProcessAsUser starts a process with that token, environment and STARTUPINFO.
 * CreatePipe, GetCurrentProcess and DuplicateHandle yield handles such as those in STARTUPINFO's
 * standard-stream fields. In the Win32 API, CloseHandle, DestroyEnvironmentBlock and
 * UnloadUserProfile release what the others return.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Management.Automation;
using Microsoft.Win32.SafeHandles;

namespace PowerShellUniversal
{
    public class Native
    {
        /// <summary>
        /// LogonUser dwLogonType values. NEW_CREDENTIALS keeps the local identity and uses the
        /// given credentials only for outbound network access.
        /// </summary>
        public const int LOGON32_LOGON_INTERACTIVE = 2;
        public const int LOGON32_LOGON_BATCH = 4;
        public const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        public const int LOGON32_PROVIDER_DEFAULT = 0;
        /// <summary>
        /// dwCreationFlags bits for CreateProcessAsUser. CREATE_UNICODE_ENVIRONMENT is required
        /// when lpEnvironment comes from CreateEnvironmentBlock, which builds a Unicode block.
        /// </summary>
        public const int CREATE_UNICODE_ENVIRONMENT = 1024;
        public const int CREATE_NO_WINDOW = 134217728;
        public const int CREATE_NEW_CONSOLE = 16;
        /// <summary>
        /// DUPLICATE_SAME_ACCESS makes DuplicateHandle ignore dwDesiredAccess and copy the source
        /// handle's access.
        /// </summary>
        public class HandleOptions
        {
            internal const int DUPLICATE_SAME_ACCESS = 0x00000002;
            internal const int STILL_ACTIVE = 0x00000103; // == STATUS_PENDING
            internal const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        }
    
        /// <summary>
        /// dwSize must hold the struct size and lpUserName must be set before LoadUserProfile. On
        /// success hProfile is filled in and must later be passed to UnloadUserProfile.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROFILEINFO {
            public int dwSize;
            public int dwFlags;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpUserName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpProfilePath;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpDefaultPath;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpServerName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpPolicyPath;
            public IntPtr hProfile;
        }

        /// <summary>
        /// SetLastError = true lets callers read the Win32 error with Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LoadUserProfile(IntPtr hToken, ref PROFILEINFO lpProfileInfo);

        [DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool UnloadUserProfile(IntPtr hToken, IntPtr hProfile);

        /// <summary>
        /// Stops the process from caching the HKEY_CURRENT_USER handle, so registry access under
        /// another identity maps to that user's hive.
        /// </summary>
        [DllImport("Advapi32.dll")]
        public static extern int RegDisablePredefinedCache();

        /// <summary>
        /// phToken receives the new token handle, which the caller closes with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool
        LogonUser(string lpszUsername, string lpszDomain,
            string lpszPassword, int dwLogonType,
            int dwLogonProvider, ref IntPtr phToken);

        /// <summary>
        /// bInherit true adds the current process's variables to the user's own; the block is freed
        /// with DestroyEnvironmentBlock.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);
        
        /// <summary>
        /// hProcess and hThread are open handles the caller must close with CloseHandle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }

        /// <summary>
        /// Ansi layout and LPStr strings match the Ansi CreateProcessAsUser below; cb must hold the
        /// struct size. The hStd handles are used only when dwFlags includes STARTF_USESTDHANDLES.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct STARTUPINFO
        {
            public Int32 cb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpReserved;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpDesktop;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpTitle;
            public UInt32 dwX;
            public UInt32 dwY;
            public UInt32 dwXSize;
            public UInt32 dwYSize;
            public UInt32 dwXCountChars;
            public UInt32 dwYCountChars;
            public UInt32 dwFillAttribute;
            public UInt32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        /// <summary>
        /// CharSet.Ansi binds to CreateProcessAsUserA, so all strings are marshaled as ANSI.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CreateProcessAsUser(
            IntPtr hToken,
            [MarshalAs(UnmanagedType.LPStr)] String lpApplicationName,
            [MarshalAs(UnmanagedType.LPStr)] String lpCommandLine,
            IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes,
            bool bInheritHandle,
            UInt32 dwCreationFlags,
            IntPtr lpEnvironment,
            [MarshalAs(UnmanagedType.LPStr)] String lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation
        );

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// nLength must hold the struct size. bInheritHandle true makes pipe handles inheritable by
        /// a child started with bInheritHandle true.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public uint nLength;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        /// <summary>
        /// Both ends come back as SafeFileHandles that close when disposed; nSize 0 asks for the
        /// default buffer size.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CreatePipe(out SafeFileHandle hReadPipe, out SafeFileHandle hWritePipe, ref SECURITY_ATTRIBUTES lpPipeAttributes, int nSize);

        /// <summary>
        /// Returns a pseudo-handle for the calling process.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeProcessHandle GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true, BestFitMapping = false)]
        internal static extern bool DuplicateHandle(SafeProcessHandle hSourceProcessHandle, SafeHandle hSourceHandle, SafeProcessHandle hTargetProcess, out SafeFileHandle targetHandle, int dwDesiredAccess, bool bInheritHandle, int dwOptions);
    }
}
