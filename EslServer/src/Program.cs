namespace EslServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Mivanix.EslControl;

    #region Service declaration

    /// <summary>
    /// REST contract for the label server. Every operation returns JSON. WCF matches literal path
    /// segments before {variable} segments, so the fixed routes such as LINK, UNLINK, LANID,
    /// DISCOVER and REACTIVATE_STOP win over the catch-all {property} templates that share their
    /// method and segment count.
    /// </summary>
    [ServiceContract]
    public interface IServiceJson
    {
        #region Support functions
        /// <summary>
        /// Get server version
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<String> EslServerInfo();

        #endregion
        #region ESL

        /// <summary>
        /// Lists every label known to the server.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESL", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<EslInfo> GetEsls();

        /// <summary>
        /// Returns a list because one ID can be linked to several labels, while a MAC matches at
        /// most one.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESL/{mac_or_id}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslInfo> GetEslInfo(string mac_or_id);

        /// <summary>
        /// Delete an ESL that was recently shown. Only works for ESLS that are waiting to be linked.
        /// </summary>
        [WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject DeleteEsl(string mac);

        /// <summary>
        /// Reads a single named property of one label. Any second segment that is not a literal
        /// route lands here on GET.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESL/{mac}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject GetEslProperty(string mac, string property);

        /// <summary>
        /// DELETE on the LINK segment and POST to UNLINK both remove a link. The POST form is for
        /// clients that cannot send DELETE.
        /// </summary>
        [WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}/LINK", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject UnlinkEslDelete(string mac);

        /// <summary>
        /// Must stay a literal segment. Otherwise a POST to UNLINK would fall through to
        /// SetEslProperty0 with property set to "UNLINK".
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/UNLINK", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject UnlinkEslPost(string mac);

        /// <summary>
        /// Sets a label property that takes no arguments. The property name selects the action.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEslProperty0(string mac, string property);

        /// <summary>
        /// Same as SetEslProperty0 with one argument. For example, ESL/{mac}/X/5 passes param1 =
        /// "5".
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEslProperty1(string mac, string property, string param1);

        /// <summary>
        /// Two-argument form of the label property setter.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEslProperty2(string mac, string property, string param1, string param2);

        /// <summary>
        /// This three-argument setter is mapped to GET, unlike the other setters. Its POST
        /// counterpart with the same template is SetEslProperty4.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEslProperty3(string mac, string property, string param1, string param2, string param3);

        /// <summary>
        /// POST form of the three-argument setter. It shares its template with SetEslProperty3 and
        /// differs from it only by HTTP method.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEslProperty4(string mac, string property, string param1, string param2, string param3);

        /// <summary>
        /// Clears the LAN ID of one label. The literal LANID segment takes precedence over the
        /// GET/POST {property} routes only because this one uses DELETE.
        /// </summary>
        [WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}/LANID", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject ClearLanId(string mac);

        /// <summary>
        /// The plural ESLS routes mirror the ESL ones but return one result per matched label.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslInfo> GetEslInfos(string mac_or_id);

        /// <summary>
        /// Deletes every label matching mac_or_id and returns one result per label.
        /// </summary>
        [WebInvoke(Method = "DELETE", UriTemplate = "ESLS/{mac_or_id}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> DeleteEsls(string mac_or_id);

        /// <summary>
        /// Reads one property from every matched label.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> GetEslProperties(string mac_or_id, string property);

        /// <summary>
        /// Applies a no-argument property action to every matched label.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> SetEslProperties0(string mac_or_id, string property);

        /// <summary>
        /// One-argument bulk setter. The parameter is passed unchanged to each matched label.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> SetEslProperties1(string mac_or_id, string property, string param1);

        /// <summary>
        /// Two-argument bulk setter.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> SetEslProperties2(string mac_or_id, string property, string param1, string param2);

        /// <summary>
        /// Like SetEslProperty3, the three-argument bulk setter is bound to GET, and its POST twin
        /// is SetEslProperties4.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> SetEslProperties3(string mac_or_id, string property, string param1, string param2, string param3);

        /// <summary>
        /// POST form of the three-argument bulk setter. It differs from SetEslProperties3 only by
        /// HTTP method.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        IList<EslServerApiObject> SetEslProperties4(string mac_or_id, string property, string param1, string param2, string param3);

        #endregion

        #region EBS

        /// <summary>
        /// Start a reactivate command
        /// </summary>
        /// <param name="mac">The MAC address (12 HEX characters) (or xxx to addresss all EBS's)</param>
        /// <param name="time">The time to fetch new data in seconds (0 for immediate) 0 to remove defined time</param>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/REACTIVATE_START/{time}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject ReactivateStart(string mac, string time);
        /// <summary>
        /// Ends a reactivation that was started with REACTIVATE_START for the given base station.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/REACTIVATE_STOP", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject ReactivateStop(string mac);

        /// <summary>
        /// Takes no MAC, so it acts server-wide. The literal template outranks the generic {action}
        /// POST route.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "BALANCE_ESLS", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject BalanceEsls();

        /// <summary>
        /// Server-wide refresh of all labels. Like BALANCE_ESLS, it takes precedence over
        /// ExecuteAction because its path is literal.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "REFRESH_ESLS", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject RefreshEsls();

        /// <summary>
        /// Resets one base station. The literal RESET segment takes precedence over
        /// SetEbsProperty0.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/RESET", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject EbsReset(string mac);

        /// <summary>
        /// Registers a base station by MAC with its address. All four segments arrive as strings,
        /// so the port and variant must be parsed by the implementation.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/ADD/{ip}/{port}/{variant}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject EbsAdd(string mac, string ip, string port, string variant);

        /// <summary>
        /// Removes a base station from the server.
        /// </summary>
        [WebInvoke(Method = "DELETE", UriTemplate = "EBS/{mac}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject EbsRemove(string mac);

        /// <summary>
        /// The filename must match a name given earlier to UploadFile.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/FIRMWARE_UPDATE/{filename}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject EbsFirmwareUpdate(string mac, string filename);

        /// <summary>
        /// Generic base station action with no argument. It catches any POST segment not claimed by
        /// the literal EBS routes above.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEbsProperty0(string mac, string property);

        /// <summary>
        /// Base station action with one argument.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/{property}/{param1}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject SetEbsProperty1(string mac, string property, string param1);

        /// <summary>
        /// Lists the base stations currently known to the server.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "EBS", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<EbsInfo> GetBaseStations();

        /// <summary>
        /// A GET to EBS/DISCOVER matches DiscoverEbs, not this route, because the literal template
        /// takes precedence. As a result, a station with MAC "DISCOVER" cannot be queried here.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "EBS/{mac}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EbsInfo GetEbsInfo(string mac);

        /// <summary>
        /// Returns the property value as a plain JSON string rather than an EslServerApiObject.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "EBS/{mac}/{property}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string GetEbsProperty(string mac, string property);

        /// <summary>
        /// Searches for base stations, which is separate from GetBaseStations listing the
        /// registered ones.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "EBS/DISCOVER", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<EbsInfo> DiscoverEbs();

        #endregion

        #region Standalone Actions

        /// <summary>
        /// Execute a standalone action, these are actions that have no target MAC, action without : or / will be appended to 'Server:'
        /// 
        /// Send:    http://localhost:15469/Server:UPDATE_ESLS/true
        /// </summary>
        /// <param name="action">Server action</param>
        [WebInvoke(Method = "POST", UriTemplate = "{action}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject ExecuteAction(string action);

        /// <summary>
        /// Execute a standalone action, these are actions that have no target MAC, action without : or / will be appended to 'Server:'
        /// </summary>
        /// <param name="action">Server action</param>
        [WebInvoke(Method = "POST", UriTemplate = "{action}/{param}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        EslServerApiObject ExecuteActionWithParam(string action, String param);

        #endregion

        #region Product management

        /// <summary>
        /// Get a product based on article ID
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products/{article}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProduct(string article);

        /// <summary>
        /// Get all products
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProducts();

        /// <summary>
        /// Post a new product CSV lines
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject PostProducts(Stream fileStream);

        /// <summary>
        /// Delete a product based on article ID
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Products/{article}", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject DeleteProduct(string article);

        /// <summary>
        /// Get a product based on article ID
        /// </summary>
        /// <param name="article">Article name, comma and returns not allowed!</param>
        /// <param name="field">The field to request. Note that VALUE will get the product data without headers while PRODUCT gets the data with headers!</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products/{article}/{field}", ResponseFormat = WebMessageFormat.Json)]
        string GetProductInfo(string article, string field);

        /// <summary>
        /// Set a product based on article ID
        /// </summary>
        /// <param name="article">Article name, comma and returns not allowed!</param>
        /// <param name="field">Only VALUE supported!</param>
        /// <param name="value">The new product values, NEW product! Use comma to fillin values. Use -1 to remove header. Default are the headers. "" does NOT change.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Products/{article}/{field}/{value}", ResponseFormat = WebMessageFormat.Json)]
        string SetProductInfo(string article, string field, string value);

        /// <summary>
        /// Delete all products in file (CSV lines)
        /// </summary>
        /// <param name="fileStream">The Stream that contains the CSV lines</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject DeleteProducts(Stream fileStream);

        /// <summary>
        /// Add products to CSV, only replacing existing lines. If no products are found they are NOT added to the table!
        /// </summary>
        /// <param name="fileStream">The Stream that contains the CSV lines</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject PutProducts(Stream fileStream);

        #endregion

        #region Link management

        /// <summary>
        /// Get link information in JSON
        /// </summary>
        /// <param name="mac_or_id">The MAC or ID to use. Supports * and xxx</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Links/{mac_or_id}", ResponseFormat = WebMessageFormat.Json)]
        List<EslLink> GetLink(string mac_or_id);

        /// <summary>
        /// Get all linked information in JSON
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Links", ResponseFormat = WebMessageFormat.Json)]
        List<EslLink> GetLinks();

        /// <summary>
        /// Delete link information in JSON
        /// </summary>
        /// <param name="mac_or_id">The MAC or ID to use. Supports * and xxx</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Links/{mac_or_id}", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject DeleteLink(string mac_or_id);

        /// <summary>
        /// Add link information in JSON
        /// </summary>
        /// <param name="mac">The MAC or ID to use. Supports * and xxx</param>
        /// <param name="id">The ID to use. Supports * and xxx</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Links/{mac}/{id}", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject AddLink(string mac, string id);

        #endregion

        #region Functions

        /// <summary>
        /// Get the contents of a log file
        /// </summary>
        /// <param name="name">Name of the log file</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Logs/{name}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetLog(string name);

        /// <summary>
        /// Upload a single firmware or data file, free defined filename and extension must be below 255 characters in total
        /// </summary>
        /// <param name="filename">The filename for this upload, you will need to use that filename to retrieve the file again for the firmware upgrade.</param>
        /// <param name="stream">Binary file contents</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Upload/{filename}", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject UploadFile(string filename, Stream stream);

        /// <summary>
        /// Delete a single file
        /// </summary>
        /// <param name="filename">The filename to remove</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Upload/{filename}", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject RemoveFile(string filename);

        /// <summary>
        /// Delete all files
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Upload", ResponseFormat = WebMessageFormat.Json)]
        EslServerApiObject RemoveAllFiles();

        #endregion
    }

    /// <summary>
    /// Parameterless callback type declared in this namespace. Within EslServer it hides
    /// System.Action, so a bare "Action" there refers to this delegate.
    /// </summary>
    public delegate void Action();

    #endregion Service declaration
}
