/*
 * Data-contract message types: a wrapped boolean, breakpoint hits, endpoint execution requests and
 * responses, dashboard info, request state, script runs, session binding, startup settings and
 * websocket messages. The execution request carries the same kinds of context as ExecutionContext,
 * but as KeyValue lists. The response has ExecutionResult's three fields and adds non-terminating
 * errors and a stack trace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Wraps a single bool in a data contract; the implicit operators below let code pass a bool
    /// where a BoolRequest is expected and read one back as a bool.
    /// </summary>
    [DataContract]
    public class BoolRequest
    {
        public BoolRequest()
        {

        }

        public BoolRequest(bool value)
        {
            Value = value;
        }

        [DataMember(Order = 1)]
        public bool Value { get; set; }

        /// <summary>
        /// The argument must be non-null, because Value is read without a check; for example, new
        /// BoolRequest(true) converts to true.
        /// </summary>
        public static implicit operator bool(BoolRequest d)
        {
            return d.Value;
        }

        /// <summary>
        /// Each conversion allocates a new wrapper, so converting true twice yields two distinct
        /// objects that hold the same Value.
        /// </summary>
        public static implicit operator BoolRequest(bool b)
        {
            return new BoolRequest(b);
        }
    }

    [DataContract]
    public class BreakpointHit
    {
        [DataMember(Order = 1)]
        public int ProcessId { get; set; }

        [DataMember(Order = 2)]
        public int RunspaceId { get; set; }
    }

    /// <summary>
    /// Carries what one endpoint run needs: the endpoint id, event URL and method, location, user,
    /// roles, body content, headers, cookies, claims principal, uploads, page and session ids, and
    /// query values.
    /// </summary>
    [DataContract]
    public class DashboardExecuteEndpointRequest
    {
        [DataMember(Order = 1)]
        public string EndpointId { get; set; }

        [DataMember(Order = 2)]
        public string EventUrl { get; set; }

        [DataMember(Order = 3)]
        public string EventMethod { get; set; }

        [DataMember(Order = 4)]
        public string Location { get; set; }

        [DataMember(Order = 5)]
        public string UserName { get; set; }

        /// <summary>
        /// These lists start empty, so a caller can add entries directly. Unlike the dictionaries
        /// in ExecutionContext, they allow repeated keys and keep insertion order.
        /// </summary>
        [DataMember(Order = 6)]
        public List<KeyValue> Variables { get; set; } = new List<KeyValue>();

        [DataMember(Order = 7)]
        public List<string> Roles { get; set; } = new List<string>();

        [DataMember(Order = 8)]
        public string Content { get; set; }

        [DataMember(Order = 9)]
        public List<KeyValue> Headers { get; set; } = new List<KeyValue>();

        [DataMember(Order = 10)]
        public List<KeyValue> Cookies { get; set; } = new List<KeyValue>();

        [DataMember(Order = 11)]
        public Security.ClaimsPrincipal ClaimsPrincipal { get; set; }

        [DataMember(Order = 12)]
        public List<KeyValueUpload> Uploads { get; set; } = new List<KeyValueUpload>();

        [DataMember(Order = 13)]
        public string PageId { get; set; }

        [DataMember(Order = 14)]
        public string SessionId { get; set; }

        [DataMember(Order = 15)]
        public List<KeyValue> Query { get; set; } = new List<KeyValue>();
    }

    /// <summary>
    /// Its first three members have the names and types of ExecutionResult's properties; Orders 4
    /// and 5 add the non-terminating errors and a stack trace.
    /// </summary>
    [DataContract]
    public class DashboardExecuteEndpointResponse
    {
        [DataMember(Order = 1)]
        public string Data { get; set; }

        [DataMember(Order = 2)]
        public ExecutionResultType Type { get; set; }

        [DataMember(Order = 3)]
        public string ExtendedErrorMessage { get; set; }

        /// <summary>
        /// Starts empty, so a run with no non-terminating errors serializes an empty list rather
        /// than null.
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> NonTerminatingErrors { get; set; } = new List<string>();

        [DataMember(Order = 5)]
        public string ExtendedErrorStackTrace { get; set; }
    }

    [DataContract]
    public class DashboardInfo
    {
        [DataMember(Order = 1)]
        public string SessionId { get; set; }

        /// <summary>
        /// Unlike the Roles list in the execution request, this list has no initializer and is null
        /// until set.
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> Roles { get; set; }

        [DataMember(Order = 3)]
        public string AppToken { get; set; }

        [DataMember(Order = 4)]
        public string ApiUrl { get; set; }

        [DataMember(Order = 5)]
        public Security.ClaimsPrincipal ClaimsPrincipal { get; set; }

        [DataMember(Order = 6)]
        public string PageId { get; set; }
    }

    [DataContract]
    public class DashboardRequestStateResponse
    {
        [DataMember(Order = 1)]
        public string RequestId { get; set; }

        [DataMember(Order = 2)]
        public string State { get; set; }
    }

    [DataContract]
    public class DashboardRunScript
    {
        [DataMember(Order = 1)]
        public string EndpointId { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned, unlike the lists of
        /// DashboardExecuteEndpointRequest.
        /// </summary>
        [DataMember(Order = 2)]
        public List<KeyValue> Parameters { get; set; }
    }

    /// <summary>
    /// Ties a ConnectionId to a session id and a page id.
    /// </summary>
    [DataContract]
    public class DashboardSetSessionId
    {
        [DataMember(Order = 1)]
        public string ConnectionId { get; set; }

        [DataMember(Order = 2)]
        public string SessionId { get; set; }

        [DataMember(Order = 3)]
        public string PageId { get; set; }
    }

    /// <summary>
    /// Startup settings for a dashboard: the EnvironmentConfig, which in turn holds the
    /// ExecutionEnvironment, a timeout, flags for authentication, debugging, error notification,
    /// startup logging, verbose errors and the interactive host, plus the dashboard id, name,
    /// theme, Dashboard object and base path.
    /// </summary>
    [DataContract]
    public class DashboardStartup
    {
        [DataMember(Order = 1)]
        public EnvironmentConfig Environment { get; set; }

        [DataMember(Order = 2)]
        public bool Authenticated { get; set; }

        [DataMember(Order = 3)]
        public bool Debug { get; set; }

        [DataMember(Order = 4)]
        public int Timeout { get; set; }

        [DataMember(Order = 5)]
        public bool NotifyOnError { get; set; }

        [DataMember(Order = 6)]
        public bool DisableStartupLog { get; set; }

        [DataMember(Order = 7)]
        public long DashboardId { get; set; }

        [DataMember(Order = 8)]
        public string DashboardName { get; set; }

        [DataMember(Order = 9)]
        public string DefaultTheme { get; set; }

        [DataMember(Order = 10)]
        public bool VerboseErrorMessages { get; set; }

        [DataMember(Order = 11)]
        public bool DisableInteractiveHost { get; set; }

        [DataMember(Order = 12)]
        public Dashboard Dashboard { get; set; }

        [DataMember(Order = 13)]
        public string BasePath { get; set; }
    }

    /// <summary>
    /// All three members are strings, so Data carries its payload in text form, labelled by
    /// MessageType.
    /// </summary>
    [DataContract]
    public class DashboardWebsocketMessage
    {
        [DataMember(Order = 1)]
        public string MessageType { get; set; }

        [DataMember(Order = 2)]
        public string ClientId { get; set; }

        [DataMember(Order = 3)]
        public string Data { get; set; }
    }
}
