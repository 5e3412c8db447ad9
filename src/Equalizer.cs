/*
 * A multiband equalizer that adds each band's filtered copy of the input onto the dry sample,
 * weighted by a per-band level in −1..1. The lowest band is a low-pass, the highest a high-pass,
 * and the bands between are band-passes. Each band has its own filter per channel, with cutoffs
 * taken from the F_BANDS row for 3 or 8 bands.
 */
using UnityEngine;

public class Equalizer : SoundEffect {
	int N_BANDS;
	private static float[][] F_BANDS = new float[][] {
        new float[]{0.15f, 0.40f, 0.60f},
		new float[]{0.002f, 0.008f, 0.025f, 0.05f, 0.1f, 0.25f, 0.45f, 0.90f}};
	
	float[] _band_level;
	Filter[][] band_filter;
	
	// temporary variables for cache storage
	float buff_l, buff_r;
	
	public Equalizer(int num_bands) {
        // For any other count N_BANDS stays 0 and the arrays stay null, so NextSample passes
        // samples through unchanged.
        if (!((num_bands==8) || (num_bands==3))) {
			Debug.LogError("Equalizer: " + num_bands + " channels not supported, 3 or 8 expected");
			return;
		}
		N_BANDS = num_bands;
		_band_level = new float[N_BANDS];
		band_filter = new Filter[N_BANDS][];
		
		for (int i=0; i<N_BANDS; i++) {
			_band_level[i] = 0f;
			band_filter[i] = new Filter[2];
			
			for (int ch=0; ch<2; ch++) {
				band_filter[i][ch] = new Filter();
				if (i==0) {
					band_filter[i][ch].SetFilterMode(Filter.FilterMode.LowPass);
					// With 3 bands the outer filters are first order; with 8 the bottom band is
					// third order and the top band fourth order.
					band_filter[i][ch].SetFilterOrder((N_BANDS==3)?Filter.FilterOrder.First_6db_oct:Filter.FilterOrder.Third_18db_oct);
				} else
					if (i==N_BANDS-1) {
						band_filter[i][ch].SetFilterMode(Filter.FilterMode.HighPass);
						band_filter[i][ch].SetFilterOrder((N_BANDS==3)?Filter.FilterOrder.First_6db_oct:Filter.FilterOrder.Fourth_24db_oct);
					} else {
						band_filter[i][ch].SetFilterMode(Filter.FilterMode.BandPass);
						band_filter[i][ch].SetFilterOrder((N_BANDS==3)?Filter.FilterOrder.Second_12db_oct:Filter.FilterOrder.Second_12db_oct);
					}
				// Cutoffs are indexed by band number, so each F_BANDS row has exactly as many
				// entries as its supported band count.
				band_filter[i][ch].SetCutoff(F_BANDS[(N_BANDS==3)?0:1][i]);
				band_filter[i][ch].SetResonance(0f);
			}
			
		}
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			// The dry input is cached so that every band filters the original sample and not the
			// running sum.
			buff_l = sample_l;
			buff_r = sample_r;
			for (int i=0; i<N_BANDS; i++) {
				sample_l += _band_level[i] * band_filter[i][0].Process(buff_l);
				sample_r += _band_level[i] * band_filter[i][1].Process(buff_r);
			}
		}
	}
	
	public void SetBandLevel(int band, float level) {
		if (band >= N_BANDS) return;
		// A level of 0.5 maps to 0 (flat), 0 maps to −1 and 1 maps to +1.
		_band_level[band] = Mathf.Clamp(2f*level - 1f, -1f, 1f);
	}
	
}
