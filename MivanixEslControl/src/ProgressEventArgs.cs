using System;

namespace Mivanix.EslControl
{
    /// <summary>Progress of the label image updates.</summary>
    public class ProgressEventArgs : EventArgs
    {
        public int Pending { get; set; }
        public int Processed { get; set; }
        public int Total { get; set; }
    }
}
