/*
 * Base for cmdlets that create, read, update and delete one model type on a server.
 * BeginProcessing resolves the client once, either by reusing an IResourceClient from the session
 * variable ResourceClient or by building an HTTP client from the parameters and the
 * PSUComputerName and PSUAppToken variables. The protected helpers then run the client's async
 * calls synchronously and write the results to the pipeline; ResourceClient stays null until
 * BeginProcessing has run.
 */
using System;
using System.Management.Automation;
using Nito.AsyncEx;

namespace PowerShellUniversal.Extensibility
{
    public abstract class ResourceCmdlet<T> : PSCmdlet where T : IModel
    {
        [Parameter]
        [Alias("Uri")]
        public string ComputerName { get; set; }
        [Parameter]
        public string AppToken { get; set; }
        [Parameter]
        public SwitchParameter UseDefaultCredentials { get; set; }
        [Parameter]
        public SwitchParameter Integrated { get; set; }

        protected IResourceClient ResourceClient { get; private set; }
        
        protected override void BeginProcessing()
        {
            // A client supplied by the session is used as it is, and ComputerName, AppToken and
            // UseDefaultCredentials are then ignored.
            ResourceClient = GetVariableValue("ResourceClient") as IResourceClient;

            if(ResourceClient == null)
            {
                var computerNameVariable = SessionState.PSVariable.GetValue("PSUComputerName") as string;

                if(ComputerName == null)
                {
                    ComputerName = computerNameVariable;
                }

                if(ComputerName == null)
                {
                    throw new Exception("Please specify a ComputerName");
                }

                if(!string.IsNullOrEmpty(ComputerName) && !ComputerName.StartsWith("HTTPS", StringComparison.OrdinalIgnoreCase) && !ComputerName.StartsWith("HTTP", StringComparison.OrdinalIgnoreCase))
                {
                    ComputerName = "http://" + ComputerName + ":5000";
                }

                if(AppToken == null)
                {
                    AppToken = SessionState.PSVariable.GetValue("PSUAppToken") as string;
                }
                
                ResourceClient = new HttpResourceClient(AppToken, ComputerName, UseDefaultCredentials);
            }
        }

        protected void Create(T model)
        {
            // AsyncContext.Run blocks until the task finishes on a single-threaded context, so
            // WriteObject is still called from the pipeline thread.
            var returnValue = AsyncContext.Run(() => ResourceClient.CreateAsync(model).AsTask());
            WriteObject(returnValue);
        }

        protected void Delete(T model)
        {
            AsyncContext.Run(() => ResourceClient.DeleteAsync<T>(model.Id).AsTask());
        }

        protected void Update(T model)
        {
            var returnValue = AsyncContext.Run(() => ResourceClient.UpdateAsync(model).AsTask());
            WriteObject(returnValue);
        }

        protected void Get()
        {
            var returnValue = AsyncContext.Run(() => ResourceClient.GetAsync<T>().AsTask());
            // Passing true enumerates the array, so each model goes out as its own pipeline
            // object.
            WriteObject(returnValue, true);
        }

        protected void Get(long id)
        {
            var returnValue = AsyncContext.Run(() => ResourceClient.GetAsync<T>(id).AsTask());
            WriteObject(returnValue, true);
        }
    }
}
