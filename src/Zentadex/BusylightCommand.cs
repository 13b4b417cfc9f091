/*
 * Lists the kinds of command a Busylight can be sent, from a steady light to alerts, jingles,
 * pulses and blinks.
 */
namespace Zentadex
{
    public enum BusylightCommand
    {
        Light,
        Alert,
        Jingle,
        Pulse,
        Alert2,
        AlertAndReturn,
        ColorWithFlash,
        Blink,
        AlertSpecificTime,
        JingleAndColor,
    };
}
