namespace Bowser
{
    /// <summary>
    /// The game's access to the XR device's input.
    /// </summary>
    public static class BowserXR
    {
        public static ControllerType GetLatestControllerType()
        {
            return TELDEREX_DeviceState.LatestControllerType;
        }

        public static bool GetDeviceBool(TELDEREX_Device device, TELDEREX_Bool key)
        {
            return TELDEREX_DeviceState.GetBool(device, key);
        }
    }
}
