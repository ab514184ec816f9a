/*
 * Declares the serializable side of ChildProcess: ten ordered data members, most filled by the
 * process-wrapping constructor and Refresh, plus a parameterless constructor that leaves the
 * process and manager unset.
 */
using System.Runtime.Serialization;
using Microsoft.Win32.SafeHandles;
using UniversalAutomation;

namespace PowerShellUniversal
{
  [DataContract]
  public partial class ChildProcess
  {
    public ChildProcess()
    {

    }

    [DataMember(Order = 1)]
    public int ProcessId { get; set; }

    [DataMember(Order = 2)]
    public string ProcessName { get; set; }

    [DataMember(Order = 3)]
    public string ProcessArgs { get; set; }

    [DataMember(Order = 4)]
    public string ProcessUser { get; set; }

    [DataMember(Order = 5)]
    public long Memory { get; set; }

    [DataMember(Order = 6)]
    public int Cpu { get; set; }

    [DataMember(Order = 7)]
    public string Description { get; set; }

    [DataMember(Order = 8)]
    public ExecutionEnvironment Environment { get; set; }

    [DataMember(Order = 9)]
    public ProcessType Type { get; set; }

    [DataMember(Order = 10)]
    public long VirtualMemory { get; set; }

    /// <summary>
    /// Has no DataMember, so it is left out of the serialized record.
    /// </summary>
    public IChildProcess ProcessManager { get; set; }
  }
}
