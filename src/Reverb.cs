/*
 * Builds a reverb from a chain of Delay lines, each allowing 0.25 s of delay and set to a random
 * length. A stereo sample passes through every line in turn, then through an output gain. The
 * fixed seed gives the same delay lengths on every construction.
 */
using UnityEngine;

public class Reverb : SoundEffect {
	const float baseDelay = 0.25f;
	const int randomSeed = 6272894;

	int delayLinesNumber;
	Delay[] delayLine;
	float amp;
	
	public Reverb(int delayLines) {
		delayLinesNumber = delayLines;
		delayLine = new Delay[delayLinesNumber];
        UnityEngine.Random.seed = randomSeed;
		for (int i=0; i<delayLinesNumber; i++) {
			delayLine[i] = new Delay(baseDelay);
			// A range of 0.5 to 1 gives each line between half and all of its 0.25 s.
			delayLine[i].SetDelay(UnityEngine.Random.Range(0.5f, 1f));
			delayLine[i].Reset();
			delayLine[i].effectEnabled = true;
		}
		amp = 1f;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if (effectEnabled) {
			for (int i=0; i<delayLinesNumber; i++) {
				delayLine[i].NextSample(ref sample_l, ref sample_r);
			}

            sample_l *= amp;
            sample_r *= amp;
		}
	}
	
	public void SetDecay(float decay) {
		// Decay and mix are scaled down before being passed to each line.
		decay *= 0.5f;
		for (int i=0; i<delayLinesNumber; i++) {
			delayLine[i].SetDecay(decay);
		}
	}

	public void SetMixLevel(float mix) {
		mix *= 0.4f;
		for (int i=0; i<delayLinesNumber; i++) {
			delayLine[i].SetMixLevel(mix);
		}
        amp = 1f + 2f * mix;
	}
}
