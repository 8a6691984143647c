using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// The external triggers: kept in the trigger table, and fired by label events from the
    /// stand-in base station, by the time of day and by user actions.
    /// </summary>
    [Collection("EslNetworkController")]
    public class ExtTriggerTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance its own directory, so the trigger file and
        /// the output of one test never mix with another's.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ExtTriggerTests-" + Guid.NewGuid().ToString("N"));
        private readonly string output;
        private readonly string script;

        public ExtTriggerTests()
        {
            Directory.CreateDirectory(dir);
            output = Path.Combine(dir, "out.txt");
            // Reading the table right after pointing at the new file lets
            // SavedTriggerIsThereAfterReload expect exactly the one row that test adds.
            DatabaseHelper.TriggerFile = Path.Combine(dir, "Triggers.xml");
            DatabaseHelper.ReadTriggerTable();
            // A script that appends its arguments to out.txt, one line each.
            if (Path.DirectorySeparatorChar == '\\')
            {
                script = Path.Combine(dir, "write.bat");
                // %%~a strips surrounding quotes from each argument, and >> appends, so a
                // parameter string of three words becomes three lines.
                File.WriteAllText(script, "@for %%a in (%*) do @echo %%~a>> \"" + output + "\"\r\n");
            }
            else
            {
                script = Path.Combine(dir, "write.sh");
                File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + output + "'\n");
                // The script is made executable and waited for, so the controller can run it as
                // soon as the first trigger fires.
                Process.Start("chmod", "+x " + script).WaitForExit();
            }
        }

        public void Dispose()
        {
            // Stops trigger processing before the directory goes, so no later event runs this
            // test's script.
            EslController.StopTriggers();
            // An IOException here is swallowed, which leaves the directory behind.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private ExtTrigger AddTrigger(TriggerSource source, ActionEvent action, bool enabled, string condition, string file, string parameters)
        {
            // The row comes from DatabaseHelper.NewTriggerRow and is filled through the ExtTrigger
            // wrapper, so SaveTriggerTable writes it without a further call.
            return new ExtTrigger(DatabaseHelper.NewTriggerRow())
            {
                Trigger = source, TriggerEvent = action, Enabled = enabled,
                Condition = condition, Action = file, Parameters = parameters
            };
        }

        /// <summary>
        /// Polls every 100 ms, at most 100 times (about 10 s), until at least the given number of
        /// lines exist. It then waits a further 300 ms, so an extra unwanted run adds lines that
        /// the callers' exact comparisons catch. If no file appears, it returns an empty array.
        /// </summary>
        private string[] WaitForOutput(int lines)
        {
            for (int i = 0; i < 100 && (!File.Exists(output) || File.ReadAllLines(output).Length < lines); i++)
                Thread.Sleep(100);
            Thread.Sleep(300); // time for a run that should not happen
            return File.Exists(output) ? File.ReadAllLines(output) : new string[0];
        }

        [Fact]
        public void SavedTriggerIsThereAfterReload()
        {
            // Per the asserts below, the tuple with match 4 is stored as ^ and the one with 2 as
            // =, joined by " & ".
            string condition = Condition.Build(new[] { (false, "MAC", true, "B016", 4), (false, "VALUE", true, "2", 2) });
            var trigger = AddTrigger(TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, true, condition, script, "%MAC% %VALUE% ");
            DatabaseHelper.SaveTriggerTable();

            var table = DatabaseHelper.ReadTriggerTable();

            var loaded = new ExtTrigger(Assert.Single(table.Select()));
            // Comparing one tuple checks every scalar field of the reloaded row in a single
            // assertion.
            Assert.Equal((trigger.ID, TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, true, script, "%MAC% %VALUE% "),
                (loaded.ID, loaded.Trigger, loaded.TriggerEvent, loaded.Enabled, loaded.Action, loaded.Parameters));
            Assert.Equal("%MAC%^B016 & %VALUE%=2", loaded.Condition);
            // The condition editor gets its lines back: field index or -1 and text, then the match.
            Assert.Equal(new[] { (2, "", -1, "B016", 4), (4, "", -1, "2", 2) }, Condition.Parse(loaded.Condition, false));
        }

        [Fact]
        public void LabelEventsFromTheStandInFireOnlyTheEnabledTriggersWhoseConditionHolds()
        {
            const ulong mac = 0x3889DC0001600001;
            // These first four triggers must not run: one is disabled, one wants another variant,
            // one wants button 3, and one waits for an NFC event that this test never raises.
            AddTrigger(TriggerSource.EslEvent, ActionEvent.EslAssociated, false, "", script, "disabled");
            AddTrigger(TriggerSource.EslEvent, ActionEvent.EslAssociated, true, "%VARIANT%=EE290R", script, "other variant");
            AddTrigger(TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, true, "%VALUE%=3", script, "other button");
            AddTrigger(TriggerSource.NFCEvent, ActionEvent.NfcInput, true, "", script, "nfc");
            // The wildcard B*01 has to match the short MAC form B1600001 that %MAC% expands to, as
            // the expected output shows.
            AddTrigger(TriggerSource.EslEvent, ActionEvent.EslAssociated, true, "%MAC%=B*01", script, "%EVENT% %MAC% %VARIANT%");
            AddTrigger(TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, true, "%MAC%=B*01 & %VALUE%=2", script, "%EVENT% %MAC% %VALUE%");
            DatabaseHelper.SaveTriggerTable();
            EslController.StartTriggers();

            using (var standIn = new StandInBaseStation("--labels", mac.ToString("X16")))
            {
                var ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, null, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
                try
                {
                    // The association event arrives when the station connects, and its three
                    // parameters come back as three lines.
                    Assert.Equal(new[] { "EslAssociated", "B1600001", "EE290" }, WaitForOutput(3));

                    // Button 2 pressed on the label.
                    Assert.Equal("sent", standIn.Inspect("input " + mac.ToString("X16") + " 02").Trim());

                    // The file is cumulative: six lines, and not seven or more, show that only the
                    // two matching triggers ran.
                    Assert.Equal(new[] { "EslAssociated", "B1600001", "EE290", "ButtonPressed", "B1600001", "2" }, WaitForOutput(6));
                }
                finally
                {
                    // The controller is static, so the station is removed even when an assertion
                    // fails.
                    EslNetworkController.RemoveBaseStation(ebs);
                }
            }
        }

        [Fact]
        public void TimeTriggerRunsAtItsTime()
        {
            // Two seconds ahead, the condition matches any time text holding that hour and minute.
            // A minute boundary in between still lands inside WaitForOutput's 10 s wait.
            DateTime at = DateTime.Now.AddSeconds(2);
            AddTrigger(TriggerSource.TimeEvent, ActionEvent.ScheduledTime, true, "%TIME%=*" + at.ToString("HH:mm") + ":*", script, "%EVENT% %DATE%");
            DatabaseHelper.SaveTriggerTable();

            EslController.StartTriggers();

            // %DATE% is expected in yyyy-MM-dd form.
            Assert.Equal(new[] { "ScheduledTime", at.ToString("yyyy-MM-dd") }, WaitForOutput(2));
        }

        [Fact]
        public void MissingScriptIsLoggedAndTheNextTriggerStillRuns()
        {
            string missing = Path.Combine(dir, "missing.bat");
            // The first trigger names a script that does not exist, and it comes before the
            // working one.
            AddTrigger(TriggerSource.UserAction, ActionEvent.UserActionLogged, true, "", missing, "%USER%");
            AddTrigger(TriggerSource.UserAction, ActionEvent.UserActionLogged, true, "%MESSAGE%~link", script, "%USER% %MESSAGE% %VALUE%");
            DatabaseHelper.SaveTriggerTable();
            EslController.StartTriggers();
            using (var log = new LoggedMessages())
            {
                // The third argument is left empty. The fourth, 4711, is the one the expected
                // output shows for %VALUE%.
                EslController.LogUserAction("anna", "Linked ESL", "", "4711");

                Assert.Equal(new[] { "anna", "Linked ESL", "4711" }, WaitForOutput(3));
                // Exactly one log line reports the missing file, and the three lines of output
                // above show that the failure did not stop the second trigger.
                Assert.Single(log.ToList(), line => line.StartsWith("Exception: ") && line.EndsWith("script file not found: " + missing));
            }
        }
    }
}
