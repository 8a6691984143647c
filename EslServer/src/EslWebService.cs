/*
 * Runs one REST web service on localhost at the configured port, using the XML contract or the
 * JSON contract depending on settings. All three methods share the static host field. Start closes
 * any running host and opens a new one, so it can be called again to restart; Stop closes the host
 * and State reports its status.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Mivanix.EslControl;

namespace EslServer
{
    public static class EslWebService
    {
        /// <summary>
        /// Null until Start first builds a host; when the service is disabled, it keeps the
        /// previous host, already closed, so State reports Closed.
        /// </summary>
        private static WebServiceHost host;

        public static void Start()
        {
            try
            {
                // Closing first lets a repeated Start act as a restart. This step runs even when
                // the service is now disabled, which is how disabling stops it.
                if (host != null) host.Close();
                if (!Mivanix.EslControl.Properties.Settings.Default.WebServiceEnabled) return;
                if (Mivanix.EslControl.Properties.Settings.Default.WebServiceProtocolXml)
                {
                    host = new WebServiceHost(typeof(ServiceXml), new Uri("http://localhost:"+Mivanix.EslControl.Properties.Settings.Default.WebServicePort));
                    // The size limit from settings replaces the binding's default limit on
                    // incoming messages.
                    MonoWebHost.LiteralsFirst(host.AddServiceEndpoint(typeof(IServiceXml), new WebHttpBinding() { MaxReceivedMessageSize = Mivanix.EslControl.Properties.Settings.Default.WebApiMaxReceivedMessageSize }, ""));
                    host.Open();

                    var binding = new WebHttpBinding();
                    binding.MaxReceivedMessageSize = Mivanix.EslControl.Properties.Settings.Default.WebApiMaxReceivedMessageSize;
				    using (var channelFactory = new ChannelFactory<IServiceXml>(binding, "http://localhost:" + Mivanix.EslControl.Properties.Settings.Default.WebServicePort))
				    {
					    channelFactory.Endpoint.Behaviors.Add(new WebHttpBehavior());
					    IServiceXml channel = channelFactory.CreateChannel();
				    }
                }
                else
                {
                    host = new WebServiceHost(typeof(ServiceJson), new Uri("http://localhost:" + Mivanix.EslControl.Properties.Settings.Default.WebServicePort));
                    MonoWebHost.LiteralsFirst(host.AddServiceEndpoint(typeof(IServiceJson), new WebHttpBinding() { MaxReceivedMessageSize = Mivanix.EslControl.Properties.Settings.Default.WebApiMaxReceivedMessageSize }, ""));
                    host.Open();

                    var binding = new WebHttpBinding();
                    binding.MaxReceivedMessageSize = Mivanix.EslControl.Properties.Settings.Default.WebApiMaxReceivedMessageSize;
                    using (var channelFactory = new ChannelFactory<IServiceJson>(binding, "http://localhost:" + Mivanix.EslControl.Properties.Settings.Default.WebServicePort))
				    {
					    channelFactory.Endpoint.Behaviors.Add(new WebHttpBehavior());
					    IServiceJson channel = channelFactory.CreateChannel();
				    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller carries on. Abort tears the host
                // down without a graceful close and also works on a faulted host.
                EslController.LogException("WebService exception: " + ex.Message);
                if (host != null) host.Abort();
            }
        }

        public static void Stop()
        {
            try
            {
                // Only logged on failure; the field still holds the host, so State shows its real
                // state.
                if (host != null) host.Close();
            }
            catch (Exception ex)
            {
                EslController.LogMessage("WebService, Stop: " + ex.Message);
            }
        }

        public static string State()
        {
            // Returns the enum name, e.g. Opened or Faulted, or Closed when no host exists.
            if (host != null) return host.State.ToString();
            else return CommunicationState.Closed.ToString();
        }
    }
}
