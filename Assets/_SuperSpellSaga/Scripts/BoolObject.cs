/*
 * Holds one ObscuredBool value, initially false, inside a class instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class BoolObject
{
    public ObscuredBool Value = false;
}
