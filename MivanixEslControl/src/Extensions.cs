namespace Mivanix.EslControl
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the single letter code of a label variant.
        /// </summary>
        /// <param name="variant">Label variant</param>
        /// <returns>Letter code, or an empty string for an unknown variant</returns>
        public static string ToShortString(this EslVariant variant)
        {
            // Keeps the low 5 bits and sets bit 6. For example, low bits of 1 give 0x41, which is
            // 'A'. Variants differing only above bit 4 share a letter.
            if (variant == EslVariant.UNKNOWN) return "";
            else return ((char)(((ushort)variant & 0x1f) | 0x40)).ToString();
        }

        /// <summary>
        /// Converts a label variant to its variant group.
        /// </summary>
        /// <param name="variant">Label variant</param>
        /// <returns>Variant group</returns>
        public static EslVariants ToEslVariants(this EslVariant variant)
        {
            // Uses the same code as ToShortString, so a group's value equals its letter code.
            if (variant == EslVariant.UNKNOWN) return EslVariants.UNKNOWN;
            else return (EslVariants)(((ushort)variant & 0x1f) | 0x40);
        }
    }

    public class VariantInfo
    {
        /// <summary>
        /// RootVariant is not set here and keeps its default.
        /// </summary>
        public VariantInfo(EslVariant variant, int width, int height, int Bpp, int PageSize, bool CompactImage, BatteryType BatteryType)
        {
            this.Variant = variant;
            this.Width = width;
            this.Height = height;
            this.Bpp = Bpp;
            this.PageSize = PageSize;
            this.CompactImage = CompactImage;
            this.BatteryType = BatteryType;
        }

        public EslVariant Variant { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Bpp { get; set; }

        public int PageSize { get; set; }

        public bool CompactImage { get; set; }

        public EslVariant RootVariant { get; set; }

        public BatteryType BatteryType { get; set; }
    }
}
