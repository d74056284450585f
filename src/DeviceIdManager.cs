/*
 * Returns Unity's device unique identifier, which AnalyticsManager.Init uses as the user id.
 */
using UnityEngine;

public class DeviceIdManager : SingletonTemplate<DeviceIdManager> {
    public string GetId() {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
