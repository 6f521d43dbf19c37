// The start: stands in for the device's other parts, in lines of standard input among the taps (Taps hands
// on each line that is not a path):
//   type <path> = <text>   the keyboard of the input field at the path: the field's text becomes <text>, Done
//   keyboard <text>        the on-screen keyboard a dialog opened (TouchScreenKeyboard): <text>, then Done
//   back                   the back key: Escape is down for one frame (with a keyboard shown, it hides it)
//   pause / resume         the app goes to the background and comes back (the engine's pause and focus)
//   url <link>             a link opens the app: the native activity sends it to the UrlManager
//   offline / online       the device loses its network and gets it back
// As a user reads the screen before acting, each line waits half a second after the one before; a line
// that names what is not there yet (a field, a keyboard) waits for it up to ten seconds.
using System;
using TMPro;
using UnityEngine;

public sealed class DeviceLines
{
    private const int WaitFrames = 600;
    private const int ShownFrames = 30;

    // The player's object the native side sends links to, by name (the game's UrlManager singleton).
    private const string UrlReceiver = "UrlManager";

    private int waited;
    private int shown;

    /// <summary>Whether the line is one of the device's (not a tap's path).</summary>
    public bool Owns(string line)
    {
        string word = line.Split(' ')[0];
        switch (word)
        {
            case "type":
            case "keyboard":
            case "url":
                return true;
            case "back":
            case "pause":
            case "resume":
            case "offline":
            case "online":
                return line == word;
        }
        return false;
    }

    /// <summary>Runs the line once the screen is ready for it; false while it still waits.</summary>
    public bool Run(string line)
    {
        string word = line.Split(' ')[0];
        string rest = line.Substring(word.Length).Trim();
        TMP_InputField field = null;
        bool ready = true;
        if (word == "type")
        {
            int equals = rest.IndexOf(" =", StringComparison.Ordinal);
            GameObject target = equals > 0 ? Taps.Find(rest.Substring(0, equals).Trim()) : null;
            field = target == null ? null : target.GetComponent<TMP_InputField>();
            ready = field != null && Taps.TakesTaps(target);
        }
        else if (word == "keyboard")
        {
            ready = TouchScreenKeyboard.Shown != null;
        }
        shown = ready ? shown + 1 : 0;
        if (shown < ShownFrames && ++waited < WaitFrames)
        {
            return false;
        }
        waited = 0;
        if (shown < ShownFrames)
        {
            shown = 0;
            Console.WriteLine("Device line dropped: " + line + (word == "type" ? " (no input field there)" : " (no keyboard shows)"));
            return true;
        }
        shown = 0;
        Console.WriteLine("Device: " + line);
        switch (word)
        {
            case "type":
                string text = rest.Substring(rest.IndexOf(" =", StringComparison.Ordinal) + 2);
                field.Type(text.StartsWith(" ") ? text.Substring(1) : text);
                break;
            case "keyboard":
                TouchScreenKeyboard.Shown.Type(rest);
                break;
            case "back":
                if (TouchScreenKeyboard.Shown != null)
                {
                    TouchScreenKeyboard.Shown.Cancel();
                }
                else
                {
                    Input.PressKey(KeyCode.Escape);
                }
                break;
            case "pause":
                Engine.Pause();
                break;
            case "resume":
                Engine.Resume();
                break;
            case "url":
                OpenUrl(rest);
                break;
            case "offline":
                Application.internetReachability = NetworkReachability.NotReachable;
                break;
            case "online":
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
        }
        return true;
    }

    /// <summary>
    /// The native activity hands the link that opened the app to the UrlManager (UnitySendMessage). A shared
    /// web link (https://host/?action=key&amp;name=value...) is opened by its page in the app's own scheme, as
    /// superspell://host/key?name=value... with each value escaped (the page reads its whole address, a
    /// value's '#' too).
    /// </summary>
    private static void OpenUrl(string link)
    {
        int action = link.IndexOf("/?action=", StringComparison.Ordinal);
        if (link.StartsWith("http") && action > 0)
        {
            string[] parts = link.Substring(action + "/?action=".Length).Split('&');
            link = "superspell://" + new Uri(link.Substring(0, action)).Host + "/" + parts[0] + "?";
            for (int i = 1; i < parts.Length; i++)
            {
                int equals = parts[i].IndexOf('=');
                string value = equals < 0 ? "" : Uri.UnescapeDataString(parts[i].Substring(equals + 1));
                link += (i > 1 ? "&" : "") + (equals < 0 ? parts[i] : parts[i].Substring(0, equals)) + "=" + Uri.EscapeDataString(value);
            }
            Console.WriteLine("  the page opens the app: " + link);
        }
        GameObject receiver = GameObject.Find(UrlReceiver);
        if (receiver == null)
        {
            Console.WriteLine("No " + UrlReceiver + " takes the link " + link);
            return;
        }
        receiver.SendMessage("OnOpenUrl", link);
    }
}
