using UnityEngine;


/// <summary>
/// ADSR envelope with exponential curves, advanced by one sample per NextSample call.
/// </summary>
public class Envelope {
	/// <summary>
	/// Attack, Decay and Release values are in seconds, while the Sustain value is a level.
	/// </summary>
	public enum EnvelopeStage {
		Off = 0,
		Attack,		//< time to rise from 0 to 100%
		Decay,		//< time to go from 100% to sustain level
		Sustain,	//< fixed level while NoteOff is not called
		Release,	//< time to fail from sustain level to 0
		
		NumStages,
		
		//Dev: not envelope stage but get the max stage value
		Pitch			//< pitch bend for release
	};
	
	/// <summary>
	/// Floor for exponential curves, because a level starting at 0 would stay at 0.
	/// </summary>
	public const float minLevel = 0.005f;
	
	private int sampleRate;						//< sample rate of the sound writer

	// state
	private EnvelopeStage currentStage;			//< current stage of envelope
	private float currentLevel;					//< current level of envelope (0.0-1.0)
	private float multiplier;					//< factor between two samples
	private float[] stageValue;					//< values for each stage
	private long currentSampleIndex;			//< sample index since last stage change
	private long nextStageSampleIndex;			//< sample index of next stage change
	
	/*!
	 * \brief Create an instance of Envelope.
	 */
	public Envelope() {
		this.currentStage 	= EnvelopeStage.Off;
		this.currentLevel 	= minLevel;
		this.currentSampleIndex		 = 0L;
		this.nextStageSampleIndex	 = 0L;
		this.multiplier	 		= 1.0f;
		this.sampleRate			= AudioSettings.outputSampleRate;
		this.stageValue 	= new float[(int) EnvelopeStage.NumStages];
		this.stageValue[(int)EnvelopeStage.Off] 	= 0f;
		this.stageValue[(int)EnvelopeStage.Attack]	= 0.01f;
		this.stageValue[(int)EnvelopeStage.Decay]	= 0.1f;
		this.stageValue[(int)EnvelopeStage.Sustain]	= 0.5f;
		this.stageValue[(int)EnvelopeStage.Release]	= 1f;
	}
	
	/*!
	 * \brief Reset the sound writer to the inital state.
	 */
	public void Reset() {
		this.currentStage 	= EnvelopeStage.Off;
		this.currentLevel 	= minLevel;
		this.multiplier		= 1.0f;
		this.currentSampleIndex		= 0L;
		this.nextStageSampleIndex 	= 0L;
	}
	
	/*!
	 * \brief Set value for a specific stage.
	 * \param[in] stage Stage to set time.
	 * \param[in] value Time to stay time in seconds.
	 * \see SetStageValue()
	 */
	public void SetStageValue(EnvelopeStage stage, float value) {
		// The stage must be below NumStages, because Pitch has no slot in stageValue.
		this.stageValue[(int)stage] = value;
	}
	
	/*!
	 * \brief Get the current stage of the sound writer.
	 * \return Current stage.
	 */
	public EnvelopeStage GetCurrentStage() {
		return this.currentStage;
	}

	/*!
	 * \brief Get next sample from envelope.
	 * \return Value of envelope level at current sample position.
	 */
	public float NextSample() {
		// Exponential state change from last to next sample
		if(this.currentStage != EnvelopeStage.Off && this.currentStage != EnvelopeStage.Sustain) {
			// After Release, (4+1)%5 wraps to Off. A stage of zero samples is left on its first
			// sample.
			if(this.currentSampleIndex == this.nextStageSampleIndex) {
				EnvelopeStage newStage = (EnvelopeStage)(((int)this.currentStage + 1) % (int)EnvelopeStage.NumStages);
				this.EnterStage(newStage);
				
			}
			
			// Off and Sustain skip this, so they hold their level.
			this.currentLevel *= this.multiplier;
			this.currentSampleIndex++;
		}
		return this.currentLevel;
	}

	/*!
	 * \brief Start a new stage (e.g. to on NoteOn).
	 * \param[in] newStage Stage to set.
	 */
	public void EnterStage(EnvelopeStage newStage) {
		// Re-entering the current stage is ignored, so a repeated NoteOn does not restart Attack.
		if(this.currentStage == newStage) {
			// we are already in that stage
			return;
		}

		this.currentStage = newStage;
		this.currentSampleIndex = 0L;
		if(this.currentStage == EnvelopeStage.Off || this.currentStage == EnvelopeStage.Sustain ) {
			// this stage endure infinitely
			this.nextStageSampleIndex = 0L;
		}
		else {
			// For example, an Attack of 0.01 s at 48000 Hz ends after 480 samples.
			this.nextStageSampleIndex = 
				(long) (this.stageValue[(int)this.currentStage]	* this.sampleRate);
		}
		
		switch(newStage) {
		case EnvelopeStage.Off:
			this.currentLevel = 0.0f;
			this.multiplier = 1.0f;
			break;
		
		case EnvelopeStage.Attack:
			this.currentLevel = minLevel;
			// A ratio of 1/0.005 = 200 over 480 samples gives a multiplier of about 1.0111.
			this.CalculateMultiplier(this.currentLevel, 1.0f, this.nextStageSampleIndex);
			break;
		
		case EnvelopeStage.Decay:
			this.currentLevel = 1.0f;
			// Flooring the sustain at minLevel keeps the ratio above zero.
			this.CalculateMultiplier(this.currentLevel,
					Mathf.Max(this.stageValue[(int)EnvelopeStage.Sustain], minLevel),
					this.nextStageSampleIndex);
			break;
		
		case EnvelopeStage.Sustain:
			this.currentLevel = this.stageValue[(int)EnvelopeStage.Sustain];
			this.multiplier = 1.0f;
			break;
		
		case EnvelopeStage.Release:
			// Release starts from the current level of any interrupted stage. For example, 0.5 to
			// 0.005 over 48000 samples gives about 0.999904.
			this.CalculateMultiplier(this.currentLevel, 
					minLevel,
					this.nextStageSampleIndex);
			break;
		
		default:
			break;
		}
			
	}
	
	/*!
	 * \brief Calculate multiplier between current sample and next.
	 */
	private void CalculateMultiplier(float startLevel, float endLevel, long lengthInSamples) {
		this.multiplier = Mathf.Pow(endLevel / startLevel, 1.0f / lengthInSamples);
		
	}
}
