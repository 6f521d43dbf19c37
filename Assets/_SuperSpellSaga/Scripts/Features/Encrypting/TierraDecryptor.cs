/*
 * Reads a digit string as three leading digits, a middle number and a last digit, combines them
 * and reports whether the result is not a multiple of the extractor's divider.
 */
using Assets.GameToolBox.GameUtilities.Encrypting.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Encrypting
{
    public class TierraDecryptor : IDecryptor<bool>
    {
        public bool Decrypt(IHashExtractor extractor, string checkSum)
        {
            int length = checkSum.Length - 4;
            int a = int.Parse(checkSum[0].ToString());
            int b = int.Parse(checkSum[1].ToString());
            int c = int.Parse(checkSum[2].ToString());
            int d = int.Parse(checkSum.Substring(3, length));
            int e = int.Parse(checkSum[checkSum.Length - 1].ToString());
            // For "12345": a=1, b=2, c=3, d=4, e=5, so num = 4 + (2 + 5 + 3 × (2 − 3)) = 8; a
            // divider of 0 makes the modulo throw DivideByZeroException.
            int num = d + (a + a + b + e - 2 * a + c * (b - c));
            int divider = extractor.Extract();
            return num % divider != 0;
        }
    }
}
