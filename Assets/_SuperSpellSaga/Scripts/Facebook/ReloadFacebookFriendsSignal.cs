#region Using Statements

using UnityUtilities.Communication.Signals.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Asks for the Facebook friends to be loaded again; FacebookService listens while logged in.
    /// </summary>
    public class ReloadFacebookFriendsSignal : Signal
    {
    }
}
