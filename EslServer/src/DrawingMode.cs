/*
 * Enumerates twelve drawing modes with explicit values 0 through 11, so each member's number stays
 * fixed even if members are reordered.
 */
namespace EslServer
{
    public enum DrawingMode
    {
        SELECT = 0,
        MOVE = 1,
        TEXT = 2,
        LINE = 3,
        RECTANGLE = 4,
        ELLIPSE = 5,
        BARCODE = 6,
        IMAGE = 7,
        TIME_STAMP = 8,
        SECTION = 9,
        LEDS = 10,
        NFC = 11,
    }
}
