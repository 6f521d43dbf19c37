/*
 * A contract that turns a value of type T into a string, using an integer supplied by a hash
 * extractor.
 */
namespace Assets.GameToolBox.GameUtilities.Encrypting.api {
    public interface IEncryptor<T> {
        string Encrypt(IHashExtractor extractor, T value);
    }
}
