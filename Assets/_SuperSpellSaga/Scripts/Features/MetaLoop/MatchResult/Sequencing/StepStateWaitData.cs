/*
 * Describes an animator condition to wait on: the layer, the state short-name hash, and whether to
 * wait for leaving that state.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing
{
    public class StepStateWaitData
    {
        public int Layer;
        public int StateHash;
        public bool Inverse;

        public StepStateWaitData(int layer, int stateHash, bool inverse = false)
        {
            Layer = layer;
            StateHash = stateHash;
            Inverse = inverse;
        }
    }
}
