/*
 * Abstract MonoBehaviour base for radio buttons that leaves the active display and the activation
 * callback to subclasses.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
    public abstract class RadioButton : MonoBehaviour, IRadioButton
    {
        public abstract void SetActive(bool isActive);

        public abstract void SetActivationCallback(Action callback);
    }
}
