/*
 * Supplies this node's name and a string id for a given schedule.
 */
namespace PowerShellUniversal
{
    public interface INodeNameService
    {
        string GetNodeName();

        string GetScheduleId(Schedule schedule);
    }
}
