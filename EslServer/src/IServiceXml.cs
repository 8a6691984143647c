/*
 * Declares the server's HTTP contract. WCF binds each operation to an HTTP method and a URI
 * template, passes path segments in as string arguments and serializes results as XML. Routes are
 * grouped by resource: single labels under ESL, label sets under ESLS, base stations under EBS,
 * then products, links, logs, uploaded files and catch-all actions at the root. Many templates
 * have the same shape, so a request is told apart only by its HTTP method and by which routes
 * carry literal segments.
 */
using LoadDllLib_1_1;
using Mivanix.EslControl;
using Mivanix.EslTemplate;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Xml;

namespace EslServer
{
    [ServiceContract]
    public interface IServiceXml
    {
        #region List_Of_Functions

        #region Esl Info
        /// <summary>
        /// The empty template binds this operation to the service's base address itself.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "", ResponseFormat = WebMessageFormat.Xml)]
        List<string> EslServerInfo();

        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESL", ResponseFormat = WebMessageFormat.Xml)]
        List<EslInfo> GetEsls();

        /// <summary>
        /// The single segment may be either a MAC or an id, and nothing in the path tells them
        /// apart, so the implementation must decide. The result is a list even though the path
        /// names one key.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESL/{mac_or_id}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslInfo> GetEslInfo(string mac_or_id);

        #endregion

        #region Esl Action
        /// <summary>
        /// Only the LINK and LANID literals below take DELETE with a third segment, because no
        /// DELETE route has a variable third segment.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject DeleteEsl(string mac);

        /// <summary>
        /// This is the only single-label property read. The property name is passed on as a raw
        /// string and is not checked against a list here.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESL/{mac}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject GetEslProperty(string mac, string property);

        /// <summary>
        /// Unlinking has two routes, DELETE on .../LINK here and POST on .../UNLINK below, and both
        /// take only the MAC.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}/LINK", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject UnlinkEslDelete(string mac);

        /// <summary>
        /// This POST template has the same shape as POST ESL/{mac}/{property} below, and only the
        /// literal UNLINK segment separates them.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/UNLINK", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject UnlinkEslPost(string mac);

        /// <summary>
        /// The SetEslPropertyN setters are numbered by how many extra path parameters follow the
        /// property name, from zero up to three.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEslProperty0(string mac, string property);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEslProperty1(string mac, string property, string param1);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEslProperty2(string mac, string property, string param1, string param2);

        /// <summary>
        /// SetEslProperty3 and SetEslProperty4 share the same five-segment template and the same
        /// arguments. GET reaches SetEslProperty3 and POST reaches SetEslProperty4, so only the
        /// HTTP method chooses between them.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEslProperty3(string mac, string property, string param1, string param2, string param3);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESL/{mac}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEslProperty4(string mac, string property, string param1, string param2, string param3);

        /// <summary>
        /// Clears the label's LAN id through a DELETE on the literal LANID segment.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "ESL/{mac}/LANID", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject ClearLanId(string mac);

        #endregion

        #region Esls Action
        /// <summary>
        /// The ESLS routes mirror the ESL ones, but their single mac_or_id segment may address
        /// several labels, and each returns a list of results.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}", ResponseFormat = WebMessageFormat.Xml)]
        IList< EslInfo> GetEslInfos(string mac_or_id);

        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "ESLS/{mac_or_id}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> DeleteEsls(string mac_or_id);

        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> GetEslProperties(string mac_or_id, string property);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> SetEslProperties0(string mac_or_id, string property);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> SetEslProperties1(string mac_or_id, string property, string param1);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> SetEslProperties2(string mac_or_id, string property, string param1, string param2);

        /// <summary>
        /// As with the single-label routes, GET on this five-segment template reaches
        /// SetEslProperties3 and POST reaches SetEslProperties4.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> SetEslProperties3(string mac_or_id, string property, string param1, string param2, string param3);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ESLS/{mac_or_id}/{property}/{param1}/{param2}/{param3}", ResponseFormat = WebMessageFormat.Xml)]
        IList<EslServerApiObject> SetEslProperties4(string mac_or_id, string property, string param1, string param2, string param3);
        #endregion

        #region Ebs Action

        /// <summary>
        /// The time arrives as a path string, and its format and units are left to the
        /// implementation.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/REACTIVATE_START/{time}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject ReactivateStart(string mac, string time);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/REACTIVATE_STOP", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject ReactivateStop(string mac);

        /// <summary>
        /// BALANCE_ESLS and REFRESH_ESLS are one-segment POST routes with the same shape as the
        /// POST {action} catch-all below.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "BALANCE_ESLS", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject BalanceEsls();

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "REFRESH_ESLS", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject RefreshEsls();

        /// <summary>
        /// RESET has the same shape as POST EBS/{mac}/{property}, and FIRMWARE_UPDATE and
        /// REACTIVATE_START have the same shape as POST EBS/{mac}/{property}/{param1}. Only the
        /// literal segment separates each pair.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/RESET", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject EbsReset(string mac);

        /// <summary>
        /// Registers a base station from four path segments. The port and variant arrive as
        /// strings, so any parsing happens in the implementation.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/ADD/{ip}/{port}/{variant}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject EbsAdd(string mac, string ip, string port, string variant);

        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "EBS/{mac}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject EbsRemove(string mac);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/FIRMWARE_UPDATE/{filename}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject EbsFirmwareUpdate(string mac, string filename);

        /// <summary>
        /// The generic base-station setters take zero or one extra parameter, fewer than the label
        /// setters.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEbsProperty0(string mac, string property);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "EBS/{mac}/{property}/{param1}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject SetEbsProperty1(string mac, string property, string param1);

        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "EBS", ResponseFormat = WebMessageFormat.Xml)]
        List<EbsInfo> GetBaseStations();

        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "EBS/{mac}", ResponseFormat = WebMessageFormat.Xml)]
        EbsInfo GetEbsInfo(string mac);

        /// <summary>
        /// Unlike the label property getter, this returns a bare string rather than an
        /// EslServerApiObject.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "EBS/{mac}/{property}", ResponseFormat = WebMessageFormat.Xml)]
        String GetEbsProperty(string mac, string property);

        /// <summary>
        /// This has the same shape as GET EBS/{mac} above, and only the literal DISCOVER segment
        /// separates discovery from the per-MAC lookup.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "EBS/DISCOVER", ResponseFormat = WebMessageFormat.Xml)]
        List<EbsInfo> DiscoverEbs();

        #endregion

        #region Other Actions
        /// <summary>
        /// These are catch-all POST routes: one- and two-segment POST paths arrive here as an
        /// action name and an optional parameter.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{action}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject ExecuteAction(string action);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{action}/{param}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject ExecuteActionWithParam(string action, string param);
        #endregion

        #region Product Action
        /// <summary>
        /// The product reads return a raw Stream, so the body is sent as produced and not
        /// serialized as XML, despite the ResponseFormat setting.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products/{article}", ResponseFormat = WebMessageFormat.Xml)]
        Stream GetProduct(string article);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Xml)]
        Stream GetProducts();

        /// <summary>
        /// POST, PUT and DELETE on Products each take the whole request body as a Stream, and a
        /// Stream body must be the only body parameter of its operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject PostProducts(Stream fileStream);

        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Products/{article}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject DeleteProduct(string article);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Products/{article}/{field}", ResponseFormat = WebMessageFormat.Xml)]
        string GetProductInfo(string article, string field);

        /// <summary>
        /// The new value travels as a path segment, so it is limited to what can be URL-encoded
        /// into a single segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Products/{article}/{field}/{value}", ResponseFormat = WebMessageFormat.Xml)]
        string SetProductInfo(string article, string field, string value);

        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject DeleteProducts(Stream fileStream);

        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "Products", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject PutProducts(Stream fileStream);
        #endregion

        #region Link
        /// <summary>
        /// A link lookup accepts either a MAC or an id and returns a list. Adding a link below
        /// needs both the MAC and the id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Links/{mac_or_id}", ResponseFormat = WebMessageFormat.Xml)]
        List<EslLink> GetLink(string mac_or_id);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Links", ResponseFormat = WebMessageFormat.Xml)]
        List<EslLink> GetLinks();

        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Links/{mac_or_id}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject DeleteLink(string mac_or_id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Links/{mac}/{id}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject AddLink(string mac, string id);
        #endregion

        #region Log
        /// <summary>
        /// The log name comes straight from the path, and the content is returned as a raw stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Logs/{name}", ResponseFormat = WebMessageFormat.Xml)]
        Stream GetLog(string name);
        #endregion

        #region upload file

        /// <summary>
        /// The file name comes from the URI and the content from the request body, which is why the
        /// Stream is the last parameter.
        /// </summary>
        [OperationContract()]
        [WebInvoke(Method = "POST", UriTemplate = "Upload/{filename}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject UploadFile(string filename, Stream stream);

        /// <summary>
        /// This deletes one named upload. DELETE on Upload with no name is bound to RemoveAllFiles
        /// instead.
        /// </summary>
        [OperationContract()]
        [WebInvoke(Method = "DELETE", UriTemplate = "Upload/{filename}", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject RemoveFile(string filename);

        [OperationContract()]
        [WebInvoke(Method = "DELETE", UriTemplate = "Upload", ResponseFormat = WebMessageFormat.Xml)]
        EslServerApiObject RemoveAllFiles();
        #endregion
        #endregion
    }
}
