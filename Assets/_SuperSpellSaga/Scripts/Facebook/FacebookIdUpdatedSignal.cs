#region Using Statements

using UnityUtilities.Communication.Signals.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Sent by UpdateFacebookIdCommand with the Facebook ID it checked, whether or not it changed;
    /// empty when no one is logged in.
    /// </summary>
    public class FacebookIdUpdatedSignal : Signal<string>
    {
    }
}
