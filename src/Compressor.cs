/*
 * Compresses stereo dynamics with one gain factor k shared by both channels. When the average
 * absolute level is above the threshold, k glides toward a reduced target at the attack rate;
 * otherwise it glides back toward 1 at the release rate. The output is scaled by k times the
 * make-up gain.
 */
using UnityEngine;

public class Compressor : SoundEffect {
	float _treshold ;
	float _rate ;
	float _gain ;
	
	float _attack ;
	float _release ;
	float k;
	
	public Compressor() {
        _treshold = 0.2f;
        _rate = 0.1f;
        _attack = 0.996f;
        _release = 0.999f;
        _gain = 1f;
		k = 1f;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			if (Level(sample_l, sample_r) > _treshold) {
				// The target is the threshold plus the excess times the rate: threshold 0.2, level
				// 0.6 and rate 0.1 give 0.24.
				k = _attack*k + (1f - _attack) * (_treshold + (Level(sample_l, sample_r)-_treshold)*_rate);
			} else {
				k = _release*k + (1f - _release) * 1f;
			}
			sample_l = sample_l * (k*_gain);
			sample_r = sample_r * (k*_gain);
		}
	}
	
	float Level(float sample_l, float sample_r) {
		return (Mathf.Abs(sample_l) + Mathf.Abs(sample_r))/2f;
	}
	
	public float GetCompressionLevel() {
		// Reads 0 when k is 1, meaning no reduction, and rises as k drops.
		return Mathf.Clamp01(1f - k);
	}
	
	public void SetTreshold(float treshold) {
        _treshold = Mathf.Clamp01(treshold / Mathf.Sqrt(2));
	}
	
	public void SetRate(float rate) {
		_rate = Mathf.Clamp01(1f - rate);
	}
	
	public void SetGain(float gain) {
		_gain = (Mathf.Pow(10f, gain)-1f)/(Mathf.Pow(10f,0.5f)-1f);
	}
	
	public void SetAttack(float attack) {
		// attack 0 gives 0.97997 and attack 1 gives about 0.99990; a value closer to 1 makes k
		// move more slowly.
		_attack = 0.99997f - 0.02f * Mathf.Exp(-8f*attack);
	}
	
	public void SetRelease(float release) {
		_release = 0.99997f - 0.02f * Mathf.Exp(-8f*release);
	}
	
}
