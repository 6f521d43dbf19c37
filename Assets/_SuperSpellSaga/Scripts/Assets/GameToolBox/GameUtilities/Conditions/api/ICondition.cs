/*
 * A contract for any check that reports, through one method, whether its condition currently
 * holds.
 */
namespace Assets.GameToolBox.GameUtilities.Conditions.api {
    public interface ICondition {

        bool IsFullfilled();
    }
}
