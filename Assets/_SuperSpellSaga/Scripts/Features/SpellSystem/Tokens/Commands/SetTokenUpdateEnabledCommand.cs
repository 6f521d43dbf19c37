/*
 * Lets a caller, identified by an anchor object, add or withdraw its request to disable token
 * updates on a shared TokenModel, and announces only real changes in UpdateTokens.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Commands {
    using Models;
    using CodeStage.AntiCheat.ObscuredTypes;
    using GameUtilities.Communication.Commands.api;
    using Signals;
    using GameUtilities.Communication.Registries.impl;

    public class SetTokenUpdateEnabledCommand : ICommand<object, ObscuredBool> {
        readonly TokenModel model;

        public SetTokenUpdateEnabledCommand(TokenModel model) {
            this.model = model;
        }

        public void Execute(object anchor, ObscuredBool update) {
            // The value is read before the change so the later comparison can tell whether this
            // call flipped UpdateTokens; calls that leave it unchanged dispatch no signal.
            var wasEnabled = (bool)model.UpdateTokens;
            if (update) {
                model.UpdateDisabledAnchors.Remove(anchor);
            } else {
                model.UpdateDisabledAnchors.Add(anchor);
            }

            if ((bool)model.UpdateTokens != wasEnabled) {
                GlobalContext.GetSignal<TokenUpdateChangedSignal>().Dispatch();
            }
        }
    }
}
