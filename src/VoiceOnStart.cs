/*
 * Starts a voice clip from an asset bundle when the object starts; an empty bundle or clip name
 * plays nothing.
 */
using UnityEngine;

public class VoiceOnStart : MonoBehaviour {
	[SerializeField, AssetBundleName] private string _bundle;
	[SerializeField] private string _clipName;


	private void Start() {
		SoundManager.PlayVoiceFromAssetBundle(_bundle, _clipName);
	}
}
