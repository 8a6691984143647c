using System;
using System.IO;
using System.Windows.Forms;
using EslServer;
using Mivanix.EslControl;
using Xunit;

namespace EslServer.Tests
{
    public class ExtTriggerRowTests
    {
        [Fact]
        public void ShownTriggerRowAndConditionEditorKeepTheTrigger()
        {
            DatabaseHelper.TriggerFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Triggers.xml");
            DatabaseHelper.ReadTriggerTable();
            string condition = "%MAC%^B016 & %VALUE%>=2";
            new ExtTrigger(DatabaseHelper.NewTriggerRow())
            {
                Trigger = TriggerSource.ButtonEvent, TriggerEvent = ActionEvent.ButtonPressed,
                Condition = condition, Action = "run.bat", Parameters = "%MAC% %VALUE% "
            };

            // Shown in a form as in the Settings tab, the row's lists must not select other values.
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var row = new ExtTriggerRow(DatabaseHelper.TriggerTable.Rows[0]);
                    form.Controls.Add(row);
                    form.Show();

                    Assert.Equal((TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, true, condition, "run.bat", "%MAC% %VALUE% "),
                        (row.Trigger, row.TriggerEvent, row.Enabled, row.Condition, row.Action, row.Parameters));
                }
                // The condition editor opens the condition in rows and gives the same text back.
                using (var editor = new ConditionBuildBox("Condition editor", condition, false))
                    Assert.Equal(condition, editor.Condition);
            });
        }
    }
}
