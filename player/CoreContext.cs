// The start: the first scene's data assets (the core context asset and what it names), loaded from the
// game's data; the player sets on the connection info only the values of this run.
using Galbezo.Network.ConnectionProvider;
using UnityUtilities.Communication;

public static partial class Program
{
    /// <summary>
    /// The core context asset of the data, its connection info pointed at this run's backend
    /// stand-in: address, API key and AES key, also for the services on this machine.
    /// </summary>
    private static GameContextDefinition CreateCoreContext(string endpoint, string apiKey, string aesKey)
    {
        GameData.Load();
        AwsConnectionInfo info = GameData.Asset<AwsConnectionInfo>("AwsConnectionInfo");
        SetField(info, typeof(AwsConnectionInfo), "endpoint", endpoint);
        SetField(info, typeof(AwsConnectionInfo), "apiKey", apiKey);
        SetField(info, typeof(AwsConnectionInfo), "aesKey", aesKey);
        // The services (the room server's "match" calls) are on this machine, at this run's backend.
        foreach (AwsServiceInfo service in (System.Collections.Generic.List<AwsServiceInfo>)typeof(AwsConnectionInfo).GetField("services", Instance).GetValue(info))
        {
            SetField(service, typeof(AwsServiceInfo), "endpoint", endpoint);
            SetField(service, typeof(AwsServiceInfo), "apiKey", (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)apiKey);
        }
        return GameData.Asset<GameContextDefinition>("CoreContext");
    }
}
