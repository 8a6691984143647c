using System;
using System.Collections.Generic;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Display and power data per label model. Lookups go by the model number (the low 5 bits of
    /// EslVariant, which is also the variant letter & 0x1F). Sizes are in pixels in landscape
    /// orientation, as templates are drawn; the label code rotates for models that store columns.
    /// Anything not in the table gets a VariantInfo with Variant UNKNOWN and a 0×0 display.
    /// </summary>
    public static class EslVariantInfo
    {
        /// <summary>
        /// Flash page size of the older models whose compressed image must stay below 2048 bytes
        /// and which are reset after a firmware update.
        /// </summary>
        const int SmallPage = 1024;

        const int Page = 2048;

        const int LargePage = 4096;

        /// <summary>
        /// Model number → width, height, bits per pixel, page size, compact RLE, battery.
        /// Bpp is for a black/white model; colour variants of e-paper models get 2 (a black plane
        /// and a colour plane, each 1 bit).
        /// </summary>
        static readonly Dictionary<EslVariant, VariantInfo> Table = new Dictionary<EslVariant, VariantInfo>()
        {
            { EslVariant.EE150,    new VariantInfo(EslVariant.EE150,    152,  152,  1, Page,      true,  BatteryType.CR) },    // 'T' 1.54"
            { EslVariant.EE200,    new VariantInfo(EslVariant.EE200,    200,  96,   1, SmallPage, false, BatteryType.CR) },    // 'H' 2"
            { EslVariant.EE201,    new VariantInfo(EslVariant.EE201,    200,  96,   1, SmallPage, false, BatteryType.CR) },    // 'I' 2"
            { EslVariant.EE202,    new VariantInfo(EslVariant.EE202,    212,  104,  1, SmallPage, false, BatteryType.CR) },    // 'D' 2.13"
            { EslVariant.EE213,    new VariantInfo(EslVariant.EE213,    212,  104,  1, Page,      true,  BatteryType.CR) },    // 'W' 2.13"
            { EslVariant.EE214,    new VariantInfo(EslVariant.EE214,    250,  122,  1, Page,      true,  BatteryType.CR) },    // 'A' 2.13"
            { EslVariant.EE266,    new VariantInfo(EslVariant.EE266,    296,  152,  1, Page,      true,  BatteryType.CR) },    // 'B' 2.66"
            { EslVariant.EE290,    new VariantInfo(EslVariant.EE290,    296,  128,  1, Page,      true,  BatteryType.CR) },    // 'V' 2.9"
            { EslVariant.EE420,    new VariantInfo(EslVariant.EE420,    400,  300,  1, LargePage, true,  BatteryType.CR) },    // 'E' 4.2"
            { EslVariant.EE440,    new VariantInfo(EslVariant.EE440,    512,  368,  1, LargePage, true,  BatteryType.CR) },    // 'Q' 4.37"
            { EslVariant.EE583,    new VariantInfo(EslVariant.EE583,    648,  480,  1, LargePage, true,  BatteryType.AAA) },   // 'X' 5.83"
            { EslVariant.EE584,    new VariantInfo(EslVariant.EE584,    768,  256,  1, LargePage, true,  BatteryType.AAA) },   // 'Z' 5.84" bar
            { EslVariant.EE740,    new VariantInfo(EslVariant.EE740,    640,  384,  1, LargePage, true,  BatteryType.AA) },    // 'R' 7.4"
            { EslVariant.EE750,    new VariantInfo(EslVariant.EE750,    800,  480,  1, LargePage, true,  BatteryType.AA) },    // 'Y' 7.5"
            { EslVariant.EE1160,   new VariantInfo(EslVariant.EE1160,   960,  640,  1, LargePage, true,  BatteryType.AA) },    // 'N' 11.6"
            { EslVariant.EE1330,   new VariantInfo(EslVariant.EE1330,   1600, 1200, 1, LargePage, true,  BatteryType.AA) },    // 'K' 13.3"
            { EslVariant.ET350,    new VariantInfo(EslVariant.ET350,    480,  320,  16, LargePage, false, BatteryType.None) }, // 'S' TFT 3.5"
            { EslVariant.ET1002,   new VariantInfo(EslVariant.ET1002,   1280, 800,  16, LargePage, false, BatteryType.None) }, // 'L' TFT 10"
            { EslVariant.ET1100,   new VariantInfo(EslVariant.ET1100,   1920, 360,  16, LargePage, false, BatteryType.None) }, // 'M' TFT wide
            { EslVariant.ET3200,   new VariantInfo(EslVariant.ET3200,   1920, 1080, 16, LargePage, false, BatteryType.None) }, // 'P' TFT 32"
            { EslVariant.HM_A300E, new VariantInfo(EslVariant.HM_A300E, 576,  1600, 1, LargePage, true,  BatteryType.LiIon) }, // '^' printer, 72 mm
        };

        /// <summary>
        /// Data for a full variant. Variant is the value passed in and RootVariant its model.
        /// Colour flags give Bpp 2 on e-paper; a powered model has no battery unless it also has
        /// a rechargeable one, and low-temperature models use CR_LT cells.
        /// </summary>
        public static VariantInfo Info(EslVariant variant)
        {
            EslVariant model = variant & EslVariant.VARIANT_MASK;
            if (variant == EslVariant.UNKNOWN || !Table.TryGetValue(model, out VariantInfo entry))
                return Unknown();

            BatteryType battery = entry.BatteryType;
            if ((variant & EslVariant.RECHARGEBLE_BATT) != 0)
                battery = BatteryType.LiIon;
            else if ((variant & EslVariant.HAS_POWER) != 0)
                battery = BatteryType.None;
            else if ((variant & EslVariant.LOW_TEMPERATURE) != 0 && battery == BatteryType.CR)
                battery = BatteryType.CR_LT;

            int bpp = entry.Bpp;
            if (bpp == 1 && (variant & EslVariant.COLOR_MASK) != 0)
                bpp = 2;

            return new VariantInfo(variant, entry.Width, entry.Height, bpp, entry.PageSize, entry.CompactImage, battery)
            {
                RootVariant = model,
            };
        }

        /// <summary>
        /// Data for a variant letter ('V', 'T', ...; lower case is accepted). Variant is the model
        /// without feature bits, e.g. 'S' gives ET350.
        /// </summary>
        public static VariantInfo Info(char variant)
        {
            char letter = char.ToUpperInvariant(variant);
            if (letter < 0x41 || letter > 0x5F)
                return Unknown();
            return Info((EslVariant)(letter & 0x1F));
        }

        /// <summary>
        /// Data for a variant letter, or for a variant name such as "EE290R". A longer string that
        /// is not a name is read as a list of letters and its first letter is used.
        /// </summary>
        public static VariantInfo Info(string variant)
        {
            if (string.IsNullOrEmpty(variant))
                return Unknown();
            variant = variant.Trim();
            if (variant.Length == 0)
                return Unknown();
            if (variant.Length > 1)
            {
                foreach (string name in Enum.GetNames(typeof(EslVariant)))
                {
                    if (string.Equals(name, variant, StringComparison.OrdinalIgnoreCase))
                        return Info((EslVariant)Enum.Parse(typeof(EslVariant), name));
                }
            }
            return Info(variant[0]);
        }

        static VariantInfo Unknown()
        {
            return new VariantInfo(EslVariant.UNKNOWN, 0, 0, 1, 0, false, BatteryType.Unknown);
        }
    }
}
