// Stand-in support shared by the sign-in stand-ins (Facebook, the game service): the device's person, one id and name for
// every player process of this machine's user, so two processes are one person on two devices.
using System;
using System.Security.Cryptography;
using System.Text;

public static class DevicePerson
{
    /// <summary>A number, as Facebook's user ids are, taken from the machine's and the user's name.</summary>
    public static string Id
    {
        get
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return (BitConverter.ToUInt64(hash, 0) >> 12).ToString();
            }
        }
    }

    public static string Name
    {
        get { return Environment.UserName; }
    }
}
