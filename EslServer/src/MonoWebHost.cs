using System;
using System.Linq;
using System.Net;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace EslServer
{
    /// <summary>
    /// What the web service needs to answer the same under Mono's web host as under .NET's.
    /// </summary>
    internal static class MonoWebHost
    {
        /// <summary>
        /// .NET's web host takes, of the URI templates that match a request, the one with a
        /// literal segment where the others have a {variable}: POST Products goes to
        /// PostProducts, not to the {action} route. Mono's takes the first match in the
        /// contract's order instead, so the operations are put in literal-first order.
        /// </summary>
        public static void LiteralsFirst(ServiceEndpoint endpoint)
        {
            var operations = endpoint.Contract.Operations.OrderBy(Shape, StringComparer.Ordinal).ToList();
            endpoint.Contract.Operations.Clear();
            foreach (var operation in operations)
                endpoint.Contract.Operations.Add(operation);
        }

        /// <summary>
        /// One character a segment: 0 for a literal, 1 for a {variable}.
        /// </summary>
        private static string Shape(OperationDescription operation)
        {
            string template = operation.Behaviors.Find<WebInvokeAttribute>()?.UriTemplate
                ?? operation.Behaviors.Find<WebGetAttribute>()?.UriTemplate ?? "";
            return string.Concat(template.Split('/').Where(segment => segment.Length > 0)
                .Select(segment => segment.StartsWith("{") ? '1' : '0'));
        }

        /// <summary>
        /// The WebFaultException to throw. Mono's System.ServiceModel.Web has no WebFaultException,
        /// and a method that names it does not run there at all; made here, only the fault
        /// itself fails under Mono (the client gets status 500 instead of the code).
        /// </summary>
        public static Exception Fault(string message, HttpStatusCode code)
        {
            return new WebFaultException<string>(message, code);
        }

        public static Exception Fault(HttpStatusCode code)
        {
            return new WebFaultException(code);
        }
    }
}
