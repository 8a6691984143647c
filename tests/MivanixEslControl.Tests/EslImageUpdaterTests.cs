/*
 * Runs EslImageUpdater, EslLink and EslAction against a StandInBaseStation that reports four
 * labels. The tests check the label list's filter and sort, images drawn from a template and
 * linked product data, redraws after product or display changes, unlinking, per-label settings and
 * the list actions. StandInStation is one collection fixture shared by every test in the "StandIn"
 * collection. It registers the station with EslNetworkController, waits until each label is active
 * with its info, and removes the station after the last test. ImageScope gives one test sample
 * data, a template and a template selection, then restores the settings it changed. Results are
 * read back through Line and polled with Wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// The stand-in base station with four labels, added to EslNetworkController. Its tests
    /// change settings, so they run alone.
    /// </summary>
    public sealed class StandInStation : IDisposable
    {
        /// <summary>
        /// The label MACs as 16 hex digits, the form MAC_Address.ToLongString() gives. L3 is passed
        /// to the station with an :N suffix, unlike the others.
        /// </summary>
        public const string L1 = "3889DC0001600001", L2 = "3889DC0001600002", L3 = "3889DC0003600003", L4 = "3889DC0001600004";
        /// <summary>
        /// As a field initializer this runs before the constructor body, so the station exists and
        /// has its port when AddBaseStation reads standIn.Port.
        /// </summary>
        readonly StandInBaseStation standIn = new StandInBaseStation("--labels", string.Join(",", L1, L2, L3 + ":N", L4));
        public readonly EslBaseStation Ebs;

        public StandInStation()
        {
            // The station is registered at the loopback address with its fixed MAC and port; the
            // fixture is ready only once each of the four labels is active.
            Ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, new MAC_Address(StandInBaseStation.StationMac), (ushort)standIn.Port, EslBaseStationVariant.EBS30);
            foreach (string mac in new[] { L1, L2, L3, L4 })
                Active(mac);
        }

        public static void Wait(Func<bool> condition)
        {
            // This turns a false result from WaitFor into a test failure with the message "timed
            // out".
            Assert.True(StandInBaseStation.WaitFor(condition), "timed out");
        }

        /// <summary>The label's row once it is reported and has sent its info.</summary>
        public static EslImageInfo Active(string mac)
        {
            EslImageInfo info = null;
            // The assignment inside the condition keeps the row from the last poll. The loop ends
            // only when the row exists, is active and has its info, and that row is returned.
            Wait(() => (info = EslImageUpdater.EslList.GetItem(new MAC_Address(mac))) != null && info.IsActive && info.HasInfo);
            return info;
        }

        public string Line(string kind, string mac, string contains = "") => standIn.Line(kind, mac, contains);

        public void Dispose()
        {
            // The station is removed from the controller before its process is disposed.
            EslNetworkController.RemoveBaseStation(Ebs);
            standIn.Dispose();
        }
    }

    /// <summary>
    /// With ICollectionFixture, xUnit creates one StandInStation before the first test of the
    /// collection and disposes it after the last. Turning off parallel runs keeps the
    /// Settings.Default changes of one test away from the others.
    /// </summary>
    [CollectionDefinition("StandIn", DisableParallelization = true)]
    public class StandInCollection : ICollectionFixture<StandInStation> { }

    /// <summary>
    /// The sample data (products 1001-1004, 1001 linked to label B1600001) and a template that
    /// writes the description (field 2) on EE29x labels, with their settings put back afterwards.
    /// </summary>
    sealed class ImageScope : IDisposable
    {
        readonly DataScope data = new DataScope();
        /// <summary>
        /// The three settings are captured when the field is initialized, before the constructor
        /// changes them, and restored in Dispose.
        /// </summary>
        readonly Dictionary<string, object> saved = new[] { "TemplateFolder", "ImageFolder", "DefaultImageOnUnlink" }.ToDictionary(n => n, n => Settings.Default[n]);

        /// <param name="variant">the variant group letter of the template, with its size</param>
        public ImageScope(string variant = "V", ushort width = 296, ushort height = 128)
        {
            Settings.Default.TemplateFolder = data.Folder;
            // Drawn images go to an images subfolder of the data folder, which also holds the
            // template file.
            Settings.Default.ImageFolder = Path.Combine(data.Folder, "images");
            Settings.Default.DefaultImageOnUnlink = true;
            // "{2}" puts field 2 of the product, its description, into the text part.
            var text = new EslImgLayout.TextPart { Content = "{2}", ShrinkToFit = 1 };
            string file = Path.Combine(data.Folder, "labels.xml");
            // Product_1 has one object spanning the full template width and the top 64 rows; the
            // width is cast to short for EslObject.
            EslImgLayout.SaveTemplates(file, new List<EslTemplate> { new EslTemplate { Name = "Product_1", Variant = variant, Width = width, Height = height,
                Objects = { new EslImgLayout.EslObject { X = 0, Y = 0, Width = (short)width, Height = 64, Text = text } } } });
            // The file is read back so that its first template is the one marked as selected.
            Template.SaveTemplateSelectionFile(new List<(EslTemplate, bool)> { (new EslImgLayout(file).Templates[0], true) });
            DatabaseHelper.ApplyConnectionSettings();
        }

        public void Dispose()
        {
            // Settings are put back before the sample data is disposed.
            foreach (var pair in saved)
                Settings.Default[pair.Key] = pair.Value;
            data.Dispose();
        }
    }

    [Collection("StandIn")]
    public class EslImageUpdaterTests
    {
        readonly StandInStation standIn;

        public EslImageUpdaterTests(StandInStation standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Waits until the label's image of the product with this description is done and the
        /// stand-in holds it; its id.
        /// </summary>
        byte ImageDone(string mac, string description)
        {
            // The row is looked up once and only its properties are polled, so the label must
            // already be listed.
            var info = EslImageUpdater.EslList.GetItem(new MAC_Address(mac));
            StandInStation.Wait(() => info.Note == description && info.ImageStatus == UpdateFlags.Completed);
            byte id = info.Image.ImageId;
            // The expected w and h are the template's 296 by 128 the other way round. The trailing
            // space keeps id=1 from matching a line for id=12.
            Assert.NotNull(standIn.Line("image", mac, "id=" + id + " x=0 y=0 w=128 h=296 fmt=1 "));
            Assert.Contains(" complete=1 ", standIn.Line("image", mac, "id=" + id + " "));
            // The label's own line must report the same image id as the completed image.
            Assert.Contains(" image_id=" + id + " ", standIn.Line("label", mac));
            return id;
        }

        [Fact]
        public void TheListShowsTheLabelsOfTheBaseStationFilteredAndSorted()
        {
            // EslImageUpdater.EslList is static and shared, so finally puts back the unfiltered
            // view for later tests.
            var list = EslImageUpdater.EslList;
            StandInStation.Active(StandInStation.L2);
            try
            {
                // Of the four MACs only L2 contains 1600002; L1 ends 1600001, L3 ends 3600003 and
                // L4 ends 1600004. SHOW_ACTIVE limits the result to active labels.
                list.Filter("1600002", ESL_COLUMNS.MacAddress, MatchType.PartialMatch | MatchType.IgnoreCase, EslList.StatusFilter.SHOW_ACTIVE);
                var shown = list.FilteredList.Select(i => i.MAC.ToLongString()).ToList();
                Assert.Equal(new[] { StandInStation.L2 }, shown);
                Assert.Equal(EslVariant.EE290, list.FilteredList[0].Variant);

                list.Filter("", null, MatchType.PartialMatch, EslList.StatusFilter.SHOW_ALL);
                // With true the expected order is descending: L4 (…1600004) before L2 before L1.
                list.Sort(ESL_COLUMNS.MacAddress, true);
                shown = list.FilteredList.Select(i => i.MAC.ToLongString()).ToList();
                Assert.True(shown.IndexOf(StandInStation.L4) < shown.IndexOf(StandInStation.L2) && shown.IndexOf(StandInStation.L2) < shown.IndexOf(StandInStation.L1));
            }
            finally
            {
                list.Filter("", null, MatchType.PartialMatch, EslList.StatusFilter.SHOW_ALL);
            }
        }

        [Fact]
        public void ALinkedLabelGetsItsProductThroughTheTemplateAndTheDefaultImageWhenUnlinked()
        {
            var progress = new List<ProgressEventArgs>();
            // Progress events are collected under a lock, and the list is read under the same
            // lock.
            EventHandler<ProgressEventArgs> onProgress = (s, e) => { lock (progress) progress.Add(e); };
            EslImageUpdater.UpdateProgressEvent += onProgress;
            try
            {
                using (new ImageScope())
                {
                    var info = StandInStation.Active(StandInStation.L1);
                    ImageDone(StandInStation.L1, "Apple juice 1L");
                    Assert.Equal("1001", info.Id);
                    // info.Content names the drawn image file relative to ImageFolder.
                    Assert.True(File.Exists(Path.Combine(Settings.Default.ImageFolder, info.Content)));
                    lock (progress)
                    {
                        // At least one event must come while the update is still running, and the
                        // last one must show everything processed with nothing pending.
                        Assert.Contains(progress, p => p.Pending > 0 && p.Processed < p.Total);
                        Assert.True(progress.Last().Pending == 0 && progress.Last().Processed == progress.Last().Total);
                    }

                    // A null product with true unlinks the label. ImageScope turned
                    // DefaultImageOnUnlink on, so the label's line must then show reset=2 and its
                    // id must clear.
                    EslLink.LinkEsl(null, null, info.MAC, null, true);
                    StandInStation.Wait(() => info.Id == null && standIn.Line("label", StandInStation.L1, " reset=2 ") != null);
                }
            }
            finally
            {
                // The event is static, so the handler is removed in finally whatever the outcome.
                EslImageUpdater.UpdateProgressEvent -= onProgress;
            }
        }

        [Fact]
        public void AChangedProductGivesItsLabelANewImage()
        {
            using (new ImageScope())
            {
                StandInStation.Active(StandInStation.L1);
                byte first = ImageDone(StandInStation.L1, "Apple juice 1L");

                // As the Data tab saves an edited product.
                DatabaseHelper.IndexedIDs["1001"].Values[0][2] = "Apple juice 2L";
                // Saving must trigger a new image, whose id must differ from the first one.
                DatabaseHelper.SaveData();
                Assert.NotEqual(first, ImageDone(StandInStation.L1, "Apple juice 2L"));
            }
        }

        [Fact]
        public void ALabelThatPollsWhileItsImageIsDrawnGetsTheImageOnce()
        {
            using (new ImageScope())
            {
                var info = StandInStation.Active(StandInStation.L1);
                // The scope's data is taken in first: the image is made again (sent only if changed).
                EslImageUpdater.RefreshImage(info, false);
                ImageDone(StandInStation.L1, "Apple juice 1L");
                // Reads the refresh count from the label's line; the spaces around the pattern
                // keep it to the whole refreshes field.
                int Refreshes() => int.Parse(Regex.Match(standIn.Line("label", StandInStation.L1), " refreshes=(\\d+) ").Groups[1].Value);
                int before = Refreshes();

                // A template file that cannot be read holds the first drawing (at its log line) while the label polls.
                File.WriteAllText(Path.Combine(Settings.Default.TemplateFolder, "Broken.xml"), "<Templates");
                bool held = false;
                // The held flag limits the three-second block to the first log line naming
                // Broken.xml, which holds up the drawing while the label polls.
                EventHandler<EslLogEventArgs> slow = (s, e) => { if (e.Message.Contains("Broken.xml") && !held) { held = true; Thread.Sleep(3000); } };
                EslNetworkController.MessageLogged += slow;
                try
                {
                    // As the ESLs tab applies a flipped display: a new image is drawn.
                    Assert.True(EslAction.DisplayOptionsChanged(info.Esl, (info.Esl.DisplayOptions ?? 0) ^ EslDisplayOptionType.FLIPPED));
                    EslImageUpdater.RefreshImage(info, false);
                    StandInStation.Wait(() => info.ImageStatus == UpdateFlags.Completed && Refreshes() > before);
                }
                finally
                {
                    EslNetworkController.MessageLogged -= slow;
                }
                // After a further two seconds the count must have risen by exactly one; a second
                // send of the same image would show before + 2.
                Thread.Sleep(2000);
                Assert.Equal(before + 1, Refreshes());
            }
        }

        [Fact]
        public void ALinkToAnUnknownProductIsAnErrorAndSendsNothing()
        {
            using (new ImageScope())
            {
                var info = StandInStation.Active(StandInStation.L2);
                // Product 9999 is not in the sample data, which holds 1001 to 1004. The link is
                // recorded, but the image status must be Error, with no image drawn and no image
                // line at the station.
                EslLink.LinkEsl("9999", null, info.MAC, null, false);
                StandInStation.Wait(() => info.Id == "9999" && info.ImageStatus == UpdateFlags.Error);
                Assert.Null(info.Image);
                Assert.Null(standIn.Line("image", StandInStation.L2));
                EslLink.LinkEsl(null, null, info.MAC, null, true);
                // Unlinked, the label is reset to its default image: it leaves and joins again.
                StandInStation.Wait(() => !info.IsActive);
                // The wait until the label is active again leaves it usable by later tests.
                StandInStation.Active(StandInStation.L2);
            }
        }

        [Fact]
        public void LabelSettingsReachTheLabelAndItsLedAndNfcSettingsGoWithItsImage()
        {
            using (new ImageScope())
            {
                var info = StandInStation.Active(StandInStation.L3);
                var esl = info.Esl;
                // As the ESLs tab applies its settings panel.
                esl.PollInterval = 3;
                Assert.True(EslAction.DisplayOptionsChanged(esl, EslDisplayOptionType.Flipped));
                // Action takes MAC strings and values as parallel arrays. The channel flags are
                // passed as their enum string, and errors come back keyed by MAC.
                var result = EslAction.Action(ESL_ACTION.ESL_ACTION_CFG_CHANNELS, new[] { info.MAC.ToString() },
                    new[] { (EslScanChannelType.CH11 | EslScanChannelType.CH15).ToString() });
                Assert.Empty(result.Errors);
                // The label's line must first hold 04:0003, and the channel and display fields are
                // then checked in the same line.
                StandInStation.Wait(() => standIn.Line("label", StandInStation.L3, "04:0003,") != null);
                Assert.Contains("0B:0011,0C:01,", standIn.Line("label", StandInStation.L3));

                // LED and NFC settings are set on the label before the link, so they go out with
                // the image it triggers.
                esl.LedOptions = EslLedOptionType.FLASH | EslLedOptionType.GREEN;
                esl.NfcSettings = new EslNfcSettings("http://127.0.0.1/p");
                EslLink.LinkEsl("1002", null, info.MAC, null, false);
                byte id = ImageDone(StandInStation.L3, "Orange juice 1L");
                // The verify of an image with LED settings is longer than id and packet count.
                Assert.Matches(" verify=[0-9A-F]{8,}", standIn.Line("image", StandInStation.L3, "id=" + id + " "));
                StandInStation.Wait(() => standIn.Line("nfc", StandInStation.L3) != null);
                // The label is unlinked again so that later tests find L3 without a product.
                EslLink.LinkEsl(null, null, info.MAC, null, true);
            }
        }

        [Fact]
        public void TheActionsOfTheListReachTheLabel()
        {
            // No ImageScope here: only label actions are tested, with no image drawing.
            var info = StandInStation.Active(StandInStation.L4);
            string[] mac = { info.MAC.ToString() };
            Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_FACTORY_DEFAULT, mac, null).Errors);
            StandInStation.Wait(() => standIn.Line("label", StandInStation.L4, " reset=3 ") != null);

            // The label comes back from its reset as a new label object.
            var esl = info.Esl;
            // After the factory reset, the actions below must reach the label object the station
            // reported next, not the old one.
            StandInStation.Wait(() => info.Esl != esl && info.IsActive && info.HasInfo);
            Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_SET_LANID, mac, null).Errors);
            Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_REFRESH_IMAGE, mac, null).Errors);
            // The line must show lan=0001, and refreshes=0 must be gone after the refresh action.
            StandInStation.Wait(() => standIn.Line("label", StandInStation.L4, " lan=0001 ") != null && standIn.Line("label", StandInStation.L4, " refreshes=0 ") == null);

            Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_DELETE, mac, null).Errors);
            // Deleting removes the row at once; the check has no wait.
            Assert.False(EslImageUpdater.EslList.ContainsKey(info.MAC));
            // An unknown MAC is reported as an error for that MAC rather than thrown.
            Assert.Equal("not reported by any base station", EslAction.Action(ESL_ACTION.ESL_ACTION_RESET, new[] { "B7654321" }, null).Errors["B7654321"]);
        }

        [Fact]
        public void ADeletedLinkedLabelShowsItsLinkWhenReportedAgain()
        {
            using (new ImageScope())
            {
                ImageDone(StandInStation.L1, "Apple juice 1L");
                Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_DELETE, new[] { StandInStation.Active(StandInStation.L1).MAC.ToString() }, null).Errors);
                // The ?. is needed because the row is missing after the delete until the station
                // reports the label again; it must come back still linked to 1001.
                StandInStation.Wait(() => EslImageUpdater.EslList.GetItem(new MAC_Address(StandInStation.L1))?.Id == "1001");
            }
        }
    }
}
