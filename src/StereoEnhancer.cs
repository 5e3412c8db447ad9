using UnityEngine;

/// <summary>
/// Widens the stereo image by mixing a delayed copy of each channel into the other ear.
/// </summary>
public class StereoEnhancer : SoundEffect {
	private float _level;		//< how much of the other channel should be mixed to each ear in the range [0;1]
	private int _phase_l;		//< phase for the ear (inverse phase of source)
	private int _phase_r;		//< phase for the ear (inverse phase of source)
	private int N_BUF;			//< buffer size to use
	
	private float[] buffer_l;
	private float[] buffer_r;
	private int position;
	private int out_pos_l;
	private int out_pos_r;
	
	private const int FACTOR = 40;		//< N_BUF == sample_rate / FACTOR

	/*!
	 * \brief Create an instance of StereoEnhancer.
	 */
	public StereoEnhancer() {
		// For example, 48000 Hz gives 1200 samples, which is a 25 ms ring buffer.
		this.N_BUF 		= AudioSettings.outputSampleRate / FACTOR;
		this._level		= 0.5f;
		// The default delay is half the buffer: 600 samples, or 12.5 ms, at 48000 Hz.
		this._phase_l	= this._phase_r = this.N_BUF/2;
		this.buffer_l	= new float[this.N_BUF];
		this.buffer_r	= new float[this.N_BUF];
		this.position	= 0;
	}
	
	/*!
	 * \brief Process a new sample.
	 */
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if(this.effectEnabled) {
			this.UpdateBuffers(sample_l, sample_r);
			// A level of 0 leaves the dry signal, and 1 gives only the delayed opposite channel.
			sample_l = (1.0f - this._level) * sample_l + this._level * this.buffer_r[this.out_pos_r];
			sample_r = (1.0f - this._level) * sample_r + this._level * this.buffer_l[this.out_pos_l];
		}
	}
	
	/*!
	 * \brief Update the internal buffers.
	 */
	private void UpdateBuffers(float sample_l, float sample_r) {
		// The sample is written first so that the read index is taken relative to it.
		this.buffer_l[this.position] = sample_l;
		this.buffer_r[this.position] = sample_r;
		// The read index trails the write index by the phase and is wrapped into [0;N_BUF).
		this.out_pos_l = this.position - this._phase_l;
		this.out_pos_r = this.position - this._phase_r;
		if(this.out_pos_l < 0) {
			this.out_pos_l += this.N_BUF;
		}
		if(this.out_pos_r < 0) {
			this.out_pos_r += this.N_BUF;
		}
		++this.position;
		if(this.position == this.N_BUF) {
			this.position = 0;
		}
	}

	/*!
	 * \brief Set the mix level from the other channel in the range [0;1].
	 */
	public void SetLevel(float level) {
		this._level = Mathf.Clamp01(level);
	}
	
	/*!
	 * \brief Set the phase for the given channel in the range [0;1].
	 */
	public void SetPhase(int channel, float phase) {
		// Channel values other than 0 or 1 are ignored.
		if(channel == 0) {
			this._phase_l = (int)(this.N_BUF * Mathf.Clamp01(phase));
		}
		else if(channel == 1) {
			this._phase_r = (int)(this.N_BUF * Mathf.Clamp01(phase));
		}
	}
}
