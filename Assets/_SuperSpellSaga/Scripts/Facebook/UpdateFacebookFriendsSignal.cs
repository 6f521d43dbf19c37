#region Using Statements

using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Native;
using UnityUtilities.Communication.Signals.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Carries every Facebook friend loaded so far, after each friend list load.
    /// </summary>
    public class UpdateFacebookFriendsSignal : Signal<List<FacebookFriend>>
    {
    }
}
