/*
 * Single call that asks the user to accept the agreement.
 */
namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.UserConsent
{
    public interface IUserAgreementController
    {
        void RequestAgreement();
    }
}
