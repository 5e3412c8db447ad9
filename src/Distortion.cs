/*
 * Distorts each stereo sample by shaping it with a clipping curve, smoothing it through a
 * second-order low-pass per channel set by the tone, and scaling the result by the output level.
 * Linear mode hard-clips at a limit that narrows as gain rises, then rescales the clipped range.
 * Logarithmic mode applies a log curve whose base grows with gain.
 */
using UnityEngine;

public class Distortion : SoundEffect {
	public enum DistortionMode {Linear, Logarithmic};
	
	DistortionMode _mode;
	float _level;
	float _tone;
	float _gain;
	
	// filters
	Filter filter_l, filter_r;
	
	public Distortion() {
        _level = 1;
        _tone = 0.5f;
        _gain = 0.5f;
		
		_mode = DistortionMode.Linear;
		
		filter_l = new Filter();
		filter_l.SetFilterMode(Filter.FilterMode.LowPass);
		filter_l.SetFilterOrder(Filter.FilterOrder.Second_12db_oct);
		filter_l.SetCutoff(_tone);
		filter_l.SetResonance(0.0f);

		filter_r = new Filter();
		filter_r.SetFilterMode(Filter.FilterMode.LowPass);
		filter_r.SetFilterOrder(Filter.FilterOrder.Second_12db_oct);
		filter_r.SetCutoff(_tone);
		filter_r.SetResonance(0.0f);
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			sample_l = _level * filter_l.Process(Distort(sample_l));
			sample_r = _level * filter_r.Process(Distort(sample_r));
		}
	}
	
	float Distort(float value) {
		switch (_mode) {
			case DistortionMode.Linear:
				// The limit is 0.51 − gain/2. Gain 0.5 clips at ±0.26 and divides by 0.52, so the
				// output spans ±0.5; gain 1 clips at ±0.01.
				return Mathf.Clamp(value, -(0.51f - _gain/2f), (0.51f - _gain/2f))/((0.51f - _gain/2f)*2f);
			case DistortionMode.Logarithmic:
				// Gain 0 gives base 1.1 and gain 1 gives base 101.
				float k = 1.1f + 100f*_gain;
                // log_k(1 + (k−1)|x|) maps ±1 to ±1 and 0 to 0; a larger k bends harder.
                return Mathf.Sign(value)*Mathf.Log(1f+(k-1f)*Mathf.Abs(value), k);
			default:
				return 0f;
		}
	}
	
	public void SetDistortionMode(DistortionMode mode) {
		_mode = mode;
	}
	
	public void SetLevel(float level) {
		// Same curve as the other level setters: 0 maps to 0 and 0.5 maps to 1.
		_level = (Mathf.Pow(10f,level)-1f)/(Mathf.Pow(10f, 0.5f)-1f);
	}
	
	public void SetTone(float tone) {
		_tone = tone;
		filter_l.SetCutoff(tone);
		filter_r.SetCutoff(tone);
	}
	
	public void SetGain(float gain) {
		_gain = gain;
	}
}
