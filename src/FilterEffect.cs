using UnityEngine;

/// <summary>
/// Single Filter, starting as a 4th-order low-pass at cutoff 0.5.
/// </summary>
public class FilterEffect : SoundEffect {
	// local variables
	Filter filter;
	public FilterEffect() {
		filter = new Filter();
		filter.SetFilterMode(Filter.FilterMode.LowPass);
		filter.SetFilterOrder(Filter.FilterOrder.Fourth_24db_oct);
		filter.SetCutoff(0.5f);
		filter.SetResonance(0.0f);
	}
	
	// public setters ==================================================
	public void SetFilterMode(Filter.FilterMode mode) {
		filter.SetFilterMode(mode);
	}
	
	public void SetFilterOrder(Filter.FilterOrder order) {
		filter.SetFilterOrder(order);
	}
	
	public void SetCutoff(float cutoff) {
		filter.SetCutoff(cutoff);
	}
	
	public void SetResonance(float resonance) {
		filter.SetResonance(resonance);
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			sample_l = this.filter.Process(sample_l);
			sample_r = this.filter.Process(sample_r);
		}
	}
}
