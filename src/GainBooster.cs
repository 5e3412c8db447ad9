/*
 * Scales both channels by a gain and keeps the average absolute level of the latest output sample
 * for a display meter.
 */
using UnityEngine;

public class GainBooster : SoundEffect {
	float _gain;
	//public parameter to put on displays
	float volume;
	
	public GainBooster() {
        _gain = 1f;
		
		volume = 0f;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			sample_l = sample_l * _gain;
			sample_r = sample_r * _gain;
			UpdateVolumeLevel(sample_l, sample_r);
		}
	}
	
	void UpdateVolumeLevel(float sample_l, float sample_r) {
		volume = (Mathf.Abs(sample_l) + Mathf.Abs(sample_r))/2f;
	}
	
	public float GetVolumeLevel() {
		return Mathf.Clamp01(volume * Mathf.Sqrt(2));
	}
	
	public void SetGain(float gain) {
		// 0 maps to 0 and 0.5 to 1, while 1 gives (20−1)/(4.47−1) ≈ 5.47.
		_gain = (Mathf.Pow(20f, gain)-1f)/(Mathf.Pow(20f,0.5f)-1f);
	}	
}
