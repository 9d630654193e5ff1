/*
 * Declares a contract for objects that can force a rebuild.
 */
namespace tk2dRuntime {
	public interface ISpriteCollectionForceBuild {
		/// <summary>
		/// Reports whether this object uses the given sprite collection.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
