// Stand-in for the NativeShare plugin: there is no device share sheet here, so a share is only logged.
using UnityEngine;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Debug.Log("[NativeShare] " + subject + ": " + body);
    }
}
