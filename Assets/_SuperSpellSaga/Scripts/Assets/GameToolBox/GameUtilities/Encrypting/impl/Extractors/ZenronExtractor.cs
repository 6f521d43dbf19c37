/*
 * Maps an id string to one of seven fixed numbers, chosen by the sum of its digits modulo the pool
 * size.
 */
using Assets.GameToolBox.GameUtilities.Encrypting.api;

namespace Assets.GameToolBox.GameUtilities.Encrypting.impl.Extractors
{

    public class ZenronExtractor : IHashExtractor  {

	    private readonly string id;

	    public ZenronExtractor(string id) {
            this.id = id;
        }

	    public int Extract() {
		    int[] digitPool = {7, 9, 13, 17, 23, 27, 33};
		    int digitSum = 0;
		    int result;

		    foreach (var c in id) {
			    if (char.IsDigit(c)) {
				    digitSum += int.Parse(c.ToString());
			    }
		    }

		    // For "a12b5" the digit sum is 8, giving index 1 and result 9; an id with no digits
		    // gives 7.
		    result = digitSum % digitPool.Length;

		    return digitPool[result];
	    }
    }

}
