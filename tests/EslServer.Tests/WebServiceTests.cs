/*
 * Runs the program's REST web service against a temporary CSV product file, one label template and
 * a test base station on the loopback address, then drives it over HTTP the way a client would.
 * WebServiceFixture builds this once for the whole WebServiceTests class. It writes the data,
 * points the global Settings at it, starts the service, adds the station and waits until the label
 * is known, and Dispose undoes those steps. The tests share that one live setup, so each puts back
 * what it changes, such as the reply format or a removed station. Replies are read as raw text, as
 * JSON, or as the Result field of a reply object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mivanix.EslControl;
using MivanixEslControl.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

using Settings = Mivanix.EslControl.Properties.Settings;

namespace EslServer.Tests
{
    /// <summary>
    /// The web service as the program starts it (EslWebService.Start with the settings), a
    /// stand-in base station with one EE290 label, and product data from a CSV file.
    /// </summary>
    public sealed class WebServiceFixture : IDisposable
    {
        public const string Label = "B1600001";
        public const string Station = "3889DC0000AA";
        /// <summary>
        /// Ebs starts with one label given in long form. 3889DC0001600001 is the same address as
        /// Label, B1600001, so the station reports the label the tests use.
        /// </summary>
        public readonly StandInBaseStation Ebs = new StandInBaseStation("--labels", "3889DC0001600001");
        /// <summary>
        /// A fresh folder per fixture keeps the CSV, templates and uploads apart from other runs,
        /// and Dispose deletes it.
        /// </summary>
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "eslweb-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This port is for the web service (WebServicePort below). The station listens on its own
        /// Ebs.Port.
        /// </summary>
        public readonly int Port = StandInBaseStation.FreePort();

        public WebServiceFixture()
        {
            Directory.CreateDirectory(DataFolder);
            // Two products with decimal commas and ';' separators. The settings below describe
            // this layout column by column, so a change in column order here needs the field
            // numbers changed too.
            File.WriteAllLines(Path.Combine(DataFolder, "products.csv"), new[]
            {
                "ID;BARCODE;DESCRIPTION;GROUP;FROMPRICE;SELLPRICE;DISCOUNT",
                "1001;8712345678906;Apple juice 1L;Drinks;2,49;1,99;20",
                "1002;8712345678913;Orange juice 1L;Drinks;2,59;2,09;0",
            });
            // Settings.Default is process-wide and is changed in place here. Dispose calls Reload
            // to drop these values after the class's tests.
            var settings = Settings.Default;
            settings.DbFormat = 0;
            settings.InputFolder = DataFolder;
            settings.OutputFolder = DataFolder;
            settings.CsvExtensions = ".csv";
            settings.FieldSeparator = ';';
            settings.DecimalSymbol = ',';
            settings.IdFieldNr = 0;
            settings.BarcodeFieldNr = 1;
            settings.DescriptionFieldNr = 2;
            settings.GroupFieldNr = 3;
            settings.FromPriceFieldNr = 4;
            settings.SellPriceFieldNr = 5;
            settings.DiscountFieldNr = 6;
            // With this off, both products are loaded although no label is linked, and the product
            // reads below expect 1001 and 1002 before any link exists.
            settings.LoadOnlyLinkedProducts = false;
            DatabaseHelper.Start();

            // One template, for EE29x labels: the product's description (field 2).
            settings.TemplateFolder = DataFolder;
            settings.ImageFolder = Path.Combine(DataFolder, "images");
            string templates = Path.Combine(DataFolder, "labels.xml");
            // The one 296 by 128 template has a single text box filling the top 64 rows that
            // shrinks its text to fit. It is saved to labels.xml, read back through EslImgLayout
            // and passed with true to SaveTemplateSelectionFile.
            EslImgLayout.SaveTemplates(templates, new List<EslTemplate> { new EslTemplate { Name = "Product_1", Variant = "V", Width = 296, Height = 128,
                Objects = { new EslImgLayout.EslObject { X = 0, Y = 0, Width = 296, Height = 64, Text = new EslImgLayout.TextPart { Content = "{2}", ShrinkToFit = 1 } } } } });
            Template.SaveTemplateSelectionFile(new List<(EslTemplate, bool)> { (new EslImgLayout(templates).Templates[0], true) });

            settings.WebServiceEnabled = true;
            settings.WebServicePort = Port;
            // Starts with JSON replies. WebServicePort above fixes the port that Url also uses.
            Start(false);

            // The station is added only after the service is open. The constructor then blocks in
            // WaitForLabel, so every test begins with the label known.
            EbsController.AddBaseStation(IPAddress.Loopback, (ushort)Ebs.Port, EslBaseStationVariant.EBS30);
            WaitForLabel();
        }

        /// <summary>
        /// Until the station is connected and reports the label.
        /// </summary>
        public void WaitForLabel()
        {
            // Polls one condition built from both sides. The test station must report that it is
            // connected, configured and associated. The program must see the station connected
            // with exactly one label and hold an Esl object for Label. Each poll asks the station
            // for its status afresh.
            StandInBaseStation.WaitFor(() => Ebs.Inspect("status").Contains("connected=1 configured=1") && Ebs.Inspect("status").Contains("state=associated")
                && EslNetworkController.FindBaseStation(new MAC_Address(Station)) is EslBaseStation ebs && ebs.Connected && ebs.Count == 1
                && EslImageUpdater.EslList.ContainsKey(new MAC_Address(Label)) && EslImageUpdater.EslList.GetItem(new MAC_Address(Label)).Esl != null, "the label to report");
        }

        /// <summary>
        /// (Re)starts the service, with XML or JSON replies.
        /// </summary>
        public void Start(bool xml)
        {
            // The format flag must be set before EslWebService.Start for the new host to use it.
            // The assertion stops a test at once if the host did not reach the Opened state.
            Settings.Default.WebServiceProtocolXml = xml;
            EslWebService.Start();
            Assert.Equal("Opened", EslWebService.State());
        }

        public string Url(string route)
        {
            // An empty route, as ServerInfoAndLabelReads uses, ends the address with the slash
            // after the port.
            return "http://localhost:" + Port + "/" + route;
        }

        /// <summary>
        /// One request; an HTTP error status gives "HTTP nnn". Bodies go as text/plain: Mono's
        /// web host fails on an empty JSON body.
        /// </summary>
        public string Call(string method, string route, string body = null)
        {
            // A new WebClient per call, disposed after its one request. UTF-8 applies both to the
            // body sent and to the reply as decoded text.
            using (var client = new WebClient() { Encoding = Encoding.UTF8 })
            {
                try
                {
                    // GET sends no body. Every other method goes through UploadString with its
                    // name, so POST, PUT and DELETE share the path below, and a null body is sent
                    // as an empty one.
                    if (method == "GET")
                        return client.DownloadString(Url(route));
                    client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    return client.UploadString(Url(route), method, body ?? "");
                }
                catch (WebException e) when (e.Response is HttpWebResponse response)
                {
                    // Only failures carrying an HTTP response become text; a 404, for example,
                    // gives "HTTP 404". Errors without a response, such as a refused connection,
                    // still throw.
                    return "HTTP " + (int)response.StatusCode;
                }
            }
        }

        public JToken Json(string method, string route, string body = null)
        {
            // Throws if the reply is not JSON, and that includes the "HTTP nnn" text from Call.
            return JToken.Parse(Call(method, route, body));
        }

        /// <summary>
        /// The Result of an EslServerApiObject reply.
        /// </summary>
        public string Result(string method, string route, string body = null)
        {
            // The cast gives null when the reply object has no Result. Indexing by name throws if
            // the reply is a JSON array.
            return (string)Json(method, route, body)["Result"];
        }

        public void Dispose()
        {
            // Teardown runs in reverse of the constructor: service off, station removed from the
            // program, test station closed, settings reloaded, folder deleted.
            EslWebService.Stop();
            var station = EslNetworkController.FindBaseStation(new MAC_Address(Station));
            // The station may already be gone, for instance if BaseStationReadsAndActions stopped
            // between its DELETE and its ADD.
            if (station != null)
                EbsController.RemoveBaseStation(station);
            Ebs.Dispose();
            // Reload drops every in-memory change the constructor made to Settings.Default without
            // saving any of them.
            Settings.Default.Reload();
            try
            {
                // A file still held open must not fail the teardown, so an IOException leaves the
                // folder behind.
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// The REST service as a client sees it: the routes of ServiceJson (and once ServiceXml) on
    /// the host EslWebService starts, working through EslService on the program's labels, base
    /// stations, products, links and files.
    /// </summary>
    public class WebServiceTests : IClassFixture<WebServiceFixture>
    {
        /// <summary>
        /// xUnit makes a new WebServiceTests for each test but passes the same WebServiceFixture,
        /// so labels, links and products carry over between tests.
        /// </summary>
        private readonly WebServiceFixture web;

        public WebServiceTests(WebServiceFixture fixture)
        {
            web = fixture;
        }

        /// <summary>How many base station commands of this name the stand-in received.</summary>
        private int Count(string command) => int.Parse(web.Ebs.Value("commands ", command) ?? "0");

        [Fact]
        public void ServerInfoAndLabelReads()
        {
            // The root route returns a four-element array whose first entry names the listening
            // port.
            var info = web.Json("GET", "");
            Assert.Equal(4, info.Count());
            Assert.Contains("(port " + web.Port + ")", (string)info[0]);

            // ESL lists every label. ESL/{mac} and ESLS/{mac} each give a one-element list, and
            // ESL/{mac}/MAC gives a reply object whose Result is the address in short form.
            Assert.Contains(web.Json("GET", "ESL"), esl => (string)esl["MAC"] == WebServiceFixture.Label);
            Assert.Equal(WebServiceFixture.Label, (string)web.Json("GET", "ESL/" + WebServiceFixture.Label).Single()["MAC"]);
            Assert.Equal(WebServiceFixture.Label, (string)web.Json("GET", "ESLS/" + WebServiceFixture.Label).Single()["MAC"]);
            Assert.Equal(WebServiceFixture.Label, web.Result("GET", "ESL/" + WebServiceFixture.Label + "/MAC"));
        }

        [Fact]
        public void XmlServiceAnswersInXml()
        {
            try
            {
                // Switching to XML restarts the shared service. The finally switches back, so
                // later tests, which parse JSON, don't get XML replies.
                web.Start(true);
                string reply = web.Call("GET", "ESL/" + WebServiceFixture.Label + "/MAC");
                Assert.Contains("<EslServerApiObject", reply);
                Assert.Contains("<Result>" + WebServiceFixture.Label + "</Result>", reply);
            }
            finally
            {
                web.Start(false);
            }
        }

        [Fact]
        public void SettingReachesTheLabelAndUnlinkRemovesTheLink()
        {
            // Poll interval 2 (seconds) is INFO tag 04 with 0002, which the stand-in's label then
            // holds and polls by.
            Assert.Equal("OK", web.Result("POST", "ESL/" + WebServiceFixture.Label + "/PollInterval/2"));
            StandInBaseStation.WaitFor(() => web.Ebs.Inspect("status").Contains(",04:0002,"), "the label to get the poll interval");

            // Each link change is awaited by polling the link list rather than checked once. The
            // link is made twice, so that both ways of unlinking (DELETE .../LINK and POST
            // .../UNLINK) start from a linked label.
            Assert.Equal("OK", web.Result("POST", "Links/" + WebServiceFixture.Label + "/1001"));
            StandInBaseStation.WaitFor(() => web.Json("GET", "Links/" + WebServiceFixture.Label).Any(), "the link");
            Assert.Equal("OK", web.Result("DELETE", "ESL/" + WebServiceFixture.Label + "/LINK"));
            StandInBaseStation.WaitFor(() => !web.Json("GET", "Links/" + WebServiceFixture.Label).Any(), "the link to go");

            Assert.Equal("OK", web.Result("POST", "Links/" + WebServiceFixture.Label + "/1001"));
            StandInBaseStation.WaitFor(() => web.Json("GET", "Links/" + WebServiceFixture.Label).Any(), "the link");
            Assert.Equal("OK", web.Result("POST", "ESL/" + WebServiceFixture.Label + "/UNLINK"));
            StandInBaseStation.WaitFor(() => !web.Json("GET", "Links/" + WebServiceFixture.Label).Any(), "the link to go");
        }

        [Fact]
        public void BaseStationReadsAndActions()
        {
            string station = "EBS/" + WebServiceFixture.Station;
            // The station list shows MACs in dotted form, so Station, 3889DC0000AA, appears as
            // 38.89.DC.00.00.AA.
            Assert.Contains(web.Json("GET", "EBS"), ebs => (string)ebs["MAC"] == "38.89.DC.00.00.AA");
            Assert.Equal("127.0.0.1", (string)web.Json("GET", station)["IP"]);
            // The PORT route replies with a bare JSON string, hence the cast without ["Result"].
            Assert.Equal(web.Ebs.Port.ToString(), (string)web.Json("GET", station + "/PORT"));

            // ACTIVATE is counted as a difference because the station counts commands for the
            // whole fixture. Start and stop are each expected to send one ACTIVATE, hence the +2.
            int activations = Count("ACTIVATE");
            Assert.Equal("OK", web.Result("POST", station + "/REACTIVATE_START/10"));
            Assert.Equal("OK", web.Result("POST", station + "/REACTIVATE_STOP"));
            Assert.Equal(activations + 2, Count("ACTIVATE"));

            int resets = Count("RESET");
            Assert.Equal("OK", web.Result("POST", station + "/RESET"));
            // The RESET is polled for rather than counted at once. WaitForLabel then waits until
            // the station is connected and reports the label again before the next step.
            StandInBaseStation.WaitFor(() => Count("RESET") == resets + 1, "the reset");
            web.WaitForLabel();

            // Removed and added again, the station and its label come back.
            Assert.Equal("OK", web.Result("DELETE", station));
            // After DELETE the program no longer lists the station. ADD takes IP, port and variant
            // in the route, and the WaitForLabel after it leaves the fixture as the next test
            // expects.
            Assert.DoesNotContain(web.Json("GET", "EBS"), ebs => (string)ebs["MAC"] == "38.89.DC.00.00.AA");
            Assert.Equal("OK", web.Result("POST", station + "/ADD/127.0.0.1/" + web.Ebs.Port + "/EBS30"));
            web.WaitForLabel();
        }

        [Fact]
        public void ProductsAreReadAddedChangedAndDeleted()
        {
            // Field names come from DatabaseHelper rather than literals, so the checks follow
            // whatever names the CSV header gives them.
            string id = DatabaseHelper.IdField;
            string description = DatabaseHelper.DescriptionField;
            Assert.Contains(web.Json("GET", "Products"), product => (string)product[id] == "1001");
            Assert.Equal("1001", (string)web.Json("GET", "Products/1001").Single()[id]);
            Assert.Equal("Apple juice 1L", (string)web.Json("GET", "Products/1001/" + description));

            // POST adds, PUT changes and DELETE removes the rows of a Body table. Each Result
            // counts the rows handled, as in "1 added".
            Assert.Equal("1 added", web.Result("POST", "Products", Body("1003", "Pear juice 1L")));
            Assert.Equal("Pear juice 1L", (string)web.Json("GET", "Products/1003/" + description));
            Assert.Equal("1 changed", web.Result("PUT", "Products", Body("1003", "Pear juice 0,5L")));
            Assert.Equal("Pear juice 0,5L", (string)web.Json("GET", "Products/1003/" + description));
            // Mono's web host hands a DELETE no body, so this one goes to ServiceJson directly.
            Assert.Equal("1 deleted", new ServiceJson().DeleteProducts(new MemoryStream(Encoding.UTF8.GetBytes(Body("1003", null)))).Result);
            // GetProductData reads DatabaseHelper directly, showing that the delete reached the
            // product data and not just the reply.
            Assert.Empty(DatabaseHelper.GetProductData("1003", false));

            // A single product can also be deleted by the ID in the route, with a plain OK result.
            Assert.Equal("OK", web.Result("DELETE", "Products/1002"));
            Assert.Empty(DatabaseHelper.GetProductData("1002", false));
        }

        [Fact]
        public void PutChangesOnlyProductsThatExist()
        {
            // PUT leaves an unknown ID out rather than adding it, and names it in the result.
            Assert.Equal("0 changed, not found: 1009", web.Result("PUT", "Products", Body("1009", "Plum juice 1L")));
            Assert.Empty(DatabaseHelper.GetProductData("1009", false));
        }

        /// <summary>
        /// A products body as a client makes it: the product table's columns, one row.
        /// </summary>
        private static string Body(string article, string description)
        {
            // Clone copies the product table's columns without its rows, so the body carries every
            // column. JsonConvert writes the table as an array with one object per row.
            var table = DatabaseHelper.ProductTable.Clone();
            var row = table.NewRow();
            row[DatabaseHelper.IdField] = article;
            // A null description becomes DBNull, written as JSON null. The direct delete in
            // ProductsAreReadAddedChangedAndDeleted passes null here.
            row[DatabaseHelper.DescriptionField] = (object)description ?? DBNull.Value;
            table.Rows.Add(row);
            return Newtonsoft.Json.JsonConvert.SerializeObject(table);
        }

        [Fact]
        public void LinkGivesTheLabelItsProduct()
        {
            Assert.Equal("OK", web.Result("POST", "Links/" + WebServiceFixture.Label + "/1001"));
            // Links lists every link with its product's UniqueId. Links/1001 selects by product,
            // while the other tests use the same position for a label address.
            StandInBaseStation.WaitFor(() => web.Json("GET", "Links").Any(link => (string)link["UniqueId"] == "1001"), "the link");
            Assert.Single(web.Json("GET", "Links/1001"));
            // The label takes the product's ID and its description from the CSV, and its
            // ImageStatus becomes Completed. The three are polled together because they change
            // after the link.
            StandInBaseStation.WaitFor(() => web.Result("GET", "ESL/" + WebServiceFixture.Label + "/Id") == "1001"
                && web.Result("GET", "ESL/" + WebServiceFixture.Label + "/Note") == "Apple juice 1L"
                && web.Result("GET", "ESL/" + WebServiceFixture.Label + "/ImageStatus") == "Completed", "the label's image");
            // The station's own status must also show a complete image for the label's long
            // address.
            Assert.Contains(web.Ebs.Inspect("status").Split('\n'), line => line.StartsWith("image mac=3889DC0001600001 ") && line.Contains(" complete=1 "));

            // Deleting by product ID removes the label's link too, which is checked through the
            // label's link list.
            Assert.Equal("OK", web.Result("DELETE", "Links/1001"));
            StandInBaseStation.WaitFor(() => !web.Json("GET", "Links/" + WebServiceFixture.Label).Any(), "the link to go");
        }

        [Fact]
        public void LogsUploadsAndFirmwareUpdate()
        {
            // Each log route only has to return valid JSON, since Json throws otherwise.
            foreach (var log in new[] { "EventLog", "ChangeLog", "LogMessages", "LabelStatus", "BaseStationStatus" })
                web.Json("GET", "Logs/" + log);

            // EE290 label firmware as Intel hex: 32 bytes at 0x0800 and the version at 0x0890.
            string hex = string.Join("\n", Record(4, 0, 0, 0), Record(0, 0x0800, new byte[32]),
                Record(0, 0x0890, Encoding.ASCII.GetBytes("IEVV0065")), Record(1, 0));
            // The upload route stores the body under EslService.UploadFolder, with the name taken
            // from the route.
            Assert.Equal("OK", web.Result("POST", "Upload/label.hex", hex));
            Assert.True(File.Exists(Path.Combine(EslService.UploadFolder, "label.hex")));
            Assert.Equal("OK", web.Result("POST", "EBS/" + WebServiceFixture.Station + "/FIRMWARE_UPDATE/label.hex"));
            // FirmwareUpdateStatus is read from the program's station object and polled until it
            // shows full completion. The test station's status then gives the name and sizes it
            // received.
            StandInBaseStation.WaitFor(() => EslNetworkController.FindBaseStation(new MAC_Address(WebServiceFixture.Station)).FirmwareUpdateStatus == "100% Completed", "the firmware update");
            Assert.Contains("firmware name=IEVV0065 blocks=2 bytes=200", web.Ebs.Inspect("status"));

            // The upload's change-log entry is awaited by polling before the file is deleted.
            StandInBaseStation.WaitFor(() => web.Call("GET", "Logs/ChangeLog").Contains("label.hex"), "the upload in the change log");
            Assert.Equal("OK", web.Result("DELETE", "Upload/label.hex"));
            Assert.False(File.Exists(Path.Combine(EslService.UploadFolder, "label.hex")));
            // With the file gone, the same firmware request gives an Error: result rather than an
            // HTTP error status.
            Assert.StartsWith("Error:", web.Result("POST", "EBS/" + WebServiceFixture.Station + "/FIRMWARE_UPDATE/label.hex"));
        }

        /// <summary>
        /// Builds one record: byte count, 16-bit address high byte first, record type, data, then a
        /// checksum that makes all bytes sum to zero modulo 256.
        /// </summary>
        private static string Record(int type, int address, params byte[] data)
        {
            byte[] head = { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            // Negating the byte sum and masking with 0xFF gives the two's complement. For
            // Record(1, 0) the bytes are 00 00 00 01 with sum 1, so the checksum is FF and the
            // record reads ":00000001FF".
            byte sum = (byte)(-(head.Concat(data).Sum(b => b)) & 0xFF);
            return ":" + string.Concat(head.Concat(data).Select(b => b.ToString("X2"))) + sum.ToString("X2");
        }

        [Fact]
        public void UnknownLabelOrPropertyGivesAnErrorResult()
        {
            // Unknown labels and properties come back as reply objects whose Result starts with
            // "Error:", for reads and writes alike, not as HTTP error statuses. Only the list
            // route below gives an empty array.
            Assert.Equal("Error: ESL B9999999 not found", web.Result("GET", "ESL/B9999999/MAC"));
            Assert.Equal("Error: ESL B9999999 not found", web.Result("POST", "ESL/B9999999/PollInterval/300"));
            Assert.Equal("Error: unknown property Colour", web.Result("GET", "ESL/" + WebServiceFixture.Label + "/Colour"));
            Assert.Equal("Error: unknown property Colour", web.Result("POST", "ESL/" + WebServiceFixture.Label + "/Colour/Red"));
            Assert.Empty(web.Json("GET", "ESL/B9999999"));
        }
    }
}
