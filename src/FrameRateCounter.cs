/*
 * Shows the smoothed frame rate as a whole number each frame.
 */
using UnityEngine;

public class FrameRateCounter : MonoBehaviour {

	[SerializeField]
	TMPro.TMP_Text text;

	private void Update () {
        text.SetText(Mathf.RoundToInt((1f / Time.smoothDeltaTime)) + "");  
	}
}
