// The player's own requests to a backend it did not start (another player's): the game's wire form, as
// BestHttpBackendConnection sends it, for what the player readies before the game starts.
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Backend;

/// <summary>
/// POST "{endpoint}{path}?apiKey=..&amp;userId=..&amp;deviceId=..", the body encoded with the
/// connection info's AES key; answers the decoded body, or throws when the backend refuses.
/// </summary>
public class BackendClient
{
    private static readonly HttpClient http = new HttpClient();

    private readonly string endpoint;
    private readonly string apiKey;
    private readonly BackendCodec codec;

    public BackendClient(string endpoint, string apiKey, string aesKey)
    {
        this.endpoint = endpoint;
        this.apiKey = apiKey;
        codec = new BackendCodec(aesKey);
    }

    public JToken Send(string path, string userId, JObject body)
    {
        string url = endpoint + path + "?apiKey=" + Uri.EscapeDataString(apiKey ?? "") + "&userId=" + Uri.EscapeDataString(userId ?? "") + "&deviceId=";
        using (HttpResponseMessage response = http.PostAsync(url, new ByteArrayContent(codec.Encode(body))).Result)
        {
            byte[] data = response.Content.ReadAsByteArrayAsync().Result;
            JToken answer = data.Length > 0 ? codec.Decode(data) : null;
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(path + " answered " + (int)response.StatusCode + " " + answer);
            }
            return answer;
        }
    }

    /// <summary>
    /// The account of the id, made by its login, with its tutorials done (as the first player's).
    /// </summary>
    public void PrepareReturning(string playerId)
    {
        Send("user/login", null, new JObject { ["valueOne"] = playerId });
        Send("user/updateTutorialProgress", playerId, new JObject { ["valueOne"] = int.MaxValue, ["valueTwo"] = -1 });
    }
}
