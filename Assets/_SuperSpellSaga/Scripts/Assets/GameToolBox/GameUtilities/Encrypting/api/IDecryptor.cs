/*
 * A contract that turns a checksum string back into a value of type T, using an integer supplied
 * by a hash extractor.
 */
namespace Assets.GameToolBox.GameUtilities.Encrypting.api {
    public interface IDecryptor<T> {
        T Decrypt(IHashExtractor extractor, string checksum);
    }
}
