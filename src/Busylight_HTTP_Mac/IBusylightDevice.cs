/*
 * Describes one Busylight device through read-only properties: identifying strings such as product
 * ID, HID path, USB ID and firmware release, plus flags for the features it supports.
 */
namespace Busylight_HTTP_Mac
{
    public interface IBusylightDevice
    {
        string HIDDevicePath { get; }
        string ProductID { get; }
        string FirmwareRelease { get; }
        string USBID { get; }
        bool IsSoundSupported { get; }
        bool IsLightSupported { get; }
        bool IsInputEventSupported { get; }
        bool IsJingleClipSupport { get; }
        bool IsBootloaderSupported { get; }
        bool IsUniqueIDSupported { get; }
        string UniqueID { get; }
    }
}
