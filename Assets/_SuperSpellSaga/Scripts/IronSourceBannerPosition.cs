/// <summary>
/// The members start at 1, so the default value 0 is not a named position.
/// </summary>
public enum IronSourceBannerPosition {
	TOP = 1,
	BOTTOM = 2
}
