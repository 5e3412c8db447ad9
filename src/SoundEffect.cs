/*
 * Base type for stereo effects that rewrite one left/right sample pair in place per call, with a
 * public on/off flag.
 */
using UnityEngine;

public abstract class SoundEffect {
	public bool effectEnabled;
	
	public abstract void NextSample(ref float sample_l, ref float sample_r) ;
}
