namespace GameUtilities.AttributeSystem.api {
    /// <summary>
    /// Identifies a kind of attribute; inventories key attributes by Id.
    /// </summary>
    public interface IAttributeType {
        int Id { get; }
        string Name { get; }
    }
}
