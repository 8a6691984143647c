using Mivanix.EslControl.Properties;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Keeps every linked label showing its product: the product row is drawn through the
    /// label's template (the first enabled one for its variant, else the default template) into
    /// an image, which goes to the label. This happens when a linked label turns up, when its
    /// link, its product or the templates change, and on RefreshImage. The work runs on one
    /// thread of its own, started on first use; the list of labels it keeps (EslList) is what
    /// the label screen shows.
    /// </summary>
    public static class EslImageUpdater
    {
        /// <summary>Every known label, with its link and image state.</summary>
        public static EslList EslList { get; } = new EslList();

        /// <summary>Labels of the current run whose image is not done yet.</summary>
        public static ConcurrentDictionary<ulong, EslImageInfo> Pending { get; } = new ConcurrentDictionary<ulong, EslImageInfo>();

        /// <summary>Labels of the current run; a run starts when work comes while none is pending.</summary>
        public static ConcurrentDictionary<ulong, EslImageInfo> Total { get; } = new ConcurrentDictionary<ulong, EslImageInfo>();

        /// <summary>Raised whenever Pending or Total changes.</summary>
        public static event EventHandler<ProgressEventArgs> UpdateProgressEvent;

        /// <summary>
        /// Set when another system makes the label images: nothing is drawn here, and a label
        /// whose link names no known product still counts as found.
        /// </summary>
        public static bool IsExternalContentManagmentSolution { get; set; }

        /// <summary>Labels to draw, with whether to send even an unchanged image.</summary>
        private static readonly ConcurrentDictionary<ulong, bool> requests = new ConcurrentDictionary<ulong, bool>();
        /// <summary>The label whose image is being drawn and sent now, out of requests meanwhile.</summary>
        private static volatile EslImageInfo drawing;
        private static readonly AutoResetEvent wake = new AutoResetEvent(false);
        private static readonly HashSet<EslBaseStation> stations = new HashSet<EslBaseStation>();
        private static int linksChanged = 1, productsChanged;
        /// <summary>The enabled templates (their first layers), read once per round of work.</summary>
        private static List<EslTemplate> enabledTemplates;

        static EslImageUpdater()
        {
            EslNetworkController.EslPollEvent += OnPoll;
            EslNetworkController.EslCommandEvent += OnCommand;
            EslController.LinkDataChangedEvent += e => { Interlocked.Exchange(ref linksChanged, 1); wake.Set(); };
            EslController.DatabaseChangedEvent += e => { Interlocked.Exchange(ref productsChanged, 1); wake.Set(); };
            EslController.TemplateChangedEvent += e => { Interlocked.Exchange(ref productsChanged, 1); wake.Set(); };
            new Thread(Run) { IsBackground = true, Name = "EslImageUpdater" }.Start();
        }

        /// <summary>
        /// Draws the label's image again and sends it; an image equal to the one the label shows
        /// goes out only when forced.
        /// </summary>
        public static void RefreshImage(EslImageInfo info, bool forced)
        {
            if (info != null)
                Queue(info, forced);
        }

        private static void Run()
        {
            while (true)
            {
                wake.WaitOne(1000);
                enabledTemplates = null;
                try
                {
                    SyncBaseStations();
                    SyncLabels();
                    if (Interlocked.Exchange(ref linksChanged, 0) == 1)
                        ReadLinks();
                    if (Interlocked.Exchange(ref productsChanged, 0) == 1)
                        foreach (var info in EslList.List.Values.Where(i => i.LinkKey != null))
                            Queue(info, false);
                    foreach (ulong mac in requests.Keys.ToList())
                    {
                        if (requests.TryRemove(mac, out bool forced) && EslList.GetItem(new MAC_Address(mac)) is EslImageInfo info)
                        {
                            drawing = info;
                            try { Process(info, forced); }
                            finally { drawing = null; }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EslNetworkController.LogException("EslImageUpdater: " + ex.Message);
                }
            }
        }

        #region Labels and links
        /// <summary>Takes in the labels the base stations report that are not listed yet.</summary>
        private static void SyncLabels()
        {
            List<EslLabel> labels;
            lock (EslNetworkController.EslList)
                labels = EslNetworkController.EslList.Values.ToList();
            foreach (var esl in labels)
                Seen(esl);
        }

        /// <summary>A label reported: it is listed, and a linked label gets its image.</summary>
        private static EslImageInfo Seen(EslLabel esl)
        {
            var info = EslList.GetOrAdd(esl.MAC, out bool added);
            if (info.Esl != esl)
            {
                info.Esl = esl;
                if (info.LinkKey != null)
                    Queue(info, false);
            }
            if (added)
            {
                // A label deleted from the list and reported again takes its link back.
                Interlocked.Exchange(ref linksChanged, 1);
                EslList.Rebuild();
            }
            return info;
        }

        private static void OnPoll(EslBaseStation ebs, EslEventArgs e)
        {
            if (e.esl == null) return;
            var info = Seen(e.esl);
            // An image made while the label was away goes out now that it polls; one being drawn goes out anyway.
            if (info.ImageStatus == UpdateFlags.Pending && info.Image != null && !requests.ContainsKey(info.MAC64) && info != drawing)
                Queue(info, false);
            EslList.Changed(info);
            wake.Set();
        }

        private static void OnCommand(EslBaseStation ebs, EslEventArgs e)
        {
            if (e.esl != null)
                EslList.Changed(Seen(e.esl));
        }

        /// <summary>Follows the link index: new or changed links are drawn, removed ones cleared.</summary>
        private static void ReadLinks()
        {
            var byMac = new Dictionary<ulong, List<EslLink>>();
            var index = DatabaseHelper.IndexedLinksByMac;
            if (index != null)
            {
                lock (index)
                    foreach (var entry in index.Where(kv => kv.Value != null && kv.Value.Count > 0))
                        byMac[entry.Key] = entry.Value.ToList();
            }
            foreach (var entry in byMac)
            {
                var info = EslList.GetOrAdd(new MAC_Address(entry.Key), out _);
                var first = entry.Value[0];
                string key = string.Join("|", entry.Value.Select(l => l.UniqueId + "/" + l.Layer));
                info.LinkVariant = first.eVariant;
                if (info.LinkKey == key)
                    continue;
                info.LinkKey = key;
                info.Id = first.UniqueId;
                Queue(info, false);
            }
            foreach (var info in EslList.List.Values.Where(i => i.LinkKey != null && !byMac.ContainsKey(i.MAC64)))
                Unlinked(info);
            EslList.Rebuild();
        }

        private static void Unlinked(EslImageInfo info)
        {
            info.LinkKey = info.Id = info.Group = info.Note = info.Content = info.ImageHash = null;
            info.Image = null;
            info.ImageStatus = UpdateFlags.Unknown;
            requests.TryRemove(info.MAC64, out _);
            if (Pending.TryRemove(info.MAC64, out _))
                RaiseProgress();
            if (info.Esl == null)
            {
                EslList.Remove(info.MAC64);
                return;
            }
            if (Settings.Default.DefaultImageOnUnlink)
                info.Esl.RequestReset(EslResetType.DEFAULT_IMAGE);
        }

        /// <summary>The product row of an id, or null.</summary>
        private static DataRow ProductRow(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            var ids = DatabaseHelper.IndexedIDs;
            if (ids != null && ids.TryGetValue(id, out SortedList<string, DataRow> rows) && rows.Count > 0)
                return rows.Values[0];
            return DatabaseHelper.GetProductData(id, false)?.FirstOrDefault();
        }

        /// <summary>A product field: the column number for CSV data, the column name for SQL.</summary>
        private static string Field(DataRow row, decimal number, string column)
        {
            if (row == null) return null;
            if (Settings.Default.DbFormat <= 0)
                return number >= 0 && number < row.Table.Columns.Count ? row[(int)number]?.ToString() : null;
            return !string.IsNullOrEmpty(column) && row.Table.Columns.Contains(column) ? row[column]?.ToString() : null;
        }
        #endregion

        #region Progress
        private static void Queue(EslImageInfo info, bool forced)
        {
            requests.AddOrUpdate(info.MAC64, forced, (mac, old) => old || forced);
            if (Pending.IsEmpty)
                Total.Clear();
            Pending[info.MAC64] = info;
            Total[info.MAC64] = info;
            info.ImageStatus = UpdateFlags.Pending | (forced ? UpdateFlags.Forced : UpdateFlags.Unknown);
            EslList.Changed(info);
            RaiseProgress();
            wake.Set();
        }

        private static void Done(EslImageInfo info, UpdateFlags status)
        {
            info.ImageStatus = status;
            Pending.TryRemove(info.MAC64, out _);
            EslList.Changed(info);
            RaiseProgress();
        }

        private static void RaiseProgress()
        {
            int total = Total.Count, pending = Pending.Count;
            UpdateProgressEvent?.Invoke(null, new ProgressEventArgs() { Pending = pending, Total = total, Processed = Math.Max(0, total - pending) });
        }
        #endregion

        #region Drawing and sending
        private static void Process(EslImageInfo info, bool forced)
        {
            var links = info.LinkKey == null ? null : LinksOf(info.MAC64);
            if (links == null || links.Count == 0 || IsExternalContentManagmentSolution)
            {
                Done(info, UpdateFlags.Unknown);
                return;
            }
            var row = ProductRow(links[0].UniqueId);
            info.Group = Field(row, Settings.Default.GroupFieldNr, Settings.Default.SqlGroupField);
            info.Note = Field(row, Settings.Default.DescriptionFieldNr, Settings.Default.SqlDescriptionField);
            if (info.Format == (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP)
            {
                Done(info, UpdateFlags.Error);
                return;
            }

            SKBitmap bmp;
            try
            {
                bmp = Draw(info, links);
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException(info.Esl, "Image of " + info.MAC + " not made: " + ex.Message);
                bmp = null;
            }
            if (bmp == null)
            {
                info.Image = null;
                Done(info, UpdateFlags.Error);
                return;
            }

            var esl = info.Esl;
            var display = esl?.DisplayOptions ?? EslDisplayOptionType.UNKNOWN;
            string hash;
            using (var sha = SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(bmp.Bytes.Concat(BitConverter.GetBytes((int)display)).ToArray()));
            // The image id comes from the image, so a label that already shows this image (also
            // from before a restart) keeps it. A changed or forced image never takes the id the
            // label shows, or the label would keep what it shows.
            byte id = (byte)(1 + Convert.ToByte(hash.Substring(0, 2), 16) % 127);
            bool showsId = esl?.ImageId == id;
            bool changed = info.ImageHash != null && info.ImageHash != hash;
            if (showsId && !forced && !changed)
            {
                KeepImage(info, bmp, id, hash);
                Done(info, UpdateFlags.Completed);
                return;
            }
            if (showsId)
                id = (byte)(id % 127 + 1);
            KeepImage(info, bmp, id, hash);
            Send(info, forced);
        }

        private static List<EslLink> LinksOf(ulong mac)
        {
            var index = DatabaseHelper.IndexedLinksByMac;
            if (index == null) return null;
            lock (index)
                return index.TryGetValue(mac, out List<EslLink> links) ? links?.ToList() : null;
        }

        /// <summary>
        /// The first enabled template (in the template list's order) made for the label's
        /// variant, else the default template.
        /// </summary>
        private static string TemplateFile(EslVariant variant)
        {
            if (enabledTemplates == null)
                enabledTemplates = Template.InitTemplateSelector().Where(t => t.Item2).Select(t => t.Item1).ToList();
            string name = enabledTemplates.FirstOrDefault(t => Fits(t, variant))?.FileName ?? Settings.Default.DefaultTemplateFile;
            string file = Path.Combine(Settings.Default.TemplateFolder ?? "", name ?? "");
            if (string.IsNullOrEmpty(name) || !File.Exists(file))
                throw new FileNotFoundException("no template for " + variant, file);
            return file;
        }

        /// <summary>
        /// Draws the layers of the label's template that fit it: the background with the first
        /// link's product, each other layer with the product of the link that names it (a link
        /// without a layer fills the first one). Null when no layer fits.
        /// </summary>
        private static SKBitmap Draw(EslImageInfo info, List<EslLink> links)
        {
            EslVariant variant = info.Variant;
            string file = TemplateFile(variant);
            var first = links[0];
            var firstRow = ProductRow(first.UniqueId);
            if (firstRow == null)
                throw new Exception("product " + first.UniqueId + " not found");
            var layout = new EslImgLayout(file, firstRow.ItemArray, first);
            SKBitmap bmp = null;
            bool unnamedUsed = false;
            foreach (EslTemplate template in layout.Templates ?? new List<EslTemplate>())
            {
                if (!Fits(template, variant))
                    continue;
                EslLink link;
                if (string.Equals(template.Name, "Background", StringComparison.OrdinalIgnoreCase))
                    link = first;
                else
                {
                    link = links.FirstOrDefault(l => !string.IsNullOrEmpty(l.Layer) && template.Name != null &&
                        (string.Equals(template.Name, l.Layer, StringComparison.OrdinalIgnoreCase) ||
                         template.Name.EndsWith("_" + l.Layer, StringComparison.OrdinalIgnoreCase)));
                    if (link == null && !unnamedUsed)
                    {
                        link = links.FirstOrDefault(l => string.IsNullOrEmpty(l.Layer));
                        unnamedUsed = true;
                    }
                }
                if (link == null)
                    continue;
                var row = ProductRow(link.UniqueId);
                if (row == null)
                    throw new Exception("product " + link.UniqueId + " not found");
                // Drawn for the variant the label reports, whose colours may be more than the
                // link's variant letter tells.
                layout.CreateBitmap(ref bmp, template, row.ItemArray, false, 0, new EslLink(link.UniqueId, variant, info.MAC, link.Layer));
            }
            return bmp;
        }

        /// <summary>A layer fits a label that it names by letter, or whose display it matches.</summary>
        private static bool Fits(EslTemplate template, EslVariant variant)
        {
            if (string.IsNullOrEmpty(template.Variant) || variant == EslVariant.UNKNOWN)
                return false;
            if (template.Variant.IndexOf(variant.ToShortString(), StringComparison.Ordinal) >= 0)
                return true;
            var t = EslVariantInfo.Info(template.Variant);
            var v = EslVariantInfo.Info(variant);
            return t.Variant != EslVariant.UNKNOWN && v.Variant != EslVariant.UNKNOWN && t.Width == v.Width && t.Height == v.Height;
        }

        /// <summary>Keeps the image for the label and writes it to the image folder for the preview.</summary>
        private static void KeepImage(EslImageInfo info, SKBitmap bmp, byte id, string hash)
        {
            var esl = info.Esl;
            info.Image = new EslImage()
            {
                ImgBitmap = bmp,
                ImageFormat = EslImageFormat.MONO_RLE,
                ImageId = id,
                Width = bmp.Width,
                Height = bmp.Height,
                DisplayOptions = esl?.DisplayOptions ?? EslDisplayOptionType.UNKNOWN,
                LedOptions = esl?.LedOptions,
                NfcSettings = esl?.NfcSettings ?? new EslImage().NfcSettings,
            };
            info.ImageHash = hash;
            try
            {
                string folder = Settings.Default.ImageFolder;
                Directory.CreateDirectory(folder);
                string name = info.MAC + ".png";
                using (var image = SKImage.FromBitmap(bmp))
                using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(Path.Combine(folder, name), png.ToArray());
                info.Content = name;
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException(esl, "Image file of " + info.MAC + " not written: " + ex.Message);
            }
        }

        /// <summary>Hands the image to the label; a label that is away gets it when it polls.</summary>
        private static void Send(EslImageInfo info, bool forced)
        {
            var esl = info.Esl;
            if (esl == null || !info.IsActive)
            {
                info.ImageStatus = UpdateFlags.Pending;
                EslList.Changed(info);
                return;
            }
            try
            {
                // The label code may free the bitmap it is given, so it gets a copy.
                var image = info.Image.Clone();
                image.ImgBitmap = info.Image.ImgBitmap.Copy();
                // An ET350 station is sent a folder by SFTP: the image file and slshow.txt naming it.
                if (esl is ET350_Label && info.Content != null)
                {
                    image.ImagePath = Path.Combine(Settings.Default.ImageFolder, info.MAC.ToString());
                    Directory.CreateDirectory(image.ImagePath);
                    File.Copy(Path.Combine(Settings.Default.ImageFolder, info.Content), Path.Combine(image.ImagePath, info.Content), true);
                    File.WriteAllText(Path.Combine(image.ImagePath, "slshow.txt"), info.Content + "\n");
                }
                esl.AddImage(image);
                esl.StartImageUpdate(true);
                info.ImageStatus = UpdateFlags.Queued | (forced ? UpdateFlags.Forced : UpdateFlags.Unknown);
                EslList.Changed(info);
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException(esl, "Image of " + info.MAC + " not sent: " + ex.Message);
                Done(info, UpdateFlags.Error);
            }
        }
        #endregion

        #region Base station events
        private static void SyncBaseStations()
        {
            List<EslBaseStation> list;
            lock (EslNetworkController.BaseStations)
                list = EslNetworkController.BaseStations.ToList();
            foreach (var ebs in list)
            {
                if (!stations.Add(ebs))
                    continue;
                ebs.EslImageUpdateEvent += OnImageUpdate;
                ebs.EslFirmwareUpdateEvent += OnFirmwareUpdate;
            }
        }

        private static void OnImageUpdate(object sender, EslEventArgs e)
        {
            var info = e.esl == null ? null : EslList.GetItem(e.esl.MAC);
            if (info == null || info.Image == null || (info.ImageStatus & (UpdateFlags.Queued | UpdateFlags.Updating)) == 0)
                return;
            if (e.ImageUpdateFailed)
                Done(info, UpdateFlags.Failed);
            else if (e.ImageUpdateCompleted && e.data != null && e.data.Length > 0 && e.data[0] == info.Image.ImageId)
                Done(info, UpdateFlags.Completed);
            else if (e.ImageUpdateVerifying)
            {
                info.ImageStatus = UpdateFlags.Updating | UpdateFlags.Queued | UpdateFlags.Pending;
                EslList.Changed(info);
            }
        }

        private static void OnFirmwareUpdate(object sender, EslEventArgs e)
        {
            var info = e.esl == null ? null : EslList.GetItem(e.esl.MAC);
            if (info == null) return;
            if (e.FirmwareUpdateCompleted)
                info.FirmwareUpdateStatus = UpdateFlags.Completed;
            else if (e.FirmwareUpdateFailed)
                info.FirmwareUpdateStatus = UpdateFlags.Failed;
            else if (e.FirmwareUpdateQueued)
                info.FirmwareUpdateStatus = UpdateFlags.Queued;
            EslList.Changed(info);
        }
        #endregion
    }
}
