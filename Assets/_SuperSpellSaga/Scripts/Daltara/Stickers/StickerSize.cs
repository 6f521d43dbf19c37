/*
 * A serializable enum with three sticker sizes: Small is 0, Medium is 1 and Large is 2.
 */
namespace Daltara.Stickers {

	[System.Serializable]
	public enum StickerSize {
		Small, Medium, Large
	}
}
