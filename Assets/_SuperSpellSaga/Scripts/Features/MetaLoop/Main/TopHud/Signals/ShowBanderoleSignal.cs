using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    /// <summary>
    /// Signal to show the top hud banderole.
    /// </summary>
    public class ShowBanderoleSignal : Signal<BanderoleContext>
    {
    }
}
