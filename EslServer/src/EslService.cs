using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;

using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// The work behind the REST service (ServiceJson and ServiceXml) and DiscoverBox. It reads and
    /// changes labels, base stations, products and links through the program's own classes, and
    /// logs every change as a user action of the caller's source ("REST API" or "WebService").
    /// A label is named by its MAC, a product ID names every label linked to it, and * or xxx
    /// names them all; a base station is named by its MAC or IP address, or * / xxx for all.
    /// Failures come back as a Result that starts with "Error: ".
    /// </summary>
    public class EslService
    {
        private const string OK = "OK";

        /// <summary>
        /// Where Upload/{filename} stores files and FIRMWARE_UPDATE/{filename} takes them from.
        /// </summary>
        internal static string UploadFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EslServer", "Upload"); }
        }

        #region ESL

        public List<EslInfo> GetEsls()
        {
            return KnownEsls().Select(info => new EslInfo(info)).ToList();
        }

        /// <summary>
        /// The labels named by mac_or_id that the program knows; empty when none.
        /// </summary>
        public List<EslInfo> GetEslInfo(string mac_or_id)
        {
            return FindEslMacs(mac_or_id).Select(mac => FindEsl(mac)).Where(info => info != null)
                .Select(info => new EslInfo(info)).ToList();
        }

        /// <summary>
        /// Reads one EslInfo member of one label.
        /// </summary>
        public EslServerApiObject GetEslProperty(string mac, string property)
        {
            var info = FindEsl(new MAC_Address(mac));
            if (info == null)
                return Error("ESL " + mac + " not found");
            var member = FindMember(typeof(EslInfo), property);
            if (member == null)
                return Error("unknown property " + property);
            return Result(member.GetValue(new EslInfo(info))?.ToString() ?? "");
        }

        public IList<EslServerApiObject> GetEslProperties(string mac_or_id, string property)
        {
            return FindEslMacs(mac_or_id).Select(mac => PerEsl(mac, GetEslProperty(mac.ToString(), property))).ToList();
        }

        /// <summary>
        /// Removes a label that is not linked (one waiting to be linked) from the program's lists.
        /// </summary>
        public EslServerApiObject DeleteEsl(string mac, string source)
        {
            var info = FindEsl(new MAC_Address(mac));
            if (info == null)
                return Error("ESL " + mac + " not found");
            if (LinksOf(info.MAC).Count > 0)
                return Error("ESL " + info.MAC + " is linked, unlink it first");
            var result = DoEslAction(ESL_ACTION.ESL_ACTION_DELETE, info.MAC, null);
            if (result.Result == OK)
                EslController.LogUserAction(source, "ESL " + info.MAC + " deleted");
            return result;
        }

        public IList<EslServerApiObject> DeleteEsls(string mac_or_id)
        {
            return FindEslMacs(mac_or_id).Select(mac => PerEsl(mac, DeleteEsl(mac.ToString(), "REST API"))).ToList();
        }

        /// <summary>
        /// Sets a property of one label or runs an action on it. The properties are the label
        /// settings of the ESLs tab: AssociateInterval, PollInterval, PollTimeout, PollInfoRatio,
        /// TemperatureSetting (numbers), PowerSaving, DisplayOptions and ScanChannels (names or
        /// numbers of their flags, e.g. CH11,CH15), each with the new value as the parameter. The
        /// actions are LINK/{id}, UNLINK, DELETE and the actions of the ESLs tab by their
        /// ESL_ACTION name without the prefix (RESET, DEFAULT_IMAGE, REFRESH_IMAGE, CLEAR_LANID,
        /// FIRMWARE_UPDATE with the firmware its base station holds, ...); MOVE_TO_BS and
        /// REACTIVATE take the base station's MAC or IP, UPDATE_WAVEFORM an uploaded file name.
        /// </summary>
        public EslServerApiObject SetEslProperty(string mac, string property, string[] args, string source)
        {
            var address = new MAC_Address(mac);
            if (!address.IsValid)
                return Error("invalid MAC " + mac);
            args = args ?? new string[0];
            string value = args.Length > 0 ? args[0] : null;
            string name = (property ?? "").ToUpperInvariant();

            // Links may be made and removed for labels that have not reported yet.
            if (name == "LINK")
                return AddLink(mac, value, source);
            if (name == "UNLINK")
                return Unlink(mac, source);
            if (name == "DELETE")
                return DeleteEsl(mac, source);

            var info = FindEsl(address);
            if (info == null)
                return Error("ESL " + mac + " not found");
            try
            {
                var esl = info.Esl;
                string old;
                bool refresh = false;
                switch (Normalize(property))
                {
                    case "ASSOCIATEINTERVAL":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.AssociateInterval);
                        esl.AssociateInterval = ushort.Parse(value);
                        break;
                    case "POLLINTERVAL":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.PollInterval);
                        esl.PollInterval = ushort.Parse(value);
                        break;
                    case "POLLTIMEOUT":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.PollTimeout);
                        esl.PollTimeout = ushort.Parse(value);
                        break;
                    case "POLLINFORATIO":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.PollInfoRatio);
                        esl.PollInfoRatio = ushort.Parse(value);
                        break;
                    case "TEMPERATURESETTING":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.TemperatureSetting);
                        esl.TemperatureSetting = byte.Parse(value);
                        break;
                    case "POWERSAVING":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.PowerSaving);
                        esl.PowerSaving = ParseEnum<EslPowerSavingType>(value);
                        break;
                    case "SCANCHANNELS":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.ScanChannels);
                        esl.ScanChannels = ParseEnum<EslScanChannelType>(value);
                        break;
                    case "DISPLAYOPTIONS":
                        if (esl == null) return NotActive(info);
                        old = Convert.ToString(esl.DisplayOptions);
                        // As the ESLs tab does: the image is made again only when the orientation
                        // changed.
                        refresh = EslAction.DisplayOptionsChanged(esl, ParseEnum<EslDisplayOptionType>(value));
                        break;
                    default:
                        return EslActionByName(info, property, args, source);
                }
                esl.ApplySettings();
                if (refresh)
                    EslImageUpdater.RefreshImage(info, false);
                EslController.LogUserAction(source, "ESL " + info.MAC + " " + property + " changed", old, value);
                return Result(OK);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return Error("invalid value '" + value + "' for " + property + ": " + e.Message);
            }
        }

        public IList<EslServerApiObject> SetEslProperties(string mac_or_id, string property, string[] args)
        {
            return FindEslMacs(mac_or_id).Select(mac => PerEsl(mac, SetEslProperty(mac.ToString(), property, args, "REST API"))).ToList();
        }

        /// <summary>
        /// Runs an action of the ESLs tab (ESL_ACTION_ + name) on one label, with the parameters
        /// that action takes there.
        /// </summary>
        private EslServerApiObject EslActionByName(EslImageInfo info, string property, string[] args, string source)
        {
            string name = property.ToUpperInvariant();
            if (!Enum.TryParse("ESL_ACTION_" + name, out ESL_ACTION action) || !Enum.IsDefined(typeof(ESL_ACTION), action))
                return Error("unknown property " + property);
            string[] parameters = args.Length > 0 ? args : null;
            string value = args.Length > 0 ? args[0] : null;
            switch (action)
            {
                case ESL_ACTION.ESL_ACTION_MOVE_TO_BS:
                case ESL_ACTION.ESL_ACTION_REACTIVATE:
                    // The tab passes PANID, LANID, CHANNEL and MAC of the base station picked in
                    // DiscoverBox.
                    var ebs = FindBaseStations(value).FirstOrDefault();
                    if (ebs == null)
                        return Error("base station " + value + " not found");
                    var target = new EbsInfo(ebs);
                    parameters = new string[] { target.PANID, target.LANID, target.CHANNEL.ToString(), target.MAC };
                    break;
                case ESL_ACTION.ESL_ACTION_UPDATE_WAVEFORM:
                    string file = UploadedFile(value);
                    if (file == null)
                        return Error("uploaded file " + value + " not found");
                    parameters = new string[] { file };
                    break;
            }
            var result = DoEslAction(action, info.MAC, parameters);
            if (result.Result == OK)
                EslController.LogUserAction(source, "ESL " + info.MAC + " " + name + (args.Length > 0 ? " " + string.Join("/", args) : ""));
            return result;
        }

        private static EslServerApiObject DoEslAction(ESL_ACTION action, MAC_Address mac, string[] parameters)
        {
            var errors = EslAction.Action(action, new string[] { mac.ToString() }, parameters).Item1;
            if (errors != null && errors.Count > 0)
                return Error(string.Join(", ", errors.Values));
            return Result(OK);
        }

        private static EslServerApiObject NotActive(EslImageInfo info)
        {
            return Error("ESL " + info.MAC + " is not active");
        }

        #endregion ESL

        #region EBS

        public List<EbsInfo> GetBaseStations()
        {
            lock (EslNetworkController.BaseStations)
                return EslNetworkController.BaseStations.Select(ebs => new EbsInfo(ebs)).ToList();
        }

        /// <summary>
        /// Throws when no base station has this MAC or IP address.
        /// </summary>
        public EbsInfo GetEbsInfo(string mac)
        {
            return new EbsInfo(FindBaseStation(mac));
        }

        /// <summary>
        /// Reads one EbsInfo member of one base station; throws when there is none or no such
        /// member, and the services return the message.
        /// </summary>
        public string GetEbsProperty(string mac, string property)
        {
            var member = FindMember(typeof(EbsInfo), property);
            if (member == null)
                throw new ArgumentException("Error: unknown property " + property);
            return member.GetValue(GetEbsInfo(mac))?.ToString() ?? "";
        }

        /// <summary>
        /// The settings of the Base Stations tab: NAME, CHANNEL, PANID and LANID (hex), and
        /// DYNAMIC_POLL_INTERVALS (true/false).
        /// </summary>
        public EslServerApiObject SetEbsProperty(string mac, string property, string value, string source)
        {
            var ebs = FindBaseStations(mac).FirstOrDefault();
            if (ebs == null)
                return Error("base station " + mac + " not found");
            string old;
            try
            {
                switch (Normalize(property))
                {
                    case "NAME":
                    case "LOCALNAME":
                        old = ebs.Name;
                        ebs.Name = value ?? "";
                        break;
                    case "CHANNEL":
                        old = Convert.ToString(ebs.Channel);
                        ebs.Channel = ushort.Parse(value);
                        break;
                    case "PANID":
                        old = ebs.PanId?.ToString("X4");
                        ebs.PanId = Convert.ToUInt16(value, 16);
                        break;
                    case "LANID":
                        old = ebs.LanId?.ToString("X4");
                        ebs.LanId = Convert.ToUInt16(value, 16);
                        break;
                    case "DYNAMICPOLLINTERVALS":
                        old = Convert.ToString(ebs.DynamicPollIntervals);
                        ebs.DynamicPollIntervals = bool.Parse(value);
                        break;
                    default:
                        return Error("unknown property " + property);
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return Error("invalid value '" + value + "' for " + property + ": " + e.Message);
            }
            EbsController.UpdateStatus(ebs, true);
            EslController.LogUserAction(source, "Base station " + Name(ebs) + " " + property + " changed", old, value);
            return Result(OK);
        }

        /// <summary>
        /// time: the seconds the labels get to fetch new data, 0..255 (0 for at once).
        /// </summary>
        public EslServerApiObject ReactivateStart(string mac, string time, string source)
        {
            if (!byte.TryParse(time, out byte seconds))
                return Error("invalid time " + time + ", 0..255 seconds");
            return Reactivate(mac, true, seconds, source);
        }

        public EslServerApiObject ReactivateStop(string mac, string source)
        {
            return Reactivate(mac, false, 0, source);
        }

        /// <summary>
        /// A negative answer is the station's error code (see ReactivateBox). A station answers a
        /// stop with 0, which the library takes for a radio change and reconnects; that answer
        /// then often gets lost (-1) though the station has stopped, so only -2 (firmware without
        /// reactivation) fails a stop.
        /// </summary>
        private EslServerApiObject Reactivate(string mac, bool enable, int time, string source)
        {
            var stations = FindBaseStations(mac);
            if (stations.Count == 0)
                return Error("base station " + mac + " not found");
            var failed = new List<string>();
            foreach (var ebs in stations)
            {
                int result = ebs.ReactivateESLs(enable, time);
                if (enable ? result < 0 : result == -2)
                    failed.Add(Name(ebs) + " (" + result + ")");
                else
                {
                    ebs.Reactivating = enable;
                    EslController.LogUserAction(source, "Base station " + Name(ebs) + (enable ? " reactivation started (" + time + " s)" : " reactivation stopped"));
                }
            }
            return failed.Count == 0 ? Result(OK) : Error("reactivation failed on " + string.Join(", ", failed));
        }

        public EslServerApiObject ResetEbs(string mac, string source)
        {
            var stations = FindBaseStations(mac);
            if (stations.Count == 0)
                return Error("base station " + mac + " not found");
            foreach (var ebs in stations)
            {
                ebs.SendReset();
                EbsController.UpdateStatus(ebs, false);
                EslController.LogUserAction(source, "Base station " + Name(ebs) + " reset");
            }
            return Result(OK);
        }

        /// <summary>
        /// Adds a base station as the Add button of the Base Stations tab does: an address that is
        /// already listed is reset instead, and a TBS1000 is added once, without address. The
        /// station tells its MAC itself; mac only names it in the log.
        /// </summary>
        public EslServerApiObject AddEbs(string mac, string ip, string port, string variant, string source)
        {
            if (!Enum.TryParse(variant, true, out EslBaseStationVariant model) || model == EslBaseStationVariant.UNKNOWN || !Enum.IsDefined(typeof(EslBaseStationVariant), model))
                return Error("unknown base station model " + variant);
            if (model == EslBaseStationVariant.TBS1000)
            {
                lock (EslNetworkController.BaseStations)
                    if (EslNetworkController.BaseStations.Exists(b => b.Variant == EslBaseStationVariant.TBS1000))
                        return Error("TBS1000 already added");
                EbsController.AddLargeStoreBaseStation();
                EslController.LogUserAction(source, "Base station " + mac + " (TBS1000) added");
                return Result(OK);
            }
            if (!IPAddress.TryParse(ip, out IPAddress address))
                return Error("invalid IP address " + ip);
            if (!ushort.TryParse(port, out ushort portNumber))
                return Error("invalid port " + port);

            var ebs = EslNetworkController.FindBaseStation(address);
            if (ebs != null)
            {
                ebs.SendReset();
                EbsController.UpdateStatus(ebs, false);
                EslController.LogUserAction(source, "Base station " + address + " already added, reset");
                return Result(OK);
            }
            EbsController.AddBaseStation(address, portNumber, model);
            EslController.LogUserAction(source, "Base station " + mac + " added (" + address + ":" + portNumber + " " + model + ")");
            return Result(OK);
        }

        public EslServerApiObject RemoveEbs(string mac, string source)
        {
            var ebs = FindBaseStations(mac).FirstOrDefault();
            if (ebs == null)
                return Error("base station " + mac + " not found");
            EbsController.RemoveBaseStation(ebs);
            EslController.LogUserAction(source, "Base station " + Name(ebs) + " removed");
            return Result(OK);
        }

        /// <summary>
        /// Starts the firmware update of one base station with a file given to Upload/{filename}
        /// before; the station reports its progress in its FirmwareUpdateStatus and the log.
        /// </summary>
        public EslServerApiObject EbsFirmwareUpdate(string mac, string filename, string source)
        {
            var ebs = FindBaseStations(mac).FirstOrDefault();
            if (ebs == null)
                return Error("base station " + mac + " not found");
            string file = UploadedFile(filename);
            if (file == null)
                return Error("uploaded file " + filename + " not found");
            ebs.BeginFirmwareUpdate(file, null);
            EslController.LogUserAction(source, "Base station " + Name(ebs) + " firmware update with " + filename);
            return Result(OK);
        }

        /// <summary>
        /// One discovery round on the local networks.
        /// </summary>
        public List<EbsInfo> SingularDiscoverBaseStations()
        {
            return EBSfinder.Discover().Select(board => new EbsInfo(board)).ToList();
        }

        public List<EbsInfo> DiscoverEbs()
        {
            return SingularDiscoverBaseStations();
        }

        #endregion EBS

        #region Server

        /// <summary>
        /// action is target:name, where a name alone means Server:name. The server actions are
        /// BALANCE_ESLS, REFRESH_ESLS and UPDATE_ESLS/{true|false}; the last makes the images of
        /// all labels again, forced with true.
        /// </summary>
        public EslServerApiObject ExecuteAction(string action, string param)
        {
            if (!action.Contains(":"))
                action = "Server:" + action;
            int colon = action.IndexOf(':');
            string target = action.Substring(0, colon);
            string name = action.Substring(colon + 1).ToUpperInvariant();
            if (target.Equals("Server", StringComparison.OrdinalIgnoreCase))
            {
                switch (name)
                {
                    case "BALANCE_ESLS":
                        return BalanceEsls("WebService");
                    case "REFRESH_ESLS":
                        return RefreshEsls("WebService");
                    case "UPDATE_ESLS":
                        if (!string.IsNullOrEmpty(param) && !bool.TryParse(param, out _))
                            return Error("invalid parameter " + param + ", true or false");
                        return UpdateImages(!string.IsNullOrEmpty(param) && bool.Parse(param), "WebService");
                }
            }
            return Error("unknown action " + action);
        }

        /// <summary>
        /// Spreads the labels over the base stations, as Balance now on the ESLs tab does.
        /// </summary>
        public EslServerApiObject BalanceEsls(string source)
        {
            if (!EslNetworkController.TryBalanceLabels(10))
                return Error("balancing not started: it needs two connected base stations with labels, and none in the last 10 minutes");
            EslController.LogUserAction(source, "Balancing ESLs started");
            return Result(OK);
        }

        public EslServerApiObject RefreshEsls(string source)
        {
            return UpdateImages(false, source);
        }

        private EslServerApiObject UpdateImages(bool force, string source)
        {
            var labels = KnownEsls();
            foreach (var info in labels)
                EslImageUpdater.RefreshImage(info, force);
            EslController.LogUserAction(source, "Images of " + labels.Count + " ESLs refreshed" + (force ? " (forced)" : ""));
            return Result(OK);
        }

        #endregion Server

        #region Products

        /// <summary>
        /// The product's rows, in a table of the product table's columns; null when none.
        /// </summary>
        public DataTable GetProduct(string article)
        {
            var rows = DatabaseHelper.GetProductData(article, false);
            if (rows == null || rows.Count == 0)
                return null;
            var table = rows[0].Table.Clone();
            foreach (var row in rows)
                table.ImportRow(row);
            return table;
        }

        /// <summary>
        /// Sets one field (a column name or index, as Products/{article}/{field} reads it) of the
        /// product's rows.
        /// </summary>
        public string ChangeProduct(string article, string field, string value)
        {
            var table = DatabaseHelper.ProductTable;
            if (ProductsReadOnly() != null)
                return "Error: " + ProductsReadOnly();
            lock (table)
            {
                var rows = ProductRows(table, article);
                if (rows.Count == 0)
                    return "Error: product " + article + " not found";
                DataColumn column = table.Columns.Contains(field) ? table.Columns[field]
                    : int.TryParse(field, out int index) && index >= 0 && index < table.Columns.Count ? table.Columns[index] : null;
                if (column == null)
                    return "Error: unknown field " + field;
                string old = rows[0][column].ToString();
                try
                {
                    foreach (var row in rows)
                    {
                        row.BeginEdit();
                        row[column] = value;
                    }
                }
                catch (ArgumentException e)
                {
                    // A value the column's type does not take leaves every row as it was.
                    foreach (var row in rows)
                        row.CancelEdit();
                    return "Error: " + e.Message;
                }
                foreach (var row in rows)
                    row.EndEdit();
                SaveProducts();
                EslController.LogUserAction("WebService", "Product " + article + " " + column.ColumnName + " changed", old, value);
            }
            return OK;
        }

        /// <summary>
        /// Adds the products of the table, and replaces those whose ID is there already.
        /// </summary>
        public EslServerApiObject PostProducts(DataTable products)
        {
            return ChangeProducts(products, true, true, "added");
        }

        /// <summary>
        /// Replaces the products of the table whose ID is there already; others are not added.
        /// </summary>
        public EslServerApiObject PutProducts(DataTable products)
        {
            return ChangeProducts(products, true, false, "changed");
        }

        /// <summary>
        /// Deletes the products whose ID is in the table; only the ID column is needed.
        /// </summary>
        public EslServerApiObject DeleteProducts(DataTable products)
        {
            return ChangeProducts(products, false, false, "deleted");
        }

        public EslServerApiObject DeleteProduct(string article)
        {
            var table = DatabaseHelper.ProductTable;
            if (ProductsReadOnly() != null)
                return Error(ProductsReadOnly());
            lock (table)
            {
                var rows = ProductRows(table, article);
                if (rows.Count == 0)
                    return Error("product " + article + " not found");
                foreach (var row in rows)
                    row.Delete();
                SaveProducts();
            }
            EslController.LogUserAction("WebService", "Product " + article + " deleted");
            return Result(OK);
        }

        /// <summary>
        /// Copies (replace) or deletes the rows of the product table that have the IDs of the
        /// given rows, and adds the rows not found when add is set. Columns are matched by name;
        /// others are left out.
        /// </summary>
        private EslServerApiObject ChangeProducts(DataTable products, bool replace, bool add, string done)
        {
            var table = DatabaseHelper.ProductTable;
            string idField = DatabaseHelper.IdField;
            if (ProductsReadOnly() != null)
                return Error(ProductsReadOnly());
            if (string.IsNullOrEmpty(idField) || products == null || !products.Columns.Contains(idField))
                return Error("the products have no " + idField + " column");
            var changed = new List<string>();
            var missing = new List<string>();
            var failed = new List<string>();
            lock (table)
            {
                foreach (DataRow product in products.Rows)
                {
                    string id = product[idField].ToString();
                    var rows = ProductRows(table, id);
                    if (rows.Count == 0 && !add)
                    {
                        missing.Add(id);
                        continue;
                    }
                    try
                    {
                        if (rows.Count == 0)
                        {
                            var row = table.NewRow();
                            CopyProduct(product, row);
                            table.Rows.Add(row);
                        }
                        foreach (var row in rows)
                        {
                            if (replace)
                            {
                                // A value a column's type does not take undoes the whole row.
                                row.BeginEdit();
                                try
                                {
                                    CopyProduct(product, row);
                                }
                                catch (ArgumentException)
                                {
                                    row.CancelEdit();
                                    throw;
                                }
                                row.EndEdit();
                            }
                            else
                                row.Delete();
                        }
                        changed.Add(id);
                    }
                    catch (ArgumentException e)
                    {
                        failed.Add(id + " (" + e.Message + ")");
                    }
                }
                if (changed.Count > 0)
                    SaveProducts();
            }
            if (changed.Count > 0)
                EslController.LogUserAction("WebService", "Products " + done + ": " + string.Join(", ", changed));
            string result = changed.Count + " " + done + (missing.Count > 0 ? ", not found: " + string.Join(", ", missing) : "");
            return failed.Count > 0 ? Error(result + ", failed: " + string.Join(", ", failed)) : Result(result);
        }

        private static void CopyProduct(DataRow from, DataRow to)
        {
            foreach (DataColumn column in from.Table.Columns)
            {
                if (to.Table.Columns.Contains(column.ColumnName))
                    to[column.ColumnName] = from[column];
            }
        }

        private static List<DataRow> ProductRows(DataTable table, string article)
        {
            string idField = DatabaseHelper.IdField;
            if (string.IsNullOrEmpty(idField) || !table.Columns.Contains(idField))
                return new List<DataRow>();
            return table.Rows.Cast<DataRow>()
                .Where(row => row.RowState != DataRowState.Deleted && row[idField].ToString().Trim() == article).ToList();
        }

        /// <summary>
        /// Writes the changes to the product source; the product index and the Data tab follow.
        /// </summary>
        private static void SaveProducts()
        {
            DatabaseHelper.SaveData();
        }

        /// <summary>
        /// An SQL product table is not written when it is public or only the linked products are
        /// loaded (as DatabaseHelper.SaveData has it); the reason, or null when it may be changed.
        /// </summary>
        private static string ProductsReadOnly()
        {
            var settings = Mivanix.EslControl.Properties.Settings.Default;
            if (settings.DbFormat > 0 && (settings.ReadOnlyProductTable || settings.LoadOnlyLinkedProducts))
                return "the product table is read-only";
            return null;
        }

        #endregion Products

        #region Links

        /// <summary>
        /// The links of the labels named by mac_or_id; null for all links.
        /// </summary>
        public List<EslLink> GetLink(string mac_or_id)
        {
            var index = DatabaseHelper.IndexedLinksByMac;
            if (index == null)
                return new List<EslLink>();
            lock (index)
            {
                var all = index.Values.SelectMany(links => links);
                if (mac_or_id == null || IsAll(mac_or_id))
                    return all.ToList();
                var mac = new MAC_Address(mac_or_id);
                if (mac.IsValid)
                    return index.TryGetValue(mac.Int64, out List<EslLink> links) ? links.ToList() : new List<EslLink>();
                return all.Where(link => link.UniqueId == mac_or_id).ToList();
            }
        }

        public EslServerApiObject DeleteLink(string mac_or_id)
        {
            return Unlink(mac_or_id, "WebService");
        }

        private EslServerApiObject Unlink(string mac_or_id, string source)
        {
            var links = GetLink(mac_or_id);
            if (links.Count == 0)
                return Error("no link found for " + mac_or_id);
            EslLink.LinkEsls(links, true);
            EslController.LogUserAction(source, "Unlinked " + string.Join(", ", links.Select(link => link.MAC + " (" + link.UniqueId + ")")));
            return Result(OK);
        }

        /// <summary>
        /// Links a label to a product, as the Link box does; the label need not have reported
        /// yet. Its image follows from the link.
        /// </summary>
        public EslServerApiObject AddLink(string mac, string id, string source)
        {
            var address = new MAC_Address(mac);
            if (!address.IsValid)
                return Error("invalid MAC " + mac);
            if (string.IsNullOrEmpty(id))
                return Error("no product ID");
            var rows = DatabaseHelper.GetProductData(id, false);
            if (rows == null || rows.Count == 0)
                return Error("product " + id + " not found");
            var info = FindEsl(address);
            EslVariant variant = info != null ? info.Variant : EslNetworkController.EslVariantByAddress(address);
            EslLink.LinkEsl(id, variant == EslVariant.UNKNOWN ? (EslVariant?)null : variant, address, null, false);
            EslController.LogUserAction(source, "Linked " + address + " to " + id);
            return Result(OK);
        }

        #endregion Links

        #region Files

        /// <summary>
        /// Stores a file under UploadFolder. The name must be a plain file name, below 255
        /// characters; an existing file of that name is replaced.
        /// </summary>
        public EslServerApiObject FileUpload(string filename, Stream stream)
        {
            if (!IsPlainFileName(filename))
                return Error("invalid file name " + filename);
            Directory.CreateDirectory(UploadFolder);
            long length;
            using (var file = File.Create(Path.Combine(UploadFolder, filename)))
            {
                stream.CopyTo(file);
                length = file.Length;
            }
            EslController.LogUserAction("WebService", "File " + filename + " uploaded (" + length + " bytes)");
            return Result(OK);
        }

        public EslServerApiObject FileRemove(string filename)
        {
            string file = UploadedFile(filename);
            if (file == null)
                return Error("uploaded file " + filename + " not found");
            File.Delete(file);
            EslController.LogUserAction("WebService", "File " + filename + " removed");
            return Result(OK);
        }

        public EslServerApiObject FileRemoveAll()
        {
            int count = 0;
            if (Directory.Exists(UploadFolder))
            {
                foreach (string file in Directory.GetFiles(UploadFolder))
                {
                    File.Delete(file);
                    count++;
                }
            }
            EslController.LogUserAction("WebService", count + " uploaded files removed");
            return Result(OK);
        }

        /// <summary>
        /// The full path of an uploaded file; null when there is none of that name.
        /// </summary>
        private static string UploadedFile(string filename)
        {
            if (!IsPlainFileName(filename))
                return null;
            string file = Path.Combine(UploadFolder, filename);
            return File.Exists(file) ? file : null;
        }

        private static bool IsPlainFileName(string filename)
        {
            return !string.IsNullOrEmpty(filename) && filename.Length < 255 && filename != "." && filename != ".."
                && filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && filename.IndexOfAny(new[] { '/', '\\', ':' }) < 0;
        }

        #endregion Files

        #region Lookup

        private static bool IsAll(string name)
        {
            return name == "*" || string.Equals(name, "xxx", StringComparison.OrdinalIgnoreCase);
        }

        private static List<EslImageInfo> KnownEsls()
        {
            return EslImageUpdater.EslList.List.Values.ToList();
        }

        private static EslImageInfo FindEsl(MAC_Address mac)
        {
            if (!mac.IsValid || !EslImageUpdater.EslList.ContainsKey(mac))
                return null;
            return EslImageUpdater.EslList.GetItem(mac);
        }

        /// <summary>
        /// A MAC names that label, a product ID every label linked to it, and * / xxx every known
        /// label.
        /// </summary>
        private List<MAC_Address> FindEslMacs(string mac_or_id)
        {
            if (IsAll(mac_or_id))
                return KnownEsls().Select(info => info.MAC).ToList();
            var mac = new MAC_Address(mac_or_id);
            if (mac.IsValid)
                return new List<MAC_Address> { mac };
            // A label with several layers has a link per layer.
            return GetLink(mac_or_id).Select(link => link.MAC).GroupBy(link => link.Int64).Select(macs => macs.First()).ToList();
        }

        private List<EslLink> LinksOf(MAC_Address mac)
        {
            return GetLink(mac.ToString());
        }

        /// <summary>
        /// A base station by its MAC (12 or 16 hex digits, separators allowed) or IP address, or
        /// all for * / xxx.
        /// </summary>
        private static List<EslBaseStation> FindBaseStations(string name)
        {
            lock (EslNetworkController.BaseStations)
            {
                if (name == null)
                    return new List<EslBaseStation>();
                if (IsAll(name))
                    return EslNetworkController.BaseStations.ToList();
                var mac = new MAC_Address(name);
                var found = EslNetworkController.BaseStations.Where(ebs => ebs.MAC != null && mac.Int64 != 0 && ebs.MAC.Int64 == mac.Int64).ToList();
                if (found.Count == 0 && name.Contains(".") && IPAddress.TryParse(name, out IPAddress ip))
                    found = EslNetworkController.BaseStations.Where(ebs => ip.Equals(ebs.IpAddress)).ToList();
                return found;
            }
        }

        private static EslBaseStation FindBaseStation(string mac)
        {
            return FindBaseStations(mac).FirstOrDefault() ?? throw new ArgumentException("Error: base station " + mac + " not found");
        }

        private static string Name(EslBaseStation ebs)
        {
            return ebs.MAC?.ToHex48String() ?? ebs.IpAddress?.ToString();
        }

        /// <summary>
        /// The [DataMember] property whose name equals name, ignoring case and underscores.
        /// </summary>
        private static PropertyInfo FindMember(Type type, string name)
        {
            string wanted = Normalize(name);
            return type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(DataMemberAttribute), false) && Normalize(p.Name) == wanted);
        }

        private static string Normalize(string name)
        {
            return (name ?? "").Replace("_", "").ToUpperInvariant();
        }

        private static T ParseEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        #endregion Lookup

        private static EslServerApiObject Result(string text)
        {
            return new EslServerApiObject { Result = text };
        }

        private static EslServerApiObject Error(string text)
        {
            return Result("Error: " + text);
        }

        /// <summary>
        /// The ESLS routes answer one result per label, so each says which label it is for.
        /// </summary>
        private static EslServerApiObject PerEsl(MAC_Address mac, EslServerApiObject result)
        {
            return Result(mac + ": " + result.Result);
        }
    }
}
