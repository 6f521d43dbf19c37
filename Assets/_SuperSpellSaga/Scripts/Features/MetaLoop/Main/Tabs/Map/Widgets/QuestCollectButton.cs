/*
 * A button that also shows a count: SetCount writes the number into its amount text as a
 * LocalizedNumber, and the localization component formats it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets
{
    public class QuestCollectButton : BaseButton
    {
        [UnityEngine.SerializeField] private LocalizedTextComponent amountTxt;

        public void SetCount(int count)
        {
            amountTxt.SetText(new LocalizedNumber(count));
        }
    }
}
