/*
 * A contract for a source that supplies the integer that encryptors and decryptors take through
 * their extractor argument.
 */
namespace Assets.GameToolBox.GameUtilities.Encrypting.api {
    public interface IHashExtractor {
        int Extract();
    }
}
