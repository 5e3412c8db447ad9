/*
 * A stereo feedback delay built on two ring buffers holding four times the maximum delay in
 * samples. Each sample reads the slot delaySamples behind the write index, writes the input plus
 * feedback into the write slot, mixes dry and wet, scales by amp, and advances the write index
 * with wrap-around. Changing the delay length reallocates the buffers, which clears every stored
 * echo.
 */
using UnityEngine;

public class Delay : SoundEffect {
    
	float maxDelay;
	
	int delaySamples;
	

    const int bufferSizeMultiplier = 2;
	int bufferSize;
	float[] buffer_l, buffer_r;
	
	int delayReader;
	int delayWriter;
	
	int indexPrevious;
	int indexCurrent;
	
	float dataFinal_l, dataFinal_r, dataCurrent_l, dataCurrent_r;
	
	float decayLevel, feedbackLevel;
	
	float mixLevel;
	
	float amp;
	
	public Delay(float maxDelaySeconds) {
        
		maxDelay = maxDelaySeconds;
        
		// At 48000 Hz with a 0.25 s maximum, this gives 48000 slots.
		bufferSize = (int)(4 * maxDelay*AudioSettings.outputSampleRate);
		
		amp = 1f;
		
		Reset();
	}
	
	public void Reset() {
		// Writing starts at the last slot and wraps to 0 after the first sample.
		delayWriter = bufferSize - 1;
		buffer_l = new float[bufferSize];
		buffer_r = new float[bufferSize];
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			// Wraps the read index backward; it stays in range only while delaySamples is below
			// bufferSize, which holds for delay values under 4.
			delayReader = delayWriter - delaySamples;
			if (delayReader < 0) delayReader += bufferSize;
			
			indexCurrent = delayReader;
			indexPrevious = delayReader - 1;
			if (indexPrevious < 0) indexPrevious += bufferSize;
			
			dataCurrent_l = buffer_l[indexCurrent];
			dataCurrent_r = buffer_r[indexCurrent];
			
			dataFinal_l = sample_l + dataCurrent_l * feedbackLevel;
			dataFinal_r = sample_r + dataCurrent_r * feedbackLevel;
			
			buffer_l[delayWriter] = dataFinal_l;
			buffer_r[delayWriter] = dataFinal_r;
			
			// The wet part is half the value just written plus half the delayed value weighted by
			// decayLevel.
			sample_l = (1f-mixLevel)*sample_l + mixLevel*((dataFinal_l/2f) + (dataCurrent_l*decayLevel/2f));
			sample_r = (1f-mixLevel)*sample_r + mixLevel*((dataFinal_r/2f) + (dataCurrent_r*decayLevel/2f));
			
            // amp can be used for clipping prevention
			sample_l *= amp;
			sample_r *= amp;
			
			delayWriter ++;
			if (delayWriter > bufferSize - 1){
				delayWriter = 0;
			}
		}
	}
	
	public void SetDelay(float delay) {
		// A delay of 1 gives a quarter of the buffer, which is maxDelay seconds; 0.5 with 48000
		// slots gives 6000 samples.
		int samples = (int)(delay * bufferSize/4f);
		if (delaySamples != samples) {
			delaySamples = samples;
			Reset();
		}
	}
	
	public void SetDecay(float decay) {
		// One decay control drives both the feedback into the buffer and the directly heard tap,
		// the tap at half strength.
		decayLevel = decay / 2f;
		feedbackLevel = decay;
	}
	
	public void SetMixLevel(float mix) {
		mixLevel = Mathf.Clamp01(mix);
		
        // to prevent clipping
        amp = 1f + mix; 
	}
	
}
