// Stand-in for the Amplitude SDK: analytics; events are accepted and dropped, the device id is kept.
using System;
using System.Collections.Generic;

public class Amplitude
{
    private static readonly Amplitude instance = new Amplitude();

    private string deviceId;

    public static Amplitude Instance
    {
        get { return instance; }
    }

    public bool logging { get; set; }

    public void init(string apiKey, string userId) { }

    public void trackSessionEvents(bool enabled) { }

    /// <summary>Until set, a random id stands for this device.</summary>
    public string getDeviceId()
    {
        if (deviceId == null) deviceId = Guid.NewGuid().ToString();
        return deviceId;
    }

    public void setDeviceId(string newDeviceId)
    {
        deviceId = newDeviceId;
    }

    public void logEvent(string eventName, IDictionary<string, object> eventProperties) { }

    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature, string revenueType, IDictionary<string, object> eventProperties) { }
}
