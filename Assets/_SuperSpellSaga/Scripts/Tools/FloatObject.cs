/*
 * Holds one ObscuredFloat in a reference type, started from an int value.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    public class FloatObject
    {
        public ObscuredFloat Value;

        public FloatObject(int StartValue)
        {
            Value = StartValue;
        }
    }
}
