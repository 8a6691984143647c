/*
 * Runs a background loop that, about once a second while the dialog is open, fetches base stations
 * and adds any network-controller stations whose IP is not already listed. It hands each finished,
 * non-empty list to the UI thread through BeginInvoke. The UI thread then rebuilds the list box
 * from that list and keeps the previous selection by its text. Choosing a row with the button or a
 * double-click stores the matching entry in SelectedItem and closes the form. Closing stops the
 * loop and waits for the worker to end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Mivanix.EslControl;
using Mivanix.EslControl.Languages;

namespace EslServer
{
    internal partial class DiscoverBox : Form
    {
        /// <summary>
        /// Started in the constructor and waited on in DiscoverFormClosing.
        /// </summary>
        Thread DiscoverThread = null;
        /// <summary>
        /// Volatile so the worker sees the false that the UI thread writes on closing.
        /// </summary>
        private volatile bool running = false;

        /// <summary>
        /// Only the worker thread builds and extends this, with a new list on each pass.
        /// </summary>
        List<EbsInfo> DiscoveredList;
        // Completed list handed from the worker to the UI thread; never modified after hand-over.
        private volatile List<EbsInfo> ReadyList = null;
        // List currently shown in the list box; only touched on the UI thread.
        List<EbsInfo> ShownList = null;
        /// <summary>
        /// Stays null unless a valid row is chosen, and is read by the caller after the dialog
        /// ends.
        /// </summary>
        public EbsInfo SelectedItem = null;

        delegate void UpdateTextDelegate();

        public DiscoverBox()
        {
            InitializeComponent();
            SetUIStrings();

            this.DiscoverThread = new Thread(DoDiscover) { Name = "DiscoverThread" };
            // Set before Start so the loop's first check passes.
            this.running = true;
            this.DiscoverThread.Start();
        }

        public void SetUIStrings()
        {
            this.Text = Strings.TitleDiscover;
            this.CopyButton.Text = Strings.ButtonSelect;
        }

        private void DoDiscover()
        {
            while (this.running)
            {
                try
                {
                    // A null result skips the whole pass, including the IP-based stations.
                    DiscoveredList = new EslService().SingularDiscoverBaseStations();

                    if (DiscoveredList != null)
                    {
                        // Add ip based basestations
                        foreach (EslBaseStation e in EslNetworkController.BaseStations)
                        {
                            this.AddToDiscoveredList(e);
                        }

                        // An empty result leaves the last list on screen, and the handle checks
                        // keep BeginInvoke from running before the window exists or after
                        // disposal.
                        if (DiscoveredList.Count > 0 && IsHandleCreated && !this.IsDisposed)
                        {
                            // The reference is published before BeginInvoke so that UpdateText
                            // reads the completed list.
                            this.ReadyList = DiscoveredList;
                            BeginInvoke(new UpdateTextDelegate(UpdateText));
                        }
                    }
                }
                catch (Exception z)
                {
                    EslController.LogMessage("DiscoverBox DoDiscover: " + z.Message);
                }

                try
                {
                    // An interrupt from closing wakes this sleep, and the loop then rechecks
                    // running and exits.
                    Thread.Sleep(1000);
                }
                catch (ThreadInterruptedException err)
                {
                    EslController.LogMessage("DiscoverBox DoDiscover thread interrupted: " + err.Message);
                }
            }
        }

        /// <summary>
        /// Adds a EslBaseStation to the Discover list
        /// Checks first for double entries and only adds non-existing basestations
        /// </summary>
        /// <param name="ebs"></param>
        private void AddToDiscoveredList(EslBaseStation ebs)
        {
            try
            {
                // Compares each entry's IP string with the station's address text, and a match
                // skips the database read.
                if (this.DiscoveredList.Find(obj => obj.IP.Equals(ebs.IpAddress.ToString())) == null)
                {
                    // The row is looked up by MAC, and any failure is logged and that station
                    // skipped.
                    DataRow dr = DatabaseHelper.ReadBaseStationRow(ebs.MAC, false);
                    this.DiscoveredList.Add(new EbsInfo(dr));
                }
            }
            catch (Exception err)
            {
                EslController.LogMessage("DiscoverBox AddToDiscoveredList: " + err.Message);
            }
        }

        private void UpdateText()
        {
            // Keep old selected item
            string selItem = discoverListBox.SelectedIndex >= 0 ? discoverListBox.Items[discoverListBox.SelectedIndex].ToString() : null;

            // ShownList is replaced only here on the UI thread, so list rows and ShownList indexes
            // stay aligned.
            this.ShownList = this.ReadyList;
            discoverListBox.Items.Clear();
            foreach (EbsInfo e in this.ShownList)
            {
                // A channel of 0 adds a "(!)" marker to the row.
                discoverListBox.Items.Add(String.Format("{0}:{1} ({2}) {3} ", e.IP, e.PORT, e.LOCAL_NAME, (e.CHANNEL == 0 ? "(!)" : "")));
            }

            // Set the selected item if possible
            if (selItem != null)
            {
                try
                {
                    // Restores the selection by matching the rebuilt row text.
                    discoverListBox.SelectedItem = selItem;
                }
                catch (Exception z)
                {
                    EslController.LogMessage("DiscoverBox UpdateText: " + z.Message);
                }
            }
        }

        private void DiscoverFormClosing(object sender, FormClosingEventArgs e)
        {
            // The order is: clear the flag, cancel discovery, interrupt the sleep, then wait for
            // the worker to exit.
            this.running = false;
            EBSfinder.CancelDiscover();

            // Clear the thread
            this.DiscoverThread.Interrupt();
            // Polls on the UI thread until the worker has left its loop.
            while (this.DiscoverThread.IsAlive)
                Thread.Sleep(1);
            this.DiscoverThread.Abort();
        }

        private void OnSelectButtonClicked(object sender, EventArgs e)
        {
            // List box rows follow the order of ShownList, which only the UI thread replaces,
            // and the index is bounds-checked.
            if (discoverListBox.SelectedIndex >= 0 && discoverListBox.SelectedIndex < ShownList.Count)
            {
                SelectedItem = ShownList[discoverListBox.SelectedIndex];
                Close();
            }
        }
    }
}
