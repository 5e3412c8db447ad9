/*
 * Runs stereo samples through two Filters that are configured the same way but process
 * independently. Each setter forwards its value to both channels, which keeps left and right in
 * step.
 */
using UnityEngine;

/// <summary>
/// One Filter per channel, each starting as a 4th-order low-pass at cutoff 0.5.
/// </summary>
public class FilterEffect : SoundEffect {
	// local variables
	Filter filter_l, filter_r;
	public FilterEffect() {
		filter_l = new Filter();
		filter_r = new Filter();
		SetFilterMode(Filter.FilterMode.LowPass);
		SetFilterOrder(Filter.FilterOrder.Fourth_24db_oct);
		SetCutoff(0.5f);
		SetResonance(0.0f);
	}
	
	// public setters ==================================================
	public void SetFilterMode(Filter.FilterMode mode) {
		filter_l.SetFilterMode(mode);
		filter_r.SetFilterMode(mode);
	}
	
	public void SetFilterOrder(Filter.FilterOrder order) {
		filter_l.SetFilterOrder(order);
		filter_r.SetFilterOrder(order);
	}
	
	public void SetCutoff(float cutoff) {
		filter_l.SetCutoff(cutoff);
		filter_r.SetCutoff(cutoff);
	}
	
	public void SetResonance(float resonance) {
		filter_l.SetResonance(resonance);
		filter_r.SetResonance(resonance);
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			// When the effect is disabled, samples pass through unchanged and the filters are not
			// fed, so their state stays as it was.
			sample_l = this.filter_l.Process(sample_l);
			sample_r = this.filter_r.Process(sample_r);
		}
	}
}
