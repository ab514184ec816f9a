/*
 * Service contract for job agent traffic: agent information, log messages, errors, host writes and
 * progress. RequestFeedback is the only call that returns data, a JobFeedbackResponse.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IJobAgent
    {
        ValueTask SetAgentInformation(AgentInformation agentInformation);

        ValueTask Log(AgentLogMessage logMessage);

        ValueTask WriteError(JobError jobError);

        ValueTask Write(JobWriteHost writeHost);

        ValueTask ReportProgress(JobProgress progress);

        ValueTask<JobFeedbackResponse> RequestFeedback(JobFeedbackRequest request);
    }
}
