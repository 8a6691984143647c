using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    // Base stations added through EbsController, against the stand-in (stubs/EbsStandIn) on
    // 127.0.0.1; the row each station keeps in DatabaseHelper.BaseStationTable is what the Base
    // Stations tab shows.
    [Collection("EslNetworkController")]
    public class EbsControllerTests
    {
        /// <summary>
        /// Gives null when the row is null or the cell holds no string, so a missing row fails the
        /// assertion instead of throwing.
        /// </summary>
        static string Cell(DataRow row, EBS_COLUMN column) => row?[column.ToString()] as string;

        // A station's row holds "" for each value the station has not yet reported.
        static DataRow WaitForRow(EslBaseStation ebs, Func<DataRow, bool> done, int seconds = 20)
        {
            DataRow row = null;
            // Polls every 100 ms until the deadline.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
                if ((row = DatabaseHelper.ReadBaseStationRow(ebs)) != null && done(row)) return row;
            // On timeout this returns the last row read, which may be null or unfinished, so the
            // caller's assertion shows the actual value.
            return row;
        }

        [Fact]
        public void AddedStationIsListedWithItsValuesAndFollowsTheStandInStoppingAndStarting()
        {
            using (var standIn = new StandInBaseStation("--mac", "3889DC0000123456", "--name", "Aisle7", "--channel", "20", "--pan", "4A21", "--lan", "0007"))
            {
                EslBaseStation ebs = EbsController.AddBaseStation(IPAddress.Loopback, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
                try
                {
                    DataRow row = WaitForRow(ebs, r => new[] { EBS_COLUMN.NAME, EBS_COLUMN.LAN_ID, EBS_COLUMN.PAN_ID, EBS_COLUMN.CHANNEL, EBS_COLUMN.VERSION }.All(c => Cell(r, c) != ""));
                    // The MAC 3889DC0000123456 is expected as its first three and last three
                    // bytes, dot-separated: 38.89.DC and 12.34.56.
                    Assert.Equal("38.89.DC.12.34.56", Cell(row, EBS_COLUMN.MAC));
                    Assert.Equal("IBMV0064", Cell(row, EBS_COLUMN.VERSION));
                    Assert.Equal("20", Cell(row, EBS_COLUMN.CHANNEL));
                    Assert.Equal("4A21", Cell(row, EBS_COLUMN.PAN_ID));
                    Assert.Equal("0007", Cell(row, EBS_COLUMN.LAN_ID));
                    Assert.Equal("Aisle7", Cell(row, EBS_COLUMN.NAME));
                    Assert.Equal("Connected", Cell(row, EBS_COLUMN.CONNECTED));

                    // Stop kills the process. Start reuses the same ports, so the station can
                    // reconnect to the same address.
                    standIn.Stop();
                    Assert.Equal("Disconnected", Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.CONNECTED) == "Disconnected", 60), EBS_COLUMN.CONNECTED));
                    standIn.Start();
                    Assert.Equal("Connected", Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.CONNECTED) == "Connected", 60), EBS_COLUMN.CONNECTED));
                }
                finally
                {
                    EbsController.RemoveBaseStation(ebs);
                }
            }
        }

        [Fact]
        public void AppliedNameLanPanAndChannelReachTheStandInAndTheRow()
        {
            using (var standIn = new StandInBaseStation())
            {
                EslBaseStation ebs = EbsController.AddBaseStation(IPAddress.Loopback, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
                try
                {
                    // Waits for the first report before changing any values.
                    Assert.NotNull(Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.LAN_ID) != "" && Cell(r, EBS_COLUMN.PAN_ID) != ""), EBS_COLUMN.NAME));

                    // As the tab's Apply does.
                    ebs.Name = "Checkout";
                    ebs.Channel = 22;
                    // The row shows PAN and LAN as four uppercase hex digits (0x0B0C as "0B0C")
                    // and the channel in decimal ("22").
                    ebs.PanId = 0x0B0C;
                    ebs.LanId = 0x0102;
                    // Pushes the values set above to the station.
                    EbsController.UpdateStatus(ebs, true);

                    DataRow row = WaitForRow(ebs, r => Cell(r, EBS_COLUMN.NAME) == "Checkout" && Cell(r, EBS_COLUMN.CHANNEL) == "22"
                        && Cell(r, EBS_COLUMN.PAN_ID) == "0B0C" && Cell(r, EBS_COLUMN.LAN_ID) == "0102", 30);
                    Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" },
                        new[] { Cell(row, EBS_COLUMN.NAME), Cell(row, EBS_COLUMN.CHANNEL), Cell(row, EBS_COLUMN.PAN_ID), Cell(row, EBS_COLUMN.LAN_ID) });
                    Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" }, new[] { "name", "channel", "pan", "lan" }.Select(key => standIn.Value("station ", key)));
                }
                finally
                {
                    EbsController.RemoveBaseStation(ebs);
                }
            }
        }
    }
}
