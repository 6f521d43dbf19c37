/*
 * A radio button that can be set active or inactive and given an activation callback.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
    public interface IRadioButton
    {
        void SetActive(bool isActive);

        void SetActivationCallback(Action callback);
    }
}
