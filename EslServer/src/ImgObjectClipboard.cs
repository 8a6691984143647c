/*
 * Holds copied or cut template objects with their source template, cut flag and offset.
 */
using Mivanix.EslControl;
using static Mivanix.EslControl.EslImgLayout;
using System.Collections.Generic;
using System.Drawing;

namespace EslServer
{
    public class ImgObjectClipboard
    {
        public bool IsCutAction = false;
        public EslTemplate Source = null;
        public List<EslObject> Objects = new List<EslObject>();
        public Point ClipboardOffset = Point.Empty;

        /// <summary>
        /// Empties only Objects; the flag, source and offset keep their values.
        /// </summary>
        public void Clear()
        {
            Objects.Clear();
        }
    }
}
