/*
 * Sets the user's premium score on the backend to the value fixed at construction, by sending the
 * "setPremiumScore" cheat through BackendCheat with that integer as its only parameter.
 */
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class PremiumizeCheat : BackendCheat
    {
        private readonly string name;
        private readonly int premiumScore;

        public PremiumizeCheat(string name, int premiumScore)
        {
            this.name = name;
            this.premiumScore = premiumScore;
        }
        public override string Name { get => name; }
        public override void Execute()
        {
            SendCheatRequest("setPremiumScore", premiumScore);
        }
    }
}
