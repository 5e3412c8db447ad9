/*
 * Checks the sound effects and the envelope by feeding made-up signals through their per-sample
 * methods and asserting on levels, timing and stage order. Level drives one second of a 48000 Hz
 * stereo sine through NextSample and keeps the peak of the second half only. Impulse records the
 * response to a single unit sample. Through builds every FilterEffect with the same cutoff through
 * its setters. Each effect keeps state between samples, so the tests build a fresh instance for
 * each measurement instead of reusing one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	// Peak of the left (or right) output over the last half of a stereo sine at 48000 Hz.
	static float Level (SoundEffect fx, float hz, bool right = false)
	{
		float peak = 0;
		for (int i = 0; i < 48000; i++) {
			// Both channels get the same value, so a right-channel reading shows how the effect
			// treats a mono input.
			float l = (float)Math.Sin(2 * Math.PI * hz * i / 48000), r = l;
			fx.NextSample(ref l, ref r);
			// Skipping samples 0 to 24000 leaves out the settling of filters and followers. For an
			// effect that passes the sine through unchanged, the peak is about 1.
			if (i > 24000) peak = Math.Max(peak, Math.Abs(right ? r : l));
		}
		return peak;
	}

	// The output for an impulse on the left at sample 0.
	static float[] Impulse (SoundEffect fx, int n, bool right = false)
	{
		var output = new float[n];
		for (int i = 0; i < n; i++) {
			// The right input stays 0 for every sample, so any right output has crossed over from
			// the left.
			float l = i == 0 ? 1 : 0, r = 0;
			fx.NextSample(ref l, ref r);
			output[i] = right ? r : l;
		}
		return output;
	}

	// A FilterEffect with its cutoff at 0.1 (2400 Hz at 48000 Hz).
	static FilterEffect Through (Filter.FilterMode mode, Filter.FilterOrder order, float resonance = 0)
	{
		var fx = new FilterEffect { effectEnabled = true };
		fx.SetFilterMode(mode);
		fx.SetFilterOrder(order);
		fx.SetCutoff(0.1f);
		fx.SetResonance(resonance);
		return fx;
	}

	/// <summary>
	/// Short names for the two orders used directly; FilterOfHigherOrderCutsMore walks every order
	/// instead.
	/// </summary>
	const Filter.FilterOrder Second = Filter.FilterOrder.Second_12db_oct, Fourth = Filter.FilterOrder.Fourth_24db_oct;

	[Fact]
	public void BassBoosterRaisesALowToneMoreThanAHighOne ()
	{
		// Two separate instances let the bass level after a 100 Hz tone be compared with the level
		// after a 12000 Hz tone. The low tone comes out near 1.2 and the high one near 0.8.
		var low = new BassBooster { effectEnabled = true };
		var high = new BassBooster { effectEnabled = true };
		Assert.InRange(Level(low, 100), 1.15f, 1.25f);
		Assert.InRange(Level(high, 12000), 0.75f, 0.85f);
		Assert.True(low.GetBassLevel() > high.GetBassLevel());
	}

	[Fact]
	public void CompressorLowersLoudSignalsAboveTheThresholdOnly ()
	{
		var fx = new Compressor { effectEnabled = true };
		// With the threshold at 1, a 0.1-amplitude sine passes within 0.099 to 0.1001 and the
		// compression level stays at 0 to three places.
		fx.SetTreshold(1f);
		float quiet = 0;
		for (int i = 0; i < 48000; i++) { float l = 0.1f * (float)Math.Sin(i * 0.03), r = l; fx.NextSample(ref l, ref r); quiet = Math.Max(quiet, Math.Abs(l)); }
		Assert.InRange(quiet, 0.099f, 0.1001f);
		Assert.Equal(0f, fx.GetCompressionLevel(), 3);
		// A fresh compressor left at its default threshold brings a full-scale 200 Hz sine below
		// 0.8 and reports more than 0.2 compression.
		var loud = new Compressor { effectEnabled = true };
		Assert.True(Level(loud, 200) < 0.8f);
		Assert.True(loud.GetCompressionLevel() > 0.2f);
	}

	[Fact]
	public void DelayEchoesAnImpulseDelaySamplesLater ()
	{
		// With these settings the first echo lands at sample 6000 with the value 0.75, and the
		// next nonzero sample is at 12000, one more spacing later.
		var fx = new Delay(0.25f) { effectEnabled = true };
		fx.SetDelay(0.5f);
		fx.SetDecay(0.5f);
		fx.SetMixLevel(1f);
		var output = Impulse(fx, 13000);
		// Starting the search at 1 skips the impulse itself at sample 0; the search from 6001
		// below skips the first echo.
		Assert.Equal(6000, Array.FindIndex(output, 1, v => v != 0));
		Assert.Equal(0.75f, output[6000], 4);
		Assert.Equal(12000, Array.FindIndex(output, 6001, v => v != 0));
	}

	[Fact]
	public void DistortionClipsFlatInLinearModeAndBendsInLogarithmicMode ()
	{
		var linear = new Distortion { effectEnabled = true };
		linear.SetGain(1f);
		var log = new Distortion { effectEnabled = true };
		log.SetDistortionMode(Distortion.DistortionMode.Logarithmic);
		log.SetGain(1f);
		var soft = new Distortion { effectEnabled = true };
		soft.SetDistortionMode(Distortion.DistortionMode.Logarithmic);
		soft.SetGain(0f);
		float[] a = new float[4800], b = new float[4800], c = new float[4800];
		for (int i = 0; i < a.Length; i++) {
			// Each distortion gets its own copy of the same sample, so the three outputs differ
			// only by mode and gain.
			float x = (float)Math.Sin(2 * Math.PI * 100 * i / 48000), r = x, y = x, r2 = x, z = x, r3 = x;
			linear.NextSample(ref x, ref r);
			log.NextSample(ref y, ref r2);
			soft.NextSample(ref z, ref r3);
			// At 100 Hz one cycle is 480 samples, so sample 3000 is 6.25 cycles in, at the top of
			// a cycle.
			a[i] = x; b[i] = y; c[i] = z;
		}
		// A quarter of the way into the cycle the input is 1: clipped to 0.5, bent to 1.
		Assert.InRange(a[3000], 0.45f, 0.55f);
		Assert.InRange(b[3000], 0.9f, 1.1f);
		// Just after a zero crossing the clip is already at its top, the curve not.
		Assert.InRange(a[2420], 0.45f, 0.55f);
		// Sample 2420 is 20 samples past the crossing at 2400, so the input there is sin(π/12),
		// about 0.26.
		Assert.InRange(b[2420], 0.2f, 0.8f);
		// The gain sets how hard the curve bends: at 0 it stays near the input (0.26).
		Assert.InRange(c[2420], 0.2f, 0.35f);
		Assert.True(b[2420] > c[2420] + 0.3f);
	}

	[Fact]
	public void EqualizerRaisesOnlyTheBandItsLevelSets ()
	{
		var flat = new Equalizer(3) { effectEnabled = true };
		// With every band at 0.5, a 500 Hz tone leaves at unity.
		for (int i = 0; i < 3; i++) flat.SetBandLevel(i, 0.5f);
		Assert.InRange(Level(flat, 500), 0.99f, 1.01f);
		var low = new Equalizer(3) { effectEnabled = true };
		low.SetBandLevel(0, 1f);
		var high = new Equalizer(3) { effectEnabled = true };
		// high gets the same band-0 setting as low, so the pair compares one setting on a 200 Hz
		// tone (about double) and a 12000 Hz tone (at most 1.3).
		high.SetBandLevel(0, 1f);
		Assert.InRange(Level(low, 200), 1.9f, 2.05f);
		Assert.InRange(Level(high, 12000), 1f, 1.3f);
	}

	[Fact]
	public void EqualizerOfFiveBandsLogsItsErrorAndLeavesTheSound ()
	{
		var log = new List<string>();
		// The handler is attached only around the constructor, so only errors logged while
		// building the five-band equalizer are caught.
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error) log.Add(text); };
		Application.logMessageReceived += onLog;
		var fx = new Equalizer(5) { effectEnabled = true };
		Application.logMessageReceived -= onLog;
		Assert.Contains("Equalizer: 5 channels not supported, 3 or 8 expected", log);
		fx.SetBandLevel(1, 1f);
		// Even with band 1 raised, a 500 Hz tone stays at unity.
		Assert.InRange(Level(fx, 500), 0.99f, 1.01f);
	}

	[Fact]
	public void GainBoosterFollowsItsCurve ()
	{
		// Gain 0 silences the sample and 0.5 passes it unchanged. Gain 1 multiplies it by
		// 19/(√20−1), about 19/3.472 = 5.47.
		foreach (var (gain, expected) in new[] { (0f, 0f), (0.5f, 1f), (1f, 19f / ((float)Math.Sqrt(20) - 1)) }) {
			var fx = new GainBooster { effectEnabled = true };
			fx.SetGain(gain);
			float l = 0.1f, r = 0.1f;
			fx.NextSample(ref l, ref r);
			Assert.Equal(0.1f * expected, l, 4);
		}
	}

	[Fact]
	public void ReverbLeavesATailAfterAnImpulse ()
	{
		var fx = new Reverb(4) { effectEnabled = true };
		fx.SetDecay(1f);
		fx.SetMixLevel(1f);
		var output = Impulse(fx, 48000);
		float tail = 0;
		// A peak above 0.001 over the second half shows the tail still sounds half a second after
		// the impulse.
		for (int i = 24000; i < 48000; i++) tail = Math.Max(tail, Math.Abs(output[i]));
		Assert.True(tail > 0.001f);
		Assert.Equal(0f, output[100]);
	}

	[Fact]
	public void StereoEnhancerMovesOneChannelIntoTheOtherHalfABufferLater ()
	{
		var fx = new StereoEnhancer { effectEnabled = true };
		var right = Impulse(fx, 1200, true);
		// The left impulse first shows up on the right at sample 600, halved.
		Assert.Equal(600, Array.FindIndex(right, v => v != 0));
		Assert.Equal(0.5f, right[600]);
	}

	[Fact]
	public void EnvelopeRunsAttackDecaySustainReleaseThenOff ()
	{
		var env = new Envelope();
		env.EnterStage(Envelope.EnvelopeStage.Attack);
		var stages = new List<Envelope.EnvelopeStage> { env.GetCurrentStage() };
		float top = 0, level = 0;
		// Attack is entered by hand and Release at sample 48000. The run lasts three seconds so
		// the release can reach Off.
		for (int i = 0; i < 48000 * 3; i++) {
			if (i == 48000) env.EnterStage(Envelope.EnvelopeStage.Release);
			level = env.NextSample();
			top = Math.Max(top, level);
			// A stage is added only when it changes, so the list holds the order of distinct
			// stages.
			if (env.GetCurrentStage() != stages[stages.Count - 1]) stages.Add(env.GetCurrentStage());
			// The last sample before Release is 0.5, the level the envelope sustains at.
			if (i == 47999) Assert.Equal(0.5f, level, 3);
		}
		Assert.Equal(new[] { Envelope.EnvelopeStage.Attack, Envelope.EnvelopeStage.Decay, Envelope.EnvelopeStage.Sustain, Envelope.EnvelopeStage.Release, Envelope.EnvelopeStage.Off }, stages);
		Assert.InRange(top, 0.99f, 1.01f);
		Assert.Equal(0f, level);
	}

	[Fact]
	public void FilterLowHighAndBandPassKeepTheirBands ()
	{
		// The tones are 240 Hz (a decade below the 2400 Hz cutoff), 2400 Hz (at the cutoff), 12000
		// Hz and 19200 Hz (three octaves above).
		Assert.InRange(Level(Through(Filter.FilterMode.LowPass, Second), 240), 0.99f, 1.01f);
		Assert.True(Level(Through(Filter.FilterMode.LowPass, Second), 19200) < 0.05f);
		Assert.True(Level(Through(Filter.FilterMode.HighPass, Second), 240) < 0.01f);
		Assert.InRange(Level(Through(Filter.FilterMode.HighPass, Second), 12000), 0.95f, 1.01f);
		Assert.InRange(Level(Through(Filter.FilterMode.BandPass, Second), 2400), 0.99f, 1.01f);
		Assert.True(Level(Through(Filter.FilterMode.BandPass, Second), 240) < 0.15f);
		Assert.True(Level(Through(Filter.FilterMode.BandPass, Second), 19200) < 0.15f);
	}

	[Fact]
	public void FilterOfHigherOrderCutsMore ()
	{
		// Two octaves above the cutoff, each 6 dB/oct pole takes off about 12 dB more.
		float last = 1f;
		foreach (Filter.FilterOrder order in Enum.GetValues(typeof(Filter.FilterOrder))) {
			// Each order must bring the 9600 Hz level below 0.3 of the previous order's level. The
			// first order is compared against 1.
			float level = Level(Through(Filter.FilterMode.LowPass, order), 9600);
			Assert.True(level < last * 0.3f, order + ": " + level);
			last = level;
		}
	}

	[Fact]
	public void FilterEffectKeepsItsChannelsApart ()
	{
		// A fourth-order low-pass fed on the left only must leave the right output exactly 0 for
		// all 4800 samples.
		Assert.All(Impulse(Through(Filter.FilterMode.LowPass, Fourth), 4800, true), v => Assert.Equal(0f, v));
	}

	[Fact]
	public void FilterResonancePeaksAtTheCutoff ()
	{
		// At resonance 0.8 the cutoff tone rises above 2 and beats the tones an octave below and
		// above. Without resonance the same filter gives about 0.5 at the cutoff.
		float atCutoff = Level(Through(Filter.FilterMode.LowPass, Fourth, 0.8f), 2400);
		Assert.True(atCutoff > 2f);
		Assert.True(atCutoff > Level(Through(Filter.FilterMode.LowPass, Fourth, 0.8f), 1200));
		Assert.True(atCutoff > Level(Through(Filter.FilterMode.LowPass, Fourth, 0.8f), 4800));
		Assert.InRange(Level(Through(Filter.FilterMode.LowPass, Fourth), 2400), 0.45f, 0.55f);
	}
}
