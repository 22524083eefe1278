/*
 * Attribute marking a field as an atlas region; atlasAssetField names the field that holds the
 * atlas asset.
 */
namespace Spine.Unity {
	/// <summary>
	/// Atlas region attribute for atlas region fields.</summary>
	public class SpineAtlasRegion : UnityEngine.PropertyAttribute {
		public string atlasAssetField;

		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
