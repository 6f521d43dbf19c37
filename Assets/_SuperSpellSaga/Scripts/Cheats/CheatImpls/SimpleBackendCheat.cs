/*
 * Sends a fixed cheat code with a fixed parameter array given at construction. After a successful
 * response it runs an optional FinishCallback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class SimpleBackendCheat : BackendCheat
    {
        private readonly string name;
        
        private readonly string cheatCode;
        private readonly object[] parameters;

        /// <summary>
        /// Runs after the returned user has been applied and the success toast shown. While it is
        /// unset (null), nothing extra happens.
        /// </summary>
        public Action FinishCallback { get; set; }

        public SimpleBackendCheat(string name, string cheatCode, params object[] parameters)
        {
            this.name = name;
            this.cheatCode = cheatCode;
            this.parameters = parameters;
        }

        public override string Name { get => name; }
        public override void Execute()
        {
            SendCheatRequest(cheatCode, parameters);
        }

        protected override void OnRequestFinished()
        {
            base.OnRequestFinished();
            
            FinishCallback?.Invoke();
        }
    }
}
