using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	// Peak level of the output's last half for a stereo sine through the effect.
	static float Level (SoundEffect fx, float freq, int n = 48000, bool right = false)
	{
		float peak = 0;
		for (int i = 0; i < n; i++) {
			float l = (float)Math.Sin(2 * Math.PI * freq * i / 48000), r = l;
			fx.NextSample(ref l, ref r);
			if (i > n / 2) peak = Math.Max(peak, Math.Abs(right ? r : l));
		}
		return peak;
	}

	class Wrap : SoundEffect
	{
		readonly Filter f;
		public Wrap (Filter f) { this.f = f; effectEnabled = true; }
		public override void NextSample (ref float l, ref float r) { l = f.Process(l); r = l; }
	}

	static Filter Make (Filter.FilterMode mode, Filter.FilterOrder order, float cutoff, float resonance = 0)
	{
		var f = new Filter();
		f.SetFilterMode(mode);
		f.SetFilterOrder(order);
		f.SetCutoff(cutoff);
		f.SetResonance(resonance);
		return f;
	}

	[Fact]
	public void FilterEffectPassesBelowAndCutsAboveTheCutoffAndTheReverseInHighPass ()
	{
		var fx = new FilterEffect { effectEnabled = true };
		fx.SetCutoff(0.1f);
		Assert.InRange(Level(fx, 240), 0.9f, 1.05f);
		fx = new FilterEffect { effectEnabled = true };
		fx.SetCutoff(0.1f);
		Assert.True(Level(fx, 19200) < 0.01f);
		fx = new FilterEffect { effectEnabled = true };
		fx.SetFilterMode(Filter.FilterMode.HighPass);
		fx.SetCutoff(0.1f);
		Assert.True(Level(fx, 240) < 0.01f);
		fx = new FilterEffect { effectEnabled = true };
		fx.SetFilterMode(Filter.FilterMode.HighPass);
		fx.SetCutoff(0.1f);
		Assert.True(Level(fx, 19200) > 0.9f);
	}
}
