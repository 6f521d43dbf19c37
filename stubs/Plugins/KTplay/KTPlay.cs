// Stand-in for the KTplay community SDK: the overlay never shows and no user is ever signed in.
using UnityEngine;

/// <summary>The SDK's component on a kept scene object; the overlay itself is never shown here.</summary>
public class KTPlay : MonoBehaviour
{
    public static bool IsShowing()
    {
        return false;
    }
}

public static class KTAccountManager
{
    public delegate void KTLoginStatusChangeDelegate(bool isLoggedIn, KTUser user);

    public delegate void KTUpdateProfileCallback(bool success, KTUser user, KTError error);

    public static bool isLoggedIn()
    {
        return false;
    }

    /// <summary>Nobody signs in here, so the login status never changes and the delegate is never called.</summary>
    public static void SetLoginStatusChangeDelegate(KTLoginStatusChangeDelegate statusChanged) { }

    public static void setUserProfileLocks(int locks) { }

    /// <summary>Without a signed-in user the update fails.</summary>
    public static void UpdateProfile(string nickname, string avatarPath, int gender, KTUpdateProfileCallback callback)
    {
        if (callback != null) callback(false, null, new KTError(0, "No KTplay user is signed in"));
    }
}

public class KTUser
{
}

public class KTError
{
    public KTError(long code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public long code;
    public string description;
}
