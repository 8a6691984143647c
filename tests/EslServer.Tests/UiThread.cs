using System;
using System.Threading;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace EslServer.Tests
{
    /// <summary>
    /// One thread with a message loop for the whole run, as the program has. Mono's WinForms posts
    /// every SynchronizationContext callback through a control of the first thread that made a
    /// WindowsFormsSynchronizationContext, so this thread makes it first, and the main window runs
    /// on it.
    /// </summary>
    internal static class UiThread
    {
        private static readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        private static Control marshal;

        /// <summary>Started as the test assembly loads; it can't be waited for there.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                marshal = new Control();
                marshal.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        internal static T Invoke<T>(Func<T> f)
        {
            ready.Wait();
            return (T)marshal.Invoke(f);
        }

        /// <summary>Runs a test's window work on this thread: a window made on another thread can
        /// wait forever on X events that this thread's loop takes.</summary>
        internal static void Run(Action a) => Invoke(() => { a(); return 0; });
    }
}
