// Stand-in for the XR device's SDK (global namespace, as its types are): its enums and the device's
// state, which the host's side sets: the latest controller type and which bools are on for which device.
using System.Collections.Generic;

public enum TELDEREX_Device
{
    INVALID,
    LEFT_HAND,
    RIGHT_HAND
}

public enum TELDEREX_Bool
{
    TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED,
    TELDEREX_BOOL_LEFT_HAND_TRACKING_PAINTING
}

public enum ControllerType
{
    TELDEREX_CONTROLLER_MOTION,
    TELDEREX_CONTROLLER_HAND_TRACKING
}

public static class TELDEREX_DeviceState
{
    static readonly HashSet<(TELDEREX_Device, TELDEREX_Bool)> boolsOn = new HashSet<(TELDEREX_Device, TELDEREX_Bool)>();

    public static ControllerType LatestControllerType { get; set; }

    public static bool GetBool(TELDEREX_Device device, TELDEREX_Bool key)
    {
        return boolsOn.Contains((device, key));
    }

    public static void SetBool(TELDEREX_Device device, TELDEREX_Bool key, bool on)
    {
        if (on)
            boolsOn.Add((device, key));
        else
            boolsOn.Remove((device, key));
    }

    /// <summary>
    /// No input and a plain controller, as a device that was just connected.
    /// </summary>
    public static void Reset()
    {
        boolsOn.Clear();
        LatestControllerType = ControllerType.TELDEREX_CONTROLLER_MOTION;
    }
}
