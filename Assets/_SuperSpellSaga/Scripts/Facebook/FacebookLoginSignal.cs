#region Using Statements

using UnityUtilities.Communication.Signals.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Asks for a Facebook login; FacebookConfig binds it to FacebookLoginCommand.
    /// </summary>
    public class FacebookLoginSignal : Signal
    {
    }
}
