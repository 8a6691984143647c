/*
 * Holds one image to show on a label: position and size, bitmap or file path, format, id and slot,
 * LED and NFC settings. It also carries internal state, namely release, queue, refresh and pending
 * flags and the command packets built for it. The flags and ClearPacketList are excluded from
 * serialization, while ImagePacketList is not. Clone copies settings, geometry and state flags
 * into a new instance.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace Mivanix.EslControl
{
    [Serializable]
    public class EslImage
    {
        #region Properties
        [NonSerialized]
        internal bool IsReleased;

        [NonSerialized]
        internal bool IsQueued;

        [NonSerialized]
        internal bool DoRefresh;

        public EslDisplayOptionType DisplayOptions { get; set; } = EslDisplayOptionType.UNKNOWN;

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public SKBitmap ImgBitmap { get; set; }

        public string ImagePath { get; set; }
   
        public EslImageFormat ImageFormat { get; set; }

        public bool CompactImage { get; set; }

        public byte ImageId { get; set; }

        public byte ImageSlot { get; set; }

        public EslLedOptionType? LedOptions { get; set; }

        public UInt16 LedPeriod { get; set; }

        public byte LedDutyCycle { get; set; } = 50; 

        public UInt16 LedFlashCount { get; set; }

        /// <summary>
        /// The default NFC settings have no protection and null for the other values, so a new
        /// image never starts with a null NfcSettings.
        /// </summary>
        public EslNfcSettings NfcSettings { get; set; } = 
            new EslNfcSettings(null, null, NfcSecurityOptions.NoProtection, null, 0M);
        #endregion

        #region Internals

        [NonSerialized]
        internal bool IsPending = true;

        [NonSerialized]
        internal List<Cmd> ClearPacketList = new List<Cmd>();

        /// <summary>
        /// Packets keyed by a 64-bit value; starts null.
        /// </summary>
        internal Dictionary<UInt64, Cmd> ImagePacketList = null;

        #endregion

        /// <summary>
        /// Leaves out ImgBitmap, ImagePath, ImageSlot and both packet lists, so the copy gets a
        /// fresh empty ClearPacketList and a null ImagePacketList from the field initializers.
        /// NfcSettings is cloned rather than shared.
        /// </summary>
        public EslImage Clone()
        {
            EslImage img = new EslImage();
            img.ImageId = ImageId;
            img.ImageFormat = ImageFormat;
            img.CompactImage = CompactImage;
            img.DisplayOptions = DisplayOptions;
            img.LedOptions = LedOptions;
            img.LedPeriod = LedPeriod;
            img.LedDutyCycle = LedDutyCycle;
            img.LedFlashCount = LedFlashCount;
            img.NfcSettings = NfcSettings?.Clone();
            img.IsPending = IsPending;
            img.IsReleased = IsReleased;
            img.IsQueued = IsQueued;
            img.X = X;
            img.Y = Y;
            img.Width = Width;
            img.Height = Height;
            return img;
        }
    }
}
