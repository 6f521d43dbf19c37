// Stand-in for the PreciseLocale plugin: the device language is this machine's UI culture (e.g. "en-US").
using System.Globalization;

public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        return CultureInfo.CurrentUICulture.Name;
    }
}
