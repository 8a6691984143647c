/*
 * Declares the template event kinds and two tab event delegate types, each of which follows the
 * sender-plus-arguments event pattern.
 */
using Mivanix.EslControl;
using Mivanix.EslTemplate;
using System.Windows.Forms;

namespace EslServer
{
    public enum TemplateEvent
    {
        DELETED, EXPORTED, CREATED, SAVED, SAVED_AS, ERROR
    }

    public delegate void TabCancelEventHandler(object sender, TabCancelEventArgs e);

    public delegate void TabEventHandler(object sender, TabEventArgs e);
}
