/*
 * Boosts low frequencies by mixing a low-passed copy of each channel back into the dry signal,
 * with a separate Filter per channel so left and right keep their own filter state. NextSample
 * filters, stores a display level, then mixes. GetBassLevel reads that level from the most
 * recently processed sample, and the setters map control values onto the mix level and the cutoff.
 */
using UnityEngine;

public class BassBooster : SoundEffect {
	float _level;
	float _cutoff;
	
	// temporary variable for componet storage
	float filtered_sample_l, filtered_sample_r;
	
	//public parameter to put on displays
	float bass_level;
	
	// filters
	Filter filter_l, filter_r;
	
	public BassBooster() {
        _level = 0.5f;
        _cutoff = 0.1f;
      
		filter_l = new Filter();
        filter_r = new Filter();
        filter_l.SetFilterMode(Filter.FilterMode.LowPass);
        filter_r.SetFilterMode(Filter.FilterMode.LowPass);
        filter_l.SetCutoff(_cutoff);
        filter_r.SetCutoff(_cutoff);
        filter_l.SetResonance(0f);
        filter_r.SetResonance(0f);
		bass_level = 0.0f;
       
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			filtered_sample_l = filter_l.Process(sample_l);
			filtered_sample_r = filter_r.Process(sample_r);
			
			UpdateBassLevel(filtered_sample_l, filtered_sample_r);
			
			// Dividing by level/2+1 takes back part of the added gain: at level 1, a sample of 1
			// whose filtered copy is also 1 becomes 2/1.5 ≈ 1.33.
			sample_l = (sample_l + _level*filtered_sample_l) / (_level/2f+1f);
			sample_r = (sample_r + _level*filtered_sample_r) / (_level/2f+1f);
		}
	}
	
	void UpdateBassLevel(float bass_sample_l, float bass_sample_r) {
		bass_level = (Mathf.Abs(bass_sample_l) + Mathf.Abs(bass_sample_r))/2f;
	}
	
	public float GetBassLevel() {
		return Mathf.Clamp01(bass_level*Mathf.Sqrt(2f) * Mathf.Clamp(_level, 1f, 3f));
	}
	
	public void SetLevel(float level) {
		// An exponential curve mapping 0 to 0 and 0.5 to 1; an input of 1 gives (10−1)/(3.162−1) ≈
		// 4.16.
		_level = (Mathf.Pow(10f,level)-1f)/(Mathf.Pow(10f, 0.5f)-1f);
	}
	
	public void SetFrequency(float freq) {
		// freq/40 is capped at 1/40, so any freq of 1 or more gives a cutoff of 0.025, and
		// negative values give 0.
		_cutoff = Mathf.Clamp(freq/40f, 0f, 1f/40f);
		filter_l.SetCutoff(_cutoff);
        filter_r.SetCutoff(_cutoff);
	}
	
}
