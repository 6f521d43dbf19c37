/*
 * Signal carrying a Facebook user id, or an empty string when no one is logged in.
 */
#region Using Statements

using UnityUtilities.Communication.Signals.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    public class UpdateFacebookIdSignal : Signal<string>
    {
    }
}
