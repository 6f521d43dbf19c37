/*
 * Draws the local player's own row in the friend list, with the score as a localized number and
 * the name as fixed text. A click sends null to the delegate's OnSelect, which the friend list
 * treats as clearing the selection, so clicking this row never selects it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Components.Buttons;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class LocalPlayerFriendListCellRenderer : BaseFriendListCellRenderer
    {
        [UnityEngine.SerializeField] private LocalizedTextComponent playerNameTxt;
        [UnityEngine.SerializeField] private LocalizedTextComponent friendProgressStagePointsTxt;
        
        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            friendProgressStagePointsTxt.SetText(new LocalizedNumber(data.Friend.Score.Score.Value, false));
            playerNameTxt.SetText(new FixedLocalizedText(data.Friend.Name));
        }

        protected override void OnClicked()
        {
            Delegate.OnSelect(null);
        }
    }
}
