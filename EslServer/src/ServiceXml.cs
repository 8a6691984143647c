/*
 * Serves an ESL server's web API by passing most calls to one EslService and returning its results
 * unchanged. Write calls add a source label, either "REST API" or "WebService", depending on the
 * method. Product and log endpoints turn DataTables into XML memory streams and set the response
 * content type first. Product uploads are read into an empty copy of the product table's columns
 * before being handed on. Each method handles errors in its own way: some return an empty object
 * or the exception message, some trace and return null, and some throw faults with HTTP status
 * codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;
using System.Net;

using Mivanix.EslControl;

namespace EslServer
{
    public  class ServiceXml : IServiceXml
    {
        /// <summary>
        /// Created together with this object. Every forwarding method below uses this one instance,
        /// so any state EslService keeps is shared across all calls made on the same ServiceXml.
        /// </summary>
        private readonly EslService MainService = new EslService();

        public List<string> EslServerInfo()
        {
            return new List<string>()
            {
                "ESL Webservice ONLINE (port " + Mivanix.EslControl.Properties.Settings.Default.WebServicePort + ")",
                "ESL Server " + VersionInfo.AssemblyVersion,
                string.Format("Version DLL {0}", Mivanix.EslControl.VersionInfo.AssemblyVersion),
                VersionInfo.AssemblyCopyright
            };
        }

        public List<EslInfo> GetEsls()
        {
            return MainService.GetEsls();
        }

        public IList<EslInfo> GetEslInfo(string mac_or_id)
        {
            return MainService.GetEslInfo(mac_or_id);
        }

        /// <summary>
        /// The "REST API" label tells MainService where the delete came from; the single-ESL
        /// setters below pass the same label.
        /// </summary>
        public EslServerApiObject DeleteEsl(string mac)
        {
            return MainService.DeleteEsl(mac, "REST API");
        }

        public EslServerApiObject GetEslProperty(string mac, string property)
        {
            return MainService.GetEslProperty(mac, property);
        }

        /// <summary>
        /// This route and UnlinkEslPost send the same request: property UNLINK with an empty
        /// parameter array. Neither passes null.
        /// </summary>
        public EslServerApiObject UnlinkEslDelete(string mac)
        {
            return SetEslProperty(mac, "UNLINK", new string[0]);
        }

        public EslServerApiObject UnlinkEslPost(string mac)
        {
            return SetEslProperty(mac, "UNLINK", new string[0]);
        }

        public EslServerApiObject SetEslProperty0(string mac, string property)
        {
            return SetEslProperty(mac, property, new string[0]);
        }

        /// <summary>
        /// Each numbered overload wraps its arguments in an array, in argument order. For example,
        /// SetEslProperty2(mac, "X", "a", "b") sends the array ["a", "b"].
        /// </summary>
        public EslServerApiObject SetEslProperty1(string mac, string property, string param1)
        {
            return SetEslProperty(mac, property, new[] { param1 });
        }

        public EslServerApiObject SetEslProperty2(string mac, string property, string param1, string param2)
        {
            return SetEslProperty(mac, property, new[] { param1, param2 });
        }

        /// <summary>
        /// Calls MainService directly rather than through SetEslProperty, but passes the same "REST
        /// API" label. The three parameters are sent in order.
        /// </summary>
        public EslServerApiObject SetEslProperty3(string mac, string property, string param1, string param2, string param3)
        {
            return MainService.SetEslProperty(mac, property, new[] { param1, param2, param3 }, "REST API");
        }

        public EslServerApiObject SetEslProperty4(string mac, string property, string param1, string param2, string param3)
        {
            return MainService.SetEslProperty(mac, property, new[] { param1, param2, param3 }, "REST API");
        }

        public EslServerApiObject ClearLanId(string mac)
        {
            return SetEslProperty(mac, "CLEAR_LANID", new string[0]);
        }

        /// <summary>
        /// Shared end point for the zero-, one- and two-parameter overloads and for ClearLanId.
        /// Params is passed on as given.
        /// </summary>
        public EslServerApiObject SetEslProperty(string mac, string property, string[] Params)
        {
            return MainService.SetEslProperty(mac, property, Params, "REST API");
        }

        /// <summary>
        /// Does exactly what GetEslInfo does, through the same MainService call.
        /// </summary>
        public IList<EslInfo> GetEslInfos(string mac_or_id)
        {
            return MainService.GetEslInfo(mac_or_id);
        }

        public IList<EslServerApiObject> DeleteEsls(string mac_or_id)
        {
            return MainService.DeleteEsls(mac_or_id);
        }

        public IList<EslServerApiObject> GetEslProperties(string mac_or_id, string property)
        {
            return MainService.GetEslProperties(mac_or_id, property);
        }

        /// <summary>
        /// The plural setters, unlike the single-ESL ones, pass no source label to MainService.
        /// </summary>
        public IList<EslServerApiObject> SetEslProperties0(string mac_or_id, string property)
        {
            return SetEslProperties(mac_or_id, property, new string[0]);
        }

        public IList<EslServerApiObject> SetEslProperties1(string mac_or_id, string property, string param1)
        {
            return SetEslProperties(mac_or_id, property, new[] { param1 });
        }

        public IList<EslServerApiObject> SetEslProperties2(string mac_or_id, string property, string param1, string param2)
        {
            return SetEslProperties(mac_or_id, property, new[] { param1, param2 });
        }

        public IList<EslServerApiObject> SetEslProperties3(string mac_or_id, string property, string param1, string param2, string param3)
        {
            return MainService.SetEslProperties(mac_or_id, property, new[] { param1, param2, param3 });
        }

        public IList<EslServerApiObject> SetEslProperties4(string mac_or_id, string property, string param1, string param2, string param3)
        {
            return MainService.SetEslProperties(mac_or_id, property, new[] { param1, param2, param3 });
        }

        public IList<EslServerApiObject> SetEslProperties(string mac_or_id, string property, string[] Params)
        {
            return MainService.SetEslProperties(mac_or_id, property, Params);
        }

        public List<EbsInfo> GetBaseStations()
        {
            return MainService.GetBaseStations();
        }

        /// <summary>
        /// Any exception becomes a default-constructed EbsInfo. A caller therefore cannot tell a
        /// failed lookup apart from an empty record.
        /// </summary>
        public EbsInfo GetEbsInfo(string mac)
        {
            try
            {
                return MainService.GetEbsInfo(mac);
            }
            catch
            {
                return new EbsInfo();
            }
        }

        /// <summary>
        /// On failure the exception message is returned in place of the property value. Both arrive
        /// as a plain string, so a caller cannot tell them apart by type.
        /// </summary>
        public string GetEbsProperty(string mac, string property)
        {
            try
            {
                return MainService.GetEbsProperty(mac, property);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public List<EbsInfo> DiscoverEbs()
        {
            return MainService.DiscoverEbs();
        }

        public EslServerApiObject SetEbsProperty0(string mac, string property)
        {
            // With no parameter supplied, null is passed as the value. The methods below use the
            // "WebService" label instead of "REST API".
            return MainService.SetEbsProperty(mac, property, null, "WebService");
        }

        public EslServerApiObject SetEbsProperty1(string mac, string property, string param1)
        {
            return MainService.SetEbsProperty(mac, property, param1, "WebService");
        }

        public EslServerApiObject ExecuteAction(string action)
        {
            // The parameterless form sends an empty string rather than null as the action
            // parameter.
            return MainService.ExecuteAction(action, "");
        }

        public EslServerApiObject ExecuteActionWithParam(string action, string param)
        {
            return MainService.ExecuteAction(action, param);
        }

        public Stream GetProduct(string article)
        {
            // The content type is set before the lookup, so it also applies to a null response.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml; charset=utf-8";
            DataTable result = MainService.GetProduct(article);

            if (result != null)
            {
                try
                {
                    MemoryStream xmlStream = new MemoryStream();

                    result.WriteXml(xmlStream);

                    // WriteXml leaves the position at the end of the stream. Rewinding to 0 lets
                    // the host read the XML from the start; without it the body would be empty.
                    xmlStream.Position = 0;
                    return xmlStream;
                }
                catch (Exception ex)
                { Trace.WriteLine(DateTime.Now.ToString() + ": " + ex.Message); }
            }
            // Reached when there is no product table, or when writing the XML failed and was only
            // traced.
            return null;
        }

        public string GetProductInfo(string article, string field)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml; charset=utf-8";
            DataTable result = MainService.GetProduct(article);

            string res = "";
            // Returns null when there is no table or no row, and "" when the field cannot be
            // resolved. Only the first row is read.
            if (result != null && result.Rows.Count > 0)
            {
               try 
               {
                    // The string indexer throws when no column has this name, which sends control
                    // to the numeric fallback. A DBNull cell gives "" here, because ?. guards only
                    // against null.
                    res = result.Rows[0][field]?.ToString();
               }
               catch
               {
                    int index = -1;

                    // Example with columns Article and Price: "Price" is found by name; "1" has no
                    // column of that name, so it selects Price by index; "5" fails the check (5 ≥
                    // 2) and leaves res as "".
                    if (int.TryParse(field, out index) && index < result.Columns.Count) 
                    {
                        res = result.Rows[0][index]?.ToString();
                    }
               }
               return res;
            }
            return null;
        }

        public string SetProductInfo(string article, string field, string value)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml; charset=utf-8";
            // Returns whatever string ChangeProduct produces, unchanged.
            return MainService.ChangeProduct(article, field, value);
        }

        public Stream GetProducts()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml; charset=utf-8";
            try
            {
                // Serializes the whole shared product table straight from DatabaseHelper, without
                // going through MainService.
                DataTable result = DatabaseHelper.ProductTable;

                if (result != null)
                {
                    MemoryStream xmlStream = new MemoryStream();
                    result.WriteXml(xmlStream);
                    xmlStream.Position = 0;
                    return xmlStream;
                }
            }
            catch (Exception ex)
            { Trace.WriteLine(DateTime.Now.ToString() + ": " + ex.Message); }
            return null;
        }

        /// <summary>
        /// The products of a posted XML body, in the columns of the product table; a schema in the
        /// body is ignored.
        /// </summary>
        private static DataTable ReadProducts(Stream fileStream)
        {
            // Clone copies the columns and constraints but no rows, so uploaded rows land in an
            // empty table with the product layout.
            DataTable products = DatabaseHelper.ProductTable.Clone();
            DataSet uploadSet = new DataSet();
            // ReadXml works on a DataSet, so the clone is placed in one. Elements that match the
            // clone's table name are then read as its rows.
            uploadSet.Tables.Add(products);
            // IgnoreSchema discards any inline schema and reads the data into the existing columns
            // only. Data that matches no existing table or column is dropped.
            uploadSet.ReadXml(fileStream, XmlReadMode.IgnoreSchema);
            return products;
        }

        public EslServerApiObject PostProducts(Stream fileStream)
        {
            try
            {

                // Errors from both parsing and the service call are returned as Result text, not
                // as an HTTP fault. DeleteProducts and PutProducts handle errors the same way.
                DataTable newproducts = ReadProducts(fileStream);

                return MainService.PostProducts(newproducts);
            }
            catch (Exception e)
            {
                return new EslServerApiObject { Result = e.Message };
            }
        }

        public EslServerApiObject DeleteProduct(string article)
        {
            return MainService.DeleteProduct(article);
        }

        public EslServerApiObject DeleteProducts(Stream fileStream)
        {
            try
            {
                DataTable newproducts = ReadProducts(fileStream);

                return MainService.DeleteProducts(newproducts);
            }
            catch (Exception e)
            {
                return new EslServerApiObject { Result = e.Message };
            }
        }

        public EslServerApiObject PutProducts(Stream fileStream)
        {
            try
            {
                DataTable newproducts = ReadProducts(fileStream);

                return MainService.PutProducts(newproducts);
            }
            catch (Exception e)
            {
                return new EslServerApiObject { Result = e.Message };
            }
        }

        public List<EslLink> GetLinks()
        {
            // Passes null in place of a mac or id; GetLink below passes the caller's value.
            return MainService.GetLink(null);
        }

        public List<EslLink> GetLink(string mac_or_id)
        {
            return MainService.GetLink(mac_or_id);
        }

        public EslServerApiObject DeleteLink(string mac_or_id)
        {
            return MainService.DeleteLink(mac_or_id);
        }

        public EslServerApiObject AddLink(string mac, string id)
        {
            // The link and base-station operations below are labelled "WebService".
            return MainService.AddLink(mac, id, "WebService");
        }

        public EslServerApiObject ReactivateStart(string mac, string time)
        {
            return MainService.ReactivateStart(mac, time, "WebService");
        }

        public EslServerApiObject ReactivateStop(string mac)
        {
            return MainService.ReactivateStop(mac, "WebService");
        }

        public EslServerApiObject BalanceEsls()
        {
            return MainService.BalanceEsls("WebService");
        }

        public EslServerApiObject RefreshEsls()
        {
            return MainService.RefreshEsls("WebService");
        }

        public EslServerApiObject EbsReset(string mac)
        {
            return MainService.ResetEbs(mac, "WebService");
        }

        public EslServerApiObject EbsAdd(string mac, string ip, string port, string variant)
        {
            return MainService.AddEbs(mac, ip, port, variant, "WebService");
        }

        public EslServerApiObject EbsRemove(string mac)
        {
            return MainService.RemoveEbs(mac, "WebService");
        }

        public EslServerApiObject EbsFirmwareUpdate(string mac, string filename)
        {
            return MainService.EbsFirmwareUpdate(mac, filename, "WebService");
        }

        public EslServerApiObject UploadFile(string filename, Stream stream)
        {
            // The request stream is passed on unread, so FileUpload takes care of reading it.
            return MainService.FileUpload(filename, stream);
        }

       public EslServerApiObject RemoveFile(string filename)
        {
            return MainService.FileRemove(filename);
        }

        public EslServerApiObject RemoveAllFiles()
        {
            return MainService.FileRemoveAll(); 
        }

        public Stream GetLog(string name)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml; charset=utf-8";

            // The parse ignores case, so "eventlog" matches Eventlog. A numeric name such as "99"
            // also parses, even with no matching member, and then reaches the default branch
            // below.
            if (!Enum.TryParse(name, true, out DatabaseHelper.LoggingTables log))
            {
                throw MonoWebHost.Fault("Unknown log '" + name + "', available options are EventLog, ChangeLog, LogMessages, LabelStatus and BaseStationStatus", HttpStatusCode.NotFound);
            }

            DataTable output;

            switch (log)
            {
                case DatabaseHelper.LoggingTables.Eventlog:
                    output = DatabaseHelper.EventLogTable;
                    break;

                case DatabaseHelper.LoggingTables.ChangeLog:
                    output = DatabaseHelper.ChangeLogTable;
                    break;

                case DatabaseHelper.LoggingTables.LogMessages:
                    output = DatabaseHelper.LogMessageTable;
                    break;

                case DatabaseHelper.LoggingTables.LabelStatus:
                    output = DatabaseHelper.LabelStatusTable;
                    break;

                case DatabaseHelper.LoggingTables.BaseStationStatus:
                    output = DatabaseHelper.BaseStationTable;
                    break;

                default:
                    // An unknown error here still produces a NotFound fault, the same status as an
                    // unrecognized name.
                    throw MonoWebHost.Fault("Unable to retrieve log " + name + ", unknown error", HttpStatusCode.NotFound);
            }

            // A null table becomes a NoContent fault rather than an empty XML document.
            if (output != null)
            {
                try
                {
                    MemoryStream xmlStream = new MemoryStream();
                    output.WriteXml(xmlStream);

                    xmlStream.Position = 0;
                    return xmlStream;
                }
                catch (Exception e)
                {
                    // The failure is logged through EslController before the ServiceUnavailable
                    // fault is thrown. The fault carries the same message back to the caller.
                    EslController.LogException("API XML-request for log " + name + " failed. Error: " + e.Message);
                    throw MonoWebHost.Fault("Outputting the log as XML failed. Error: " + e.Message, HttpStatusCode.ServiceUnavailable);
                }
            }
            else
            {
                throw MonoWebHost.Fault(HttpStatusCode.NoContent);
            }
        }
    }
}
