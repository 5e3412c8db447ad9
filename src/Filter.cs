using UnityEngine;

/// <summary>
/// Resonant filter of one to four 6 dB/oct poles: two-pole state-variable sections, plus a
/// one-pole section for an odd order. Cutoff is a fraction (0..1) of the Nyquist frequency, and
/// resonance (0..1) raises a peak at the cutoff. Each instance keeps its own state.
/// </summary>
public class Filter {
	public enum FilterMode {LowPass, HighPass, BandPass};
	public enum FilterOrder {First_6db_oct = 1, Second_12db_oct, Third_18db_oct, Fourth_24db_oct};

	FilterMode _mode;
	FilterOrder _order;
	float _cutoff;
	float _resonance;

	// coefficients
	float g, k;
	// state: two integrators for each two-pole section, one for the one-pole section
	float[] ic1 = new float[2], ic2 = new float[2];
	float s1;

	public Filter() {
		_mode = FilterMode.LowPass;
		_order = FilterOrder.Second_12db_oct;
		_cutoff = 0.5f;
		_resonance = 0f;
		Update();
	}

	public void SetFilterMode(FilterMode mode) {
		_mode = mode;
	}

	public void SetFilterOrder(FilterOrder order) {
		_order = order;
	}

	public void SetCutoff(float cutoff) {
		_cutoff = cutoff;
		Update();
	}

	public void SetResonance(float resonance) {
		_resonance = resonance;
		Update();
	}

	void Update() {
		// Prewarped integrator gain; the cutoff stays just below Nyquist to keep it finite.
		g = (float)System.Math.Tan(Mathf.PI * Mathf.Clamp(_cutoff, 0f, 0.99f) / 2f);
		// Damping √2 (flat) at no resonance, down to 0.05 (a high peak) at full resonance.
		k = Mathf.Sqrt(2f) - (Mathf.Sqrt(2f) - 0.05f) * Mathf.Clamp01(_resonance);
	}

	public float Process(float sample) {
		int order = (int)_order;
		// Only the first two-pole section resonates; the second one is flat.
		for (int i = 0; i < order / 2; i++) {
			sample = TwoPole(i, sample, i == 0 ? k : Mathf.Sqrt(2f));
		}
		if (order % 2 == 1) {
			sample = OnePole(sample);
		}
		return sample;
	}

	float TwoPole(int i, float x, float damping) {
		float a1 = 1f / (1f + g * (g + damping));
		float v3 = x - ic2[i];
		float v1 = a1 * ic1[i] + g * a1 * v3;
		float v2 = ic2[i] + g * v1;
		ic1[i] = 2f * v1 - ic1[i];
		ic2[i] = 2f * v2 - ic2[i];
		switch (_mode) {
			case FilterMode.HighPass:
				return x - damping * v1 - v2;
			case FilterMode.BandPass:
				// Gain 1 at the cutoff without resonance.
				return Mathf.Sqrt(2f) * v1;
			default:
				return v2;
		}
	}

	float OnePole(float x) {
		float v = (x - s1) * g / (1f + g);
		float low = v + s1;
		s1 = low + v;
		// A single pole has no band: band-pass keeps its low-pass part.
		return _mode == FilterMode.HighPass ? x - low : low;
	}
}
