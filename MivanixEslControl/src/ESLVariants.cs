/*
 * Gives label hardware codes in three forms: display families and per-model variant bytes, both
 * keyed by character codes, and a bit-packed variant word. In that word the low five bits name the
 * base model and the upper bits carry colour and feature flags. Colour codes, firmware update
 * states and the callback signature that EslBaseStation.BeginFirmwareUpdate takes complete the
 * set. Many members share a value, so a value maps back to a name only up to its aliases.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Each family's value is the character code of its variant byte; for example 'H' is 72.
    /// EE15x_PE15x is written as 84, which is 'T', the byte every 1.54-inch model uses in
    /// EslVariants.
    /// </summary>
    public enum EslVariantGroup
    {
        Unknown = 0,
        /// <summary>
        /// The Display Name holds the text for a family and can be read through the DataAnnotations
        /// DisplayAttribute.
        /// </summary>
        [Display(Name = "e-paper 1.54\"")]
        EE15x_PE15x = 84,
        [Display(Name = "e-paper 2\" (EE20x)")]
        EE20x = 'H',
        [Display(Name = "e-paper 2.1\" (EE213)")]
        EE213 = 'W',
        [Display(Name = "e-paper 2.1\" (EE214)")]
        EE214 = 'A',
        [Display(Name = "e-paper 2.66\"")]
        EE266 = 'B',
        [Display(Name = "e-paper 2.9\"")]
        EE29x_PE29x = 'V',
        [Display(Name = "e-paper 4.x\"")]
        EE4xx = 'Q',
        [Display(Name = "e-paper 5.83\"")]
        EE583 = 'X',
        [Display(Name = "e-paper 5.84\"")]
        EE584 = 0x5a,
        [Display(Name = "e-paper 7.4\"")]
        EE740 = 'R',
        [Display(Name = "e-paper 7.5\"")]
        EE750 = 'Y',
        [Display(Name = "e-paper 11.6\"")]
        EE1160 = 'N',
        [Display(Name = "e-paper 13.3\"")]
        EE1330 = 'K',
        [Display(Name = "TFT 32\" (ET3200)")]
        ET3200 = 'P',
        [Display(Name = "TFT 3.5\" (ET350)")]
        ET350 = 'S',
        [Display(Name = "TFT 10\" (ET1002)")]
        ET1002 = 'L',
        [Display(Name = "TFT wide")]
        ET1100 = 'M',
        [Display(Name = "HM-A300E (Printer)")]
        HM_A300E = 0x5E,
    }

    #region VariantByte
    /// <summary>
    /// Several models share one variant byte: every 1.54-inch model is 'T' and every 2.9-inch model
    /// is 'V'. So the byte tells a display family apart, not a model, and ToString on such a value
    /// returns only one of the names that share it.
    /// </summary>
    [Flags]
    public enum EslVariants
    {
        UNKNOWN = 0x00,

        EE150 = 'T',
        EE150R = 'T',  // Red
        EE152 = 'T',
        PE152 = 'T',
        PE152R = 'T',  // Red
        PE153 = 'T',  // B/W
        PE153R = 'T',  // Red
        PE152Y = 'T',  // Yellow
        EE153 = 'T',  // B/W
        EE153R = 'T',  // Red
        EE153Y = 'T',  // Yellow
        EE200 = 'H',
        EE201 = 'I',
        EE202 = 'D',
        EE202R = 'D',
        EE213 = 'W',
        EE213R = 'W',
        EE213Y = 'W',
        EE213S = 'W',
        EE214 = 'A',
        EE214R = 'A',
        EE214Y = 'A',
        EE214RY = 'A',
        EE266 = 'B',
        EE266R = 'B',
        EE266RY = 'B',
        EE290 = 'V',
        EE290R = 'V',
        EE292 = 'V',
        PE292 = 'V',
        PE292R = 'V',
        PE293 = 'V',
        PE293R = 'V',
        EE293R_N = 'V',
        EE292Y = 'V',
        RE294 = 'V',
        PE292L = 'V',
        EE293 = 'V',  // B/W
        EE293R = 'V',  // Red
        EE293Y = 'V',  // Yellow
        EE293RY = 'V',  // Red + Yellow
        EE293L = 'V',
        EE420 = 'E',
        EE420R = 'E',
        EE420Y = 'E',
        EE420RY = 'E',  // Red/Yellow
        EE440 = 'Q',
        EE583 = 'X',
        EE583R = 'X',
        /// <summary>
        /// This has the same value as EslVariantGroup.EE584, so the group code and the variant byte
        /// agree.
        /// </summary>
        EE584 = 0x5A,
        EE584R = 0x5A,
        EE740 = 'R',
        EE750 = 'Y',
        EE750RY = 'Y',
        EE750R = 'Y',
        EE750Y = 'Y',
        ET350 = 'S',
        ET1002 = 'L',
        ET1100 = 'M',
        EE1160 = 'N',
        EE1160R = 'N',
        EE1330 = 'K',
        EE1330R = 'K',

        ME154R = 'T',
        SE214R = 'A',
        SE266R = 'B',
        SE290R = 'V',
        SE420R = 'E',
        SE583R = 'X',
        SE1160R = 'N',

        ME154RY = 'T',
        SE214RY = 'A',
        SE266RY = 'B',
        SE290RY = 'V',
        SE420RY = 'E',
        SE583RY = 'X',
        SE1160RY = 'N',

        SE290A = 'V',
        SE290AR = 'V',
        SE290ARY = 'V',

        SE214F = 'A',

        /// <summary>
        /// This has the same value as EslVariantGroup.HM_A300E.
        /// </summary>
        HM_A300E = 0x5E,
    }
    #endregion VariantByte

    #region Masks
    /// <summary>
    /// The low five bits hold the base model number and higher bits are flags. For example EE290R
    /// is 0x16 | 0x20 = 0x36; 0x36 &amp; VARIANT_MASK gives 0x16 (EE290), while 0x36 &amp;
    /// COLOR_MASK gives 0x20 (HAS_RED).
    /// </summary>
    [Flags]
    public enum EslVariant
    {
        VARIANT_MASK = 0x1F,
        /// <summary>
        /// This mask shares no bit with VARIANT_MASK, so ANDing a value with it strips the base
        /// model and keeps the flags it covers.
        /// </summary>
        FEATURE_MASK = 0x1F7FE0,
        /// <summary>
        /// Both colour bits set means red plus yellow, as in EE293RY: 0x16 | 0x60 = 0x76.
        /// </summary>
        COLOR_MASK = 0x60,
        HAS_RED = 0x20,
        HAS_YELLOW = 0x40,
        HAS_POWER = 0x80,
        LOW_TEMPERATURE = 0x100,
        RECHARGEBLE_BATT = 0x0200,
        NEW_HOUSING = 0x8000,
        EXTERNAL_FLASH = 0x010000,
        HAS_NFC = 0x020000,
        SLINE = 0x040000,
        MLINE = 0x080000,
        SLINE_B = 0x100000,
        /// <summary>
        /// This equals SLINE | MLINE | SLINE_B, so a nonzero AND with it shows that some
        /// product-line bit is set.
        /// </summary>
        SLINE_MLINE = 0x1c0000,
        /// <summary>
        /// Feature bits the label screens test; no label reports them yet.
        /// </summary>
        HasLed = 0x0400,
        /// <summary>
        /// Bits 0x0400 to 0x1000 fall inside FEATURE_MASK, so masking with it keeps them.
        /// </summary>
        HasET1002 = 0x0800,
        HasPowerSaving = 0x1000,
        /// <summary>
        /// Models the label screens and the factory dialog name; none of today's labels reports
        /// them, so each has a bit of its own (an alias of a model would rename that model).
        /// </summary>
        EtIxxV4 = 0x400000,
        /// <summary>
        /// Like EtIxxV4, these bits lie above both FEATURE_MASK and BootMode, so neither mask keeps
        /// them.
        /// </summary>
        EtIxxV8 = 0x800000,
        EtIxxV9 = 0x1000000,
        EtIxxV12 = 0x2000000,
        IL0015 = 0x4000000,

        UNKNOWN = 0x00,
        /// <summary>
        /// Bit 21 lies outside both VARIANT_MASK and FEATURE_MASK, so it survives neither mask.
        /// </summary>
        BootMode = 0x200000,
        EE150 = 0x14,
        EE150R = EE150 | HAS_RED,  // Red
        /// <summary>
        /// Composite models OR option bits onto a base code. PE152 is 0x14 | 0x80 | 0x8000 |
        /// 0x20000 = 0x28094, whose low five bits still give EE150.
        /// </summary>
        EE152 = EE150 | HAS_POWER | HAS_NFC,
        PE152 = EE150 | HAS_POWER | NEW_HOUSING | HAS_NFC,
        PE152R = EE150R | HAS_POWER | HAS_NFC,  // Red
        PE153 = EE150 | HAS_POWER,  // B/W
        PE153R = EE150R | HAS_POWER,  // Red
        EE153 = EE150 | NEW_HOUSING,  // B/W
        EE153R = EE150R | NEW_HOUSING,  // Red
        EE153Y = EE150 | HAS_YELLOW,  // Yellow
        EE200 = 0x08,
        EE201 = 0x09,
        EE202 = 0x04,
        EE202R = EE202 | HAS_RED,
        EE213 = 0x17,
        EE213R = EE213 | HAS_RED,
        EE213Y = EE213 | HAS_YELLOW,
        /// <summary>
        /// This is built on EE213R rather than EE213, so it carries HAS_RED as well as HAS_POWER:
        /// 0x17 | 0x20 | 0x80 = 0xB7.
        /// </summary>
        EE213S = EE213R | HAS_POWER,
        EE214 = 0x01,
        EE214R = EE214 | HAS_RED,
        EE214Y = EE214 | HAS_YELLOW,
        EE214L = EE214 | LOW_TEMPERATURE | NEW_HOUSING,
        EE214RY = EE214 | HAS_RED | HAS_YELLOW,
        EE266 = 0x02,
        EE266R = EE266 | HAS_RED,
        EE266RY = EE266 | HAS_RED | HAS_YELLOW,
        EE290 = 0x16,
        EE290R = EE290 | HAS_RED,
        EE292 = EE290 | HAS_POWER | HAS_NFC,
        PE292 = EE290 | HAS_POWER | NEW_HOUSING | HAS_NFC,
        PE292R = EE290R | HAS_POWER | HAS_NFC,
        PE293 = EE290 | HAS_POWER,
        PE293R = EE290R | HAS_POWER,
        EE293R_N = EE290R | HAS_NFC,
        RE294 = EE290 | HAS_POWER | RECHARGEBLE_BATT | NEW_HOUSING | HAS_NFC,
        PE292L = EE290 | HAS_POWER | LOW_TEMPERATURE | NEW_HOUSING | HAS_NFC,
        EE293 = EE290 | NEW_HOUSING,  // B/W
        EE293R = EE290R | NEW_HOUSING,  // Red
        EE293Y = EE290 | HAS_YELLOW,  // Yellow
        EE293RY = EE290 | HAS_RED | HAS_YELLOW,  // Red + Yellow
        EE293L = EE290 | LOW_TEMPERATURE | NEW_HOUSING,
        EB4000 = 0x06,
        ET3200 = 0x10,
        EE420 = 0x05,
        EE420R = EE420 | HAS_RED,
        EE420Y = EE420 | HAS_YELLOW,
        EE420RY = EE420 | HAS_RED | HAS_YELLOW,  // Red/Yellow
        EE440 = 0x11,
        EE583 = 0x18,
        EE583R = EE583 | HAS_RED,
        EE583RY = EE583 | HAS_RED | HAS_YELLOW,
        EE584 = 0x1A,
        EE584R = EE584 | HAS_RED,
        EE740 = 0x12,
        EE750 = 0x19,
        EE750RY = EE750 | HAS_RED | HAS_YELLOW,
        EE750R = EE750 | HAS_RED,
        EE750Y = EE750 | HAS_YELLOW,
        ET350 = 0x13,
        ET1002 = 0x0C,
        ET1100 = 0x0D,
        EE1160 = 0x0E,
        EE1160R = EE1160 | HAS_RED,
        EE1330 = 0x0B,
        EE1330R = EE1330 | HAS_RED,

        ME154R = EE150R | MLINE,
        SE214R = EE214R | SLINE,
        SE266R = EE266R | SLINE,
        SE290R = EE290R | SLINE,
        SE420R = EE420R | SLINE,
        SE583R = EE583R | SLINE,
        SE1160R = EE1160R | SLINE,

        /// <summary>
        /// This is spelled out from EE150 instead of being built on a red-yellow model; it comes to
        /// 0x14 | 0x60 | 0x80000 = 0x80074.
        /// </summary>
        ME154RY = EE150 | HAS_RED | HAS_YELLOW | MLINE,
        SE214RY = EE214RY | SLINE,
        SE266RY = EE266RY | SLINE,
        SE290RY = EE293RY | SLINE,
        SE420RY = EE420RY | SLINE,
        SE583RY = EE583RY | SLINE,
        SE1160RY = EE1160 | HAS_RED | HAS_YELLOW | SLINE,

        /// <summary>
        /// The A models use SLINE_B (0x100000) in place of SLINE, and all three keep EE290's base
        /// code 0x16.
        /// </summary>
        SE290A = EE290 | SLINE_B,
        SE290AR = EE290R | SLINE_B,
        SE290ARY = EE290 | HAS_RED | HAS_YELLOW | SLINE_B,

        /// <summary>
        /// This carries LOW_TEMPERATURE with SLINE but, unlike EE214L, has no NEW_HOUSING.
        /// </summary>
        SE214F = EE214 | LOW_TEMPERATURE | SLINE,

        /// <summary>
        /// The base code 0x1E differs from the variant byte 0x5E that EslVariants and
        /// EslVariantGroup give this model.
        /// </summary>
        HM_A300E = 0x1E,
    }
    #endregion Masks
    #region ESL HW-variants
    /// <summary>
    /// Red and Gold share the value 4, so any code comparing values treats them as one colour;
    /// White is 0.
    /// </summary>
    public enum EslColors
    {
        Black = 1,
        Red = 4,
        Gold = 4,
        White = 0,
    }
    #endregion HW-variants

    #region FirmwareUpdate
    public enum FirmwareUpdateState
    {
        /// <summary>
        /// partly file uploaded
        /// </summary>
        UploadProgress = 0x01,

        /// <summary>
        /// error during transfer
        /// </summary>
        UploadError = 0x02,

        /// <summary>
        /// upload was cancelled
        /// </summary>
        UploadAborted = 0x03,

        /// <summary>
        /// file successfully uploaded
        /// </summary>
        UploadFirmwareComplete = 0x04,

        /// <summary>
        /// firmware file is not valid
        /// </summary>
        FilewareFileNotValid = 0x05,

        /// <summary>
        /// firmware file is valid
        /// </summary>
        FirmwareFileValid = 0x06,

        // The names the program's forms use for the states above.
        InProgress = UploadProgress,
        /// <summary>
        /// Completed and Success both equal UploadFirmwareComplete (4), so they compare equal and
        /// cannot both be case labels in one switch.
        /// </summary>
        Completed = UploadFirmwareComplete,
        Success = UploadFirmwareComplete,
        FileTransferFailed = UploadError,
        StartFailed = UploadAborted,
    }

    /// <summary>
    /// This is the callback signature EslBaseStation.BeginFirmwareUpdate takes. It passes the
    /// update parameters, a FirmwareUpdateState and a progress count whose unit the enum does not
    /// fix.
    /// </summary>
    public delegate void FirmwareUpdateProgress(FirmwareUpdateParams p, FirmwareUpdateState state, uint progress);
    #endregion FirmwareUpdate
}
