/*
 * Names a dialog type to open, fixed at construction, plus an optional context that can be set
 * afterwards.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.VOs
{
    public class OpenDialogVO
    {
        public Type DialogType { get; private set; }
        public IDialogContext Context { get; set; }

        public OpenDialogVO(Type dialogType)
        {
            DialogType = dialogType;
        }
    }
}
